using System;
using System.Windows.Forms;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.ObjectCommands
{
	///<summary>
	///This is a control to edit the documentation property of a GenericPouObject.
	///</summary>
	public partial class DocumentationPropertyControl : UserControl, IPropertiesEditorView, IEditor
	{
		#region Constructors

		///<summary>
		///Initializes a new instance of the DocumentationPropertyControl Control.
		///</summary>
		public DocumentationPropertyControl()
		{
			InitializeComponent();
		}

		#endregion

		#region Methods

		#region IPropertiesEditorView Members

		/// <summary>
		/// Initializes the properites editor view.
		/// </summary>
		/// <param name="editor"></param>
		public void Initialize(IEditor editor)
		{
			if(editor == null)
			{
				throw new ArgumentNullException("editor");
			}
			// Every IEditor member below forwards to _editor. Calling any of them before
			// Initialize throws NullReferenceException.
			_editor = editor;
		}

		#region IPropertiesEditorView Members

		/// <summary>
		/// Gets the Control instance to insert into the Properties View's client area.
		/// </summary>
		public Control Control
		{
			get
			{
				return this;
			}
		}

		#endregion

		#endregion

		#region IEditor Members

		/// <summary>
		/// Gets the project handle.
		/// </summary>
		public int ProjectHandle
		{
			get
			{
				return _editor.ProjectHandle;
			}
		}

		/// <summary>
		/// Gets the object Guid.
		/// </summary>
		public Guid ObjectGuid
		{
			get
			{
				return _editor.ObjectGuid;
			}
		}

		/// <summary>
		/// Sets the object of the editor.
		/// </summary>
		/// <param name="nProjectHandle"></param>
		/// <param name="objectGuid"></param>
		public void SetObject(int nProjectHandle, Guid objectGuid)
		{
			// actually nothing to do as we use the editor given on Initialize
		}

		/// <summary>
		/// Reloads the content of this editor. Reloading is performed in "readonly" mode.
		/// </summary>
		public void Reload()
		{
			// Setting _documentationTextBox.Text raises TextChanged. This flag stops the handler
			// from writing the text just loaded back into the object, and stops the handler from
			// calling Reload again.
			if (_bDuringReload)
				return;
			
			// The finally block clears the flag even if reading the property throws; otherwise
			// every later edit would be ignored.
			try
			{
				_bDuringReload = true;
				IMetaObject metaObjectToRead = GetObjectToRead();
                Debug.Assert(metaObjectToRead != null);
				// A missing DocumentationProperty and a null Documentation both show as an empty
				// text box.
				DocumentationProperty documentationProp = metaObjectToRead.GetProperty(DocumentationProperty.Guid) as DocumentationProperty;
				if (documentationProp != null && documentationProp.Documentation != null)
				{
                    _documentationTextBox.Text = documentationProp.Documentation;
				}
				else
				{
					_documentationTextBox.Text = string.Empty;
				}
			}
			finally
			{
				_bDuringReload = false;
			}
		}

		/// <summary>
		/// Saves the editor's content. no used here.
		/// </summary>
		/// <param name="bCommit"></param>
		public void Save(bool bCommit)
		{
		}

		public IMetaObject GetObjectToRead()
		{
			return _editor.GetObjectToRead();
		}

		public IMetaObject GetObjectToModify()
		{
			return _editor.GetObjectToModify();
		}

		#endregion

		#endregion

		#region GUI Event Handler

		private void OnDocumentationTextBoxTextChanged(object sender, EventArgs e)
		{
			// Skips the TextChanged events that Reload raises itself.
			if (_bDuringReload)
				return;
			
			IMetaObject metaObjectToModify = GetObjectToModify();
			// If no modifiable object is returned, Reload puts the stored text back, which
			// discards what the user just typed.
			if (metaObjectToModify != null)
			{
				try
				{
					DocumentationProperty documentationProp = metaObjectToModify.GetProperty(DocumentationProperty.Guid) as DocumentationProperty;
					// The property is only created on the first edit, so objects that were never
					// edited carry no DocumentationProperty.
					if (documentationProp == null)
					{
						documentationProp = new DocumentationProperty();
						metaObjectToModify.AddProperty(documentationProp);
					}
					// Runs on every keystroke and writes the whole text each time.
					documentationProp.Documentation = _documentationTextBox.Text;
				}
				catch (SilentOperationCancelledException)
				{
				}
				catch (Exception ex)
				{
					// A SilentOperationCancelledException is dropped with no message; any other
					// failure is reported here. In both cases the text box keeps the typed text
					// even though it was not stored.
					APEnvironment.Engine.MessageService.Error(ex.Message);
				}
			}
			else
			{
				Reload();
			}
		}

		#endregion

		#region Instance Variables

		/// <summary>
		/// The editor from which the documentation should be taken and which should also 
		/// be modified if the documentation is modified in this control.
		/// </summary>
		private IEditor _editor;

		/// <summary>
		/// Flag which is true if this control is updated from the documentation prop.
		/// </summary>
		private bool _bDuringReload;

		#endregion

		#region Dispose

		// based on (from MSDN):
		// http://msdn.microsoft.com/en-us/library/system.windows.forms.usercontrol.dispose.aspx#Y68

		/// <summary>
		/// Releases the unmanaged resources used by the UserControl and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing"><b>true</b> to release both managed and unmanaged resources; <b>false</b> to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion
	}
}
