/*
 * Presents one documented variable as a leaf row in a read-only tree table. The row shows a name
 * cell with an icon chosen by the variable's kind, then the type, optionally the initial value,
 * then the kind keyword and the comment. The constructor's flag picks between a four-column and a
 * five-column layout, and GetValue maps a column index to a cell under that layout. The icons are
 * built once for the class and every node shares them. The node has no children or parent and
 * refuses edits, and the child and edit members throw InvalidOperationException.
 */
using System;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;


namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
	internal class InputsOutputsNode : ITreeTableNode
	{		
		private const int COLINDEX_NAME = 0;
		private const int COLINDEX_TYPE = 1;
		private const int COLINDEX_KINDOF = 2; 
		private const int COLINDEX_COMMENT = 3;

		/// <summary>
		/// The five-column layout puts the initial-value column at index 2, which moves kind to 3
		/// and comment to 4. For example, column 3 shows the kind keyword when optional inputs
		/// exist but the comment when they don't.
		/// </summary>
		private const int COLINDEX_INITIAL = COLINDEX_KINDOF;
		private const int COLINDEX_KINDOF_AFTER_INITIAL = COLINDEX_COMMENT;
		private const int COLINDEX_COMMENT_AFTER_INITIAL = COLINDEX_KINDOF_AFTER_INITIAL +1;

		private static System.Drawing.Bitmap IMAGE_VAR_INPUT, IMAGE_VAR_IN_OUT, IMAGE_VAR_OUTPUT, IMAGE_VAR_STAT, IMAGE_VAR_TEMP, IMAGE_VAR_LOCAL, IMAGE_VAR_GLOBAL;

		private IDocumentationItem _documentationItem;
		private bool _bHasOptionalInputs;

		private System.Drawing.Bitmap Bitmap
		{
			get
			{
				// Matches KindOf exactly, so any value other than the six listed, including a
				// combined flag value, gets the local-variable icon.
				switch(_documentationItem.KindOf)
				{
					case VarFlag.IN: return IMAGE_VAR_INPUT;
					case VarFlag.OUT: return IMAGE_VAR_OUTPUT;
					case VarFlag.INOUT: return IMAGE_VAR_IN_OUT;
					case VarFlag.STAT: return IMAGE_VAR_STAT;
					case VarFlag.TEMP: return IMAGE_VAR_TEMP;
					case VarFlag.GLOBAL: return IMAGE_VAR_GLOBAL;
                    default: return IMAGE_VAR_LOCAL;
				};
			}
		}

		private string KindOfAsString
		{
			get
			{

				VarFlag flags = _documentationItem.KindOf;
                // TEMP has no case here, so it shows as plain VAR, as does any other unlisted
                // value.
                switch (flags)
				{
					case VarFlag.IN: return "VAR_INPUT";
					case VarFlag.OUT: return "VAR_OUTPUT";
					case VarFlag.INOUT: return "VAR_IN_OUT";
					case VarFlag.STAT: return "VAR_STAT";
					case VarFlag.GLOBAL: return "VAR_GLOBAL";
					default: return "VAR";
				}
			}
		}

		static InputsOutputsNode()
		{
			// not undiposed, but shouldn't
			IMAGE_VAR_INPUT = System.Drawing.Bitmap.FromHicon(VariableInputAssistantItem.s_iconVarInput.Handle);
			IMAGE_VAR_IN_OUT = System.Drawing.Bitmap.FromHicon(VariableInputAssistantItem.s_iconInOut.Handle);
			IMAGE_VAR_OUTPUT = System.Drawing.Bitmap.FromHicon(VariableInputAssistantItem.s_iconVarOutput.Handle);
			IMAGE_VAR_STAT = System.Drawing.Bitmap.FromHicon(VariableInputAssistantItem.s_iconStatic.Handle);
			IMAGE_VAR_TEMP = System.Drawing.Bitmap.FromHicon(VariableInputAssistantItem.s_iconTemp.Handle);
			IMAGE_VAR_LOCAL = System.Drawing.Bitmap.FromHicon(VariableInputAssistantItem.s_iconVar.Handle);
			// The global icon comes from an embedded resource through the engine's resource
			// manager, not from the shared icon set used for the other kinds.
			IMAGE_VAR_GLOBAL = System.Drawing.Bitmap.FromHicon(((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(typeof(InputsOutputsNode), "PELTELOR.ElreVia.InputAssistant.Resources.GVLSmall.ico").Handle);
		}

		internal InputsOutputsNode(IDocumentationItem documentationItem, bool bHasOptionalInputs)
		{
			_documentationItem = documentationItem;
			_bHasOptionalInputs = bHasOptionalInputs;
		}

		#region ITreeTableNode Members

		public int ChildCount
		{
			get 
			{
				return 0;
			}
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new InvalidOperationException();
		}

		public int GetIndex(ITreeTableNode node)
		{
			// A leaf has no children, so no node is ever found.
			return -1;
		}

		public object GetValue(int nColumnIndex)
		{
			// Null initial values and comments become empty strings, so the cell always receives
			// text; an index outside the active layout throws.
			if (_bHasOptionalInputs)
				switch(nColumnIndex)
				{
					case COLINDEX_NAME: return new IconLabelTreeTableViewCellData(Bitmap, _documentationItem.Name);
					case COLINDEX_TYPE: return _documentationItem.Type;
					case COLINDEX_INITIAL: return (_documentationItem.Initial == null ? string.Empty : _documentationItem.Initial);
					case COLINDEX_KINDOF_AFTER_INITIAL: return KindOfAsString;
					case COLINDEX_COMMENT_AFTER_INITIAL: return (_documentationItem.Comment == null ? string.Empty : _documentationItem.Comment);
					default: throw new InvalidOperationException();

				}
			else
				switch(nColumnIndex)
				{
					case COLINDEX_NAME: return new IconLabelTreeTableViewCellData(Bitmap, _documentationItem.Name);
					case COLINDEX_TYPE: return _documentationItem.Type;
					case COLINDEX_KINDOF: return KindOfAsString;
					case COLINDEX_COMMENT: return (_documentationItem.Comment == null ? string.Empty : _documentationItem.Comment);
					default: throw new InvalidOperationException();
				}
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public bool HasChildren
		{
			get
			{
				return false;
			}
		}

		public ITreeTableNode Parent
		{
			get
			{
				return null;
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException();
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new InvalidOperationException();
		}

		#endregion
	}
}
