using System;

using PELTELOR.ElreVia.PropertyView2;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
	/// <summary>
	/// Defines the data that can be stored for a TreeTable column.
	/// </summary>
	public class TreeTableViewColumn
	{
		#region Constructor

		/// <summary>
		/// Constructs a new TreeTableViewColumn.
		/// </summary>
		/// <param name="stName">Name of the column.</param>
		/// <param name="alignment">Alignment of text within the column.</param>
		/// <param name="renderer">Renderer</param>
		/// <param name="editor">Editor</param>
		/// <param name="bEditable">Indicates whether the column is editable (can be changed during runtime).</param>
		public TreeTableViewColumn(string stName, System.Windows.Forms.HorizontalAlignment alignment, ITreeTableViewRenderer renderer, ITreeTableViewEditor editor, bool bEditable)
		{
			// Name, renderer and editor are required; alignment has no check because it is a value
			// type.
			if (stName == null)
				throw new ArgumentNullException("stName");
			if (renderer == null)
				throw new ArgumentNullException("renderer");
			if (editor == null)
				throw new ArgumentNullException("editor");

			_stName = stName;
			_alignment = alignment;
			_renderer = renderer;
			_editor = editor;
			_bEditable = bEditable;
		}

		#endregion
		#region Public Properties

		/// <summary>
		/// Returns the column name.
		/// </summary>
		public string Name
		{
			get { return _stName; }
		}

		/// <summary>
		/// Returns the alignment of text within the column.
		/// </summary>
		public System.Windows.Forms.HorizontalAlignment Alignment
		{
			get { return _alignment; }
		}

		/// <summary>
		/// Returns the column renderer.
		/// </summary>
		public ITreeTableViewRenderer Renderer
		{
			get { return _renderer; }
		}

		/// <summary>
		/// Returns the column editor.
		/// </summary>
		public ITreeTableViewEditor Editor
		{
			get { return _editor; }
		}

		/// <summary>
		/// Indicates whether the column is editable (can be changed during runtime).
		/// </summary>
		public bool Editable
		{
			get { return _bEditable; }
		}

		/// <summary>
		/// Identical to the Windows Forms Control.Tag property, this property
		/// allows you to store arbitrary user data in a column.
		/// </summary>
		public Object Tag
		{
			get { return _oTag; }
			set { _oTag = value; }
		}

		#endregion

		Object _oTag;
		/// <summary>
		/// These initial values are always overwritten by the constructor, which rejects null for
		/// name, renderer and editor.
		/// </summary>
		string _stName = String.Empty;
		System.Windows.Forms.HorizontalAlignment _alignment;
		ITreeTableViewRenderer _renderer = LabelTreeTableViewRenderer.NormalString;
		ITreeTableViewEditor _editor = TextBoxTreeTableViewEditor.TextBox;
		/// <summary>
		/// Editable is only read by the model; VirtualTreeTableModel reports false regardless.
		/// </summary>
		bool _bEditable = true;
	}

}
