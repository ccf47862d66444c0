/*
 * Edits the file link of a GVL object by writing straight into the meta object's FileLink property
 * as the user types or switches the Import/Export radio buttons. Reload copies the stored link
 * into the controls, and a reload flag keeps the change events it fires from writing that data
 * back. Each edit ends in CheckInputs, which marks the text box with an error when the directory
 * (Export) or file (Import) it names is not found. Initialize must run before Reload or any event,
 * because every object access goes through the stored editor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.GVLObject
{
	/// <summary>
	/// This class implements the file link property control.
	/// </summary>
	public class FileLinkPropertiesControl : UserControl, IPropertiesEditorView, IEditor
	{
		/// <summary>
		/// Set by Initialize; the IEditor members and every object lookup forward to it.
		/// </summary>
		IEditor _editor;
		/// <summary>
		/// True while Reload fills the controls, so the TextChanged and CheckedChanged handlers
		/// return early instead of altering the object.
		/// </summary>
		bool _bDuringReload = false;

		private IContainer components;
		private Button _buttonBrowse;
		private Label _labelFilename;
		private TextBox _textBoxFileName;
		private RadioButton _radioButtonImportBeforeCompile;
		private RadioButton _radioButtonExportBeforeCompile;
		private ErrorProvider _errorProvider;

		#region IPropertiesEditorView Members

		public void Initialize( IEditor editor )
		{
			if ( editor == null )
				throw new ArgumentNullException( "editor" );

			_editor = editor;
		}

		public System.Windows.Forms.Control Control
		{
			get
			{
				return this;
			}
		}

		#endregion

		public FileLinkPropertiesControl()
			: base()
		{
			InitializeComponent();
		}


		#region IEditor Members

		/// <summary>
		/// Gets the meta object of the edited object
		/// </summary>
		/// <returns></returns>
		public IMetaObject GetObjectToRead()
		{
			return _editor.GetObjectToRead();
		}

		/// <summary>
		/// Gets the meta object of the edited object if it is opened for editing
		/// </summary>
		/// <returns></returns>
		public IMetaObject GetObjectToModify()
		{
			return _editor.GetObjectToModify();
		}

		/// <summary>
		/// Gets the GUID of the edited object
		/// </summary>
		public Guid ObjectGuid
		{
			get
			{
				return _editor.ObjectGuid;
			}
		}

		#endregion

		#region IPropertiesEditorView Members

		public void Reload()
		{
			try
			{
				// Setting Text and Checked below raises the change events, which this flag
				// suppresses; the finally block clears it even on the early return.
				_bDuringReload = true;

				IFileLink fileLink = GetFileLinkToRead();

				// With no link stored, Export is selected and the text box keeps its current text;
				// CheckInputs is not run.
				if ( fileLink == null )
				{
					this._radioButtonExportBeforeCompile.Checked = true;
					return;
				}

				_textBoxFileName.Text = fileLink.FileName;

				if ( fileLink.Linkage == LinkType.Export )
				{
					this._radioButtonExportBeforeCompile.Checked = true;
				}
				else if ( fileLink.Linkage == LinkType.Import )
				{
					this._radioButtonImportBeforeCompile.Checked = true;
				}

				CheckInputs();
			}
			finally
			{
				_bDuringReload = false;
			}
		}

		public void SetObject(int nProjectHandle, Guid objectGuid)
		{
		}

		public int ProjectHandle
		{
			get
			{
				return _editor.ProjectHandle;
			}
		}

		public void Save( bool bCommit )
		{
			// The properties editor view does not need to save anything, because the modifications are done via the MetaObject
		}

		#endregion

		/// <summary>
		/// The modify variant returns null when the object is not open for editing, and the
		/// handlers then change nothing.
		/// </summary>
		private IFileLink GetFileLinkToModify()
		{
			IMetaObject metaObject = GetObjectToModify();

			if (metaObject == null)
				return null;

			return metaObject.GetProperty(FileLink.Guid) as FileLink;
		}

		private IFileLink GetFileLinkToRead()
		{
			IMetaObject metaObject = GetObjectToRead();
			
			if (metaObject == null)
				return null;
			
			return metaObject.GetProperty(FileLink.Guid) as FileLink;
		}

		private string I18N( string st )
		{
			return ((IEngine)APEnvironment.Engine ).ResourceManager.GetString( typeof( Strings ), st );
		}

		private void CheckInputs()
		{
			// The name is trimmed before checking, so text made only of spaces counts as empty and
			// clears the error.
			string stFileName = _textBoxFileName.Text.Trim();

			if ( !string.IsNullOrEmpty( stFileName ) )
			{
                try
                {
                    IFileLink fileLink = GetFileLinkToRead();

                    // For Export, only the target directory has to exist, because the file is
                    // written there. For Import, the file itself has to exist.
                    if (fileLink.Linkage == LinkType.Export)
                    {
                        // Relative names resolve against the directory of the primary project's
                        // path.
                        if (Directory.Exists(FileLink.GetAbsolutePath(stFileName, ((IEngine)APEnvironment.Engine).Projects.PrimaryProject.Path, false)) == false)
                        {
                            _errorProvider.SetError(_textBoxFileName, I18N("DirectoryNotExists"));
                            _errorProvider.SetIconAlignment(_textBoxFileName, ErrorIconAlignment.MiddleLeft);
                        }
                        else
                        {
                            _errorProvider.SetError(_textBoxFileName, "");
                        }
                    }
                    else if (fileLink.Linkage == LinkType.Import)
                    {
						string filePath = FileLink.GetAbsolutePath(stFileName, ((IEngine)APEnvironment.Engine ).Projects.PrimaryProject.Path, true);

						if ( AuthFile.Exists( filePath ) == false )
                        {
                            _errorProvider.SetError(_textBoxFileName, I18N("FileNotExists"));
                            _errorProvider.SetIconAlignment(_textBoxFileName, ErrorIconAlignment.MiddleLeft);
                        }
                        else
                        {
                            _errorProvider.SetError(_textBoxFileName, "");
                        }
                    }
                }
                catch
                {
                    // Any exception thrown while reading the link or resolving the path ends here
                    // and is shown as the directory error.
                    _errorProvider.SetError(_textBoxFileName, I18N("DirectoryNotExists"));
                    _errorProvider.SetIconAlignment(_textBoxFileName, ErrorIconAlignment.MiddleLeft);
                }
			}
			else
			{
				_errorProvider.SetError( _textBoxFileName, "" );
			}
		}

		private void _textBoxFileName_TextChanged(object sender, EventArgs e)
		{
			if ( _bDuringReload )
				return;

			// Edits are dropped when the object cannot be opened for modification.
			IMetaObject metaObject = GetObjectToModify();

			if ( metaObject == null )
				return;

			string stFileName = _textBoxFileName.Text.Trim();

			IFileLink fileLink = metaObject.GetProperty( FileLink.Guid ) as IFileLink;

			// Typing a first name creates the link with the radio button's current linkage.
			// Clearing the name later removes the property entirely, and any other change renames
			// the link in place.
			if ( fileLink == null )
			{
				if ( stFileName != string.Empty )
				{
					fileLink = new FileLink();
					fileLink.FileName = stFileName;

					if ( this._radioButtonImportBeforeCompile.Checked )
					{
						fileLink.Linkage = LinkType.Import;
					}
					else
					{
						fileLink.Linkage = LinkType.Export;
					}

					metaObject.AddProperty( fileLink as IObjectProperty );
				}
			}
			else
			{
				if ( stFileName == string.Empty )
				{
					metaObject.RemoveProperty( FileLink.Guid );
				}
				else
				{
					fileLink.FileName = stFileName;
					// Resets the timestamp to 0, the same value a new link starts with, whenever
					// the file name changes.
					fileLink.TimeStamp = System.DateTime.MinValue.Ticks;
				}
			}

			CheckInputs();
		}

		private void _buttonBrowse_Click(object sender, System.EventArgs e)
		{
			string stFile = string.Empty;

			// Import uses an open dialog and Export a save dialog with an overwrite prompt.
			// Neither dialog requires the file to exist, but both require its path to exist.
			if ( this._radioButtonImportBeforeCompile.Checked )
			{
				OpenFileDialog ofd = new OpenFileDialog();
				ofd.DefaultExt = FileLink.FileExtension;
				ofd.Filter = FileLink.Filter;
				ofd.Title = I18N( "SelectImportFile" );
				ofd.FileName = _textBoxFileName.Text.Trim();
				ofd.CheckFileExists = false;
				ofd.CheckPathExists = true;
				if ( ofd.ShowDialog( APEnvironment.FrameForm ) == DialogResult.OK )
				{
					stFile = ofd.FileName;
				}
			}
			else if ( this._radioButtonExportBeforeCompile.Checked )
			{
				SaveFileDialog sfd = new SaveFileDialog();
				sfd.DefaultExt = FileLink.FileExtension;
				sfd.Filter = FileLink.Filter;
				sfd.Title = I18N( "SelectExportFile" );
				sfd.CreatePrompt = false;
				sfd.FileName = _textBoxFileName.Text.Trim();
				sfd.CheckFileExists = false;
				sfd.CheckPathExists = true;
				sfd.OverwritePrompt = true;

				if ( sfd.ShowDialog( APEnvironment.FrameForm ) == DialogResult.OK )
				{
					stFile = sfd.FileName;
				}
			}

			// Setting Text raises TextChanged, which stores the chosen path in the link. A
			// cancelled dialog leaves stFile empty, and the text box is then not touched.
			if ( stFile != string.Empty )
			{
				_textBoxFileName.Text = stFile;
			}
		}

		/// <summary>
		/// Switching the radio pair fires this handler and its twin; both set the same Linkage,
		/// reset TimeStamp to 0 and recheck the input. With no link yet, the choice only takes
		/// effect when TextChanged later creates the link.
		/// </summary>
		private void _radioButtonImportBeforeCompile_CheckedChanged(object sender, System.EventArgs e)
		{
			if ( _bDuringReload )
				return;

			IFileLink fileLink = GetFileLinkToModify();

			if ( fileLink == null )
				return;

			if ( _radioButtonImportBeforeCompile.Checked == true )
			{
				fileLink.Linkage = LinkType.Import;
			}
			else
			{
				fileLink.Linkage = LinkType.Export;
			}

			fileLink.TimeStamp = System.DateTime.MinValue.Ticks;

			CheckInputs();
		}

		private void _radioButtonExportBeforeCompile_CheckedChanged(object sender, System.EventArgs e)
		{
			if ( _bDuringReload )
				return;

			IFileLink fileLink = GetFileLinkToModify();

			if ( fileLink == null )
				return;

			if ( _radioButtonExportBeforeCompile.Checked == true )
			{
				fileLink.Linkage = LinkType.Export;
			}
			else
			{
				fileLink.Linkage = LinkType.Import;
			}

			fileLink.TimeStamp = System.DateTime.MinValue.Ticks;

			CheckInputs();
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
			{
				components.Dispose();
			}

			base.Dispose( disposing );
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager( typeof( FileLinkPropertiesControl ) );
			this._buttonBrowse = new Button();
			this._labelFilename = new Label();
			this._textBoxFileName = new TextBox();
			this._radioButtonImportBeforeCompile = new RadioButton();
			this._radioButtonExportBeforeCompile = new RadioButton();
			this._errorProvider = new ErrorProvider( this.components );
			( (ISupportInitialize)this._errorProvider ).BeginInit();
			this.SuspendLayout();
			// 
			// _buttonBrowse
			// 
			resources.ApplyResources( this._buttonBrowse, "_buttonBrowse" );
			this._buttonBrowse.Name = "_buttonBrowse";
			this._buttonBrowse.Click += new EventHandler( this._buttonBrowse_Click );
			// 
			// _labelFilename
			// 
			resources.ApplyResources( this._labelFilename, "_labelFilename" );
			this._labelFilename.Name = "_labelFilename";
			// 
			// _textBoxFileName
			// 
			resources.ApplyResources( this._textBoxFileName, "_textBoxFileName" );
			this._textBoxFileName.Name = "_textBoxFileName";
			this._textBoxFileName.TextChanged += new EventHandler( this._textBoxFileName_TextChanged );
			// 
			// _radioButtonImportBeforeCompile
			// 
			resources.ApplyResources( this._radioButtonImportBeforeCompile, "_radioButtonImportBeforeCompile" );
			this._radioButtonImportBeforeCompile.Name = "_radioButtonImportBeforeCompile";
			this._radioButtonImportBeforeCompile.TabStop = true;
			this._radioButtonImportBeforeCompile.UseVisualStyleBackColor = true;
			this._radioButtonImportBeforeCompile.CheckedChanged += new EventHandler( this._radioButtonImportBeforeCompile_CheckedChanged );
			// 
			// _radioButtonExportBeforeCompile
			// 
			resources.ApplyResources( this._radioButtonExportBeforeCompile, "_radioButtonExportBeforeCompile" );
			this._radioButtonExportBeforeCompile.Name = "_radioButtonExportBeforeCompile";
			this._radioButtonExportBeforeCompile.TabStop = true;
			this._radioButtonExportBeforeCompile.UseVisualStyleBackColor = true;
			this._radioButtonExportBeforeCompile.CheckedChanged += new EventHandler( this._radioButtonExportBeforeCompile_CheckedChanged );
			// 
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			// 
			// FileLinkPropertiesControl
			// 
			resources.ApplyResources( this, "$this" );
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add( this._radioButtonExportBeforeCompile );
			this.Controls.Add( this._radioButtonImportBeforeCompile );
			this.Controls.Add( this._buttonBrowse );
			this.Controls.Add( this._labelFilename );
			this.Controls.Add( this._textBoxFileName );
			this.Name = "FileLinkPropertiesControl";
			( (ISupportInitialize)this._errorProvider ).EndInit();
			this.ResumeLayout( false );
			this.PerformLayout();
		}

		#endregion
	}
}
