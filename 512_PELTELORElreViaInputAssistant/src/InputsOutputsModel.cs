/*
 * Shows a callable's declared variables as a flat, read-only tree table with one row per
 * IDocumentationItem. Each InputsOutputsNode turns its item into cell values: an icon with the
 * name, the type, optionally the initial value, the declaration kind as text, and the comment.
 * InputsOutputsModel creates the matching columns and takes nodes as root rows. Both must be built
 * with the same bHasOptionalInputs value: it selects five columns (with Initial) or four.
 */
using System;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;

namespace PELTELOR.ElreVia.InputAssistant
{
	internal class InputsOutputsNode : ITreeTableNode
	{
		/// <summary>
		/// Column positions without the Initial column; the set below shifts KindOf and Comment one
		/// place right once Initial sits at 2.
		/// </summary>
		private const int COLINDEX_NAME = 0;
		private const int COLINDEX_TYPE = 1;
		private const int COLINDEX_KINDOF = 2;
		private const int COLINDEX_COMMENT = 3;

		private const int COLINDEX_INITIAL = 2;
		private const int COLINDEX_KINDOF_AFTER_INITIAL = 3;
		private const int COLINDEX_COMMENT_AFTER_INITIAL = 4;

		private static Bitmap IMAGE_VAR_INPUT;
		private static Bitmap IMAGE_VAR_IN_OUT;
		private static Bitmap IMAGE_VAR_OUTPUT;
		private static Bitmap IMAGE_VAR_STAT;
		private static Bitmap IMAGE_VAR_TEMP;
		private static Bitmap IMAGE_VAR_LOCAL;
		private static Bitmap IMAGE_VAR_GLOBAL;

		/// <summary>
		/// Runs once before the type is first used, so every node shares these bitmaps. Six come
		/// from VariableInputAssistantItem icons; the global icon is loaded from an embedded
		/// resource.
		/// </summary>
		static InputsOutputsNode()
		{
			InputsOutputsNode.IMAGE_VAR_INPUT = Bitmap.FromHicon(VariableInputAssistantItem.s_iconVarInput.Handle);
			InputsOutputsNode.IMAGE_VAR_IN_OUT = Bitmap.FromHicon(VariableInputAssistantItem.s_iconInOut.Handle);
			InputsOutputsNode.IMAGE_VAR_OUTPUT = Bitmap.FromHicon(VariableInputAssistantItem.s_iconVarOutput.Handle);
			InputsOutputsNode.IMAGE_VAR_STAT = Bitmap.FromHicon(VariableInputAssistantItem.s_iconStatic.Handle);
			InputsOutputsNode.IMAGE_VAR_TEMP = Bitmap.FromHicon(VariableInputAssistantItem.s_iconTemp.Handle);
			InputsOutputsNode.IMAGE_VAR_LOCAL = Bitmap.FromHicon(VariableInputAssistantItem.s_iconVar.Handle);
			InputsOutputsNode.IMAGE_VAR_GLOBAL = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(InputsOutputsNode), "PELTELOR.ElreVia.InputAssistant.Resources.GVLSmall.ico").Handle);
		}

		/// <summary>
		/// bHasOptionalInputs must match the value given to InputsOutputsModel, or GetValue and the
		/// model's columns will disagree in count.
		/// </summary>
		internal InputsOutputsNode(IDocumentationItem documentationItem, bool bHasOptionalInputs)
		{
			_documentationItem = documentationItem;
			_bHasOptionalInputs = bHasOptionalInputs;
		}

		/// <summary>
		/// Picks the row icon from the variable's kind; any flag without its own case falls back to
		/// the local-variable icon.
		/// </summary>
		private Bitmap Bitmap
		{
			get
			{
				switch (_documentationItem.KindOf)
				{
					case PELTELOR.ElreVia.Core.LanguageModel.VarFlag.INPUT:
						return InputsOutputsNode.IMAGE_VAR_INPUT;
					case PELTELOR.ElreVia.Core.LanguageModel.VarFlag.OUTPUT:
						return InputsOutputsNode.IMAGE_VAR_OUTPUT;
					case PELTELOR.ElreVia.Core.LanguageModel.VarFlag.IN_OUT:
						return InputsOutputsNode.IMAGE_VAR_IN_OUT;
					case PELTELOR.ElreVia.Core.LanguageModel.VarFlag.STATIC:
						return InputsOutputsNode.IMAGE_VAR_STAT;
					case PELTELOR.ElreVia.Core.LanguageModel.VarFlag.TEMP:
						return InputsOutputsNode.IMAGE_VAR_TEMP;
					case PELTELOR.ElreVia.Core.LanguageModel.VarFlag.GLOBAL:
						return InputsOutputsNode.IMAGE_VAR_GLOBAL;
					default:
						return InputsOutputsNode.IMAGE_VAR_LOCAL;
				}
			}
		}

		/// <summary>
		/// Declaration keyword shown in the kind column. TEMP and every other flag without a case
		/// here yield "VAR".
		/// </summary>
		private string KindOfAsString
		{
			get
			{
				switch (_documentationItem.KindOf)
				{
					case PELTELOR.ElreVia.Core.LanguageModel.VarFlag.INPUT:
						return "VAR_INPUT";
					case PELTELOR.ElreVia.Core.LanguageModel.VarFlag.OUTPUT:
						return "VAR_OUTPUT";
					case PELTELOR.ElreVia.Core.LanguageModel.VarFlag.IN_OUT:
						return "VAR_IN_OUT";
					case PELTELOR.ElreVia.Core.LanguageModel.VarFlag.STATIC:
						return "VAR_STAT";
					case PELTELOR.ElreVia.Core.LanguageModel.VarFlag.GLOBAL:
						return "VAR_GLOBAL";
					default:
						return "VAR";
				}
			}
		}

		#region ITreeTableNode Members

		/// <summary>
		/// Rows are leaves: no children and no parent, so GetChild and SwapChildren throw and
		/// GetIndex reports -1.
		/// </summary>
		public int ChildCount
		{
			get
			{
				return 0;
			}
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

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new System.InvalidOperationException();
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		/// <summary>
		/// Maps a column index to a cell value. With optional inputs, column 2 is Initial, 3 is
		/// kind and 4 is comment; without them, 2 is kind and 3 is comment. Any other index throws.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			if (_bHasOptionalInputs)
			{
				switch (nColumnIndex)
				{
					case 0:
						return new IconLabelTreeTableViewCellData(Bitmap, _documentationItem.Name);
					case 1:
						return _documentationItem.Type;
					case 2:
						// A null Initial or Comment becomes an empty string, so those cells never
						// hold null.
						string stInitial = _documentationItem.Initial;
						return stInitial == null ? string.Empty : stInitial;
					case 3:
						return KindOfAsString;
					case 4:
						var stComment = _documentationItem.Comment;
						return stComment == null ? string.Empty : stComment;
					default:
						throw new System.InvalidOperationException();
				}
			}
			else
			{
				switch (nColumnIndex)
				{
					case 0:
						return new IconLabelTreeTableViewCellData(Bitmap, _documentationItem.Name);
					case 1:
						return _documentationItem.Type;
					case 2:
						return KindOfAsString;
					case 3:
						var stComment = _documentationItem.Comment;
						return stComment == null ? string.Empty : stComment;
					default:
						throw new System.InvalidOperationException();
				}
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		/// <summary>
		/// Rows are read-only: IsEditable is false for every column, and writing throws.
		/// </summary>
		public void SetValue(int nColumnIndex, object value)
		{
			throw new System.InvalidOperationException();
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new System.InvalidOperationException();
		}

		#endregion

		private IDocumentationItem _documentationItem;
		private bool _bHasOptionalInputs;

	}

	internal class InputsOutputsModel : AbstractTreeTableModel
	{
		internal InputsOutputsModel(bool bHasOptionalInputs)
		{
			// Column 0 uses the icon-label renderer and editor, which take the
			// IconLabelTreeTableViewCellData that GetValue returns for column 0.
			base.UnderlyingModel.AddColumn(string.Empty, System.Windows.Forms.HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false);
			// True gives 5 columns (indices 1 to 4 are added after column 0); false gives 4.
			int iCount = bHasOptionalInputs == true ? 5 : 4;
			for (int i = 1; i < iCount; i++)
				base.UnderlyingModel.AddColumn(string.Empty, System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
		}

		/// <summary>
		/// Every node becomes a root row, so the table is a flat list.
		/// </summary>
		internal void AddNode(InputsOutputsNode node)
		{
			base.UnderlyingModel.AddRootNode(node);
		}
	}
}
