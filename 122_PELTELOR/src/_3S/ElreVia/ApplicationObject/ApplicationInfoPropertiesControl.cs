/*
 * Shows and edits the author, version and description kept in an application object's info
 * property, which is stored on the object under a fixed GUID. Reload reads that property through
 * the object's stub and fills the three text boxes. Each field that is missing falls back to the
 * first project info object in the project, and then to an empty string. Each text box change
 * writes its own field back into the modifiable object, adding the property if it is absent, and
 * the reset button overwrites all three fields with the project info values. Initialize must run
 * before any IEditor member, because those members forward to the wrapped editor.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ProjectInfoObject;

namespace PELTELOR.ElreVia.ApplicationObject
{
	public partial class ApplicationInfoPropertiesControl : UserControl, IPropertiesEditorView, IEditor
	{
		/// <summary>
		/// Key of the info property on the meta-object; reload, the edit handlers and reset all
		/// look it up with this value.
		/// </summary>
		private static readonly Guid GUID_APPLICATIONINFOPROPERTY = new Guid("{86B3EDF4-9DCC-4f07-85B0-CCB2D559C8B0}");
		
		private IEditor _editor;
		private IProjectInfoObject _projectInfoObject;
		/// <summary>
		/// Records that the project scan has already run, so a null _projectInfoObject is cached as
		/// "none found" and the scan is not repeated.
		/// </summary>
		private bool _bSearchedForProjectInfoObject;
		/// <summary>
		/// True while code is writing the text boxes, so the TextChanged handlers do not write
		/// those values back; it also makes a nested Reload return at once.
		/// </summary>
		private bool _bDuringReload;
		
		public ApplicationInfoPropertiesControl()
		{
			InitializeComponent();
		}

		#region IPropertiesEditorView Members
		/// <summary>
		/// Null is rejected because ProjectHandle, ObjectGuid and both object getters dereference
		/// the stored editor.
		/// </summary>
		public void Initialize(IEditor editor)
		{
			if (editor == null)
				throw new ArgumentNullException("editor");
			
			_editor = editor;
		}

		public Control Control
		{
			get { return this; }
		}
		#endregion

		#region IEditor Members

		public int ProjectHandle
		{
			get { return _editor.ProjectHandle; }
		}

		public Guid ObjectGuid
		{
			get { return _editor.ObjectGuid; }
		}

		public void SetObject(int nProjectHandle, Guid objectGuid)
		{
		}

		public void Reload()
		{
			if (_bDuringReload)
				return;
			
			try
			{
				_bDuringReload = true;
				// Reads only through the stub, without asking for a modifiable object; if the
				// property is absent or of another type, property is null and every getter falls
				// back to project info.
				IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, ObjectGuid);
				IApplicationInfoObjectProperty property = mo.GetProperty(GUID_APPLICATIONINFOPROPERTY) as IApplicationInfoObjectProperty;
				_authorTextBox.Text = GetAuthor(property);
				_versionTextBox.Text = GetVersion(property);
				_descriptionTextBox.Text = GetDescription(property);
			}
			finally
			{
				_bDuringReload = false;
			}
		}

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
		
		/// <summary>
		/// Precedence is the application property's string, then the project info's string, then
		/// empty, so the result is never null; a non-string value counts as missing, and a null
		/// argument skips straight to project info.
		/// </summary>
		private string GetAuthor(IApplicationInfoObjectProperty property)
		{
			string author = null;
			if (property != null && property.ContainsValue("Author"))
			{
				author = property.GetValue("Author") as string;
			}

			if (author == null)
			{
				IProjectInfoObject projectInfoObject = GetProjectInfoObject();
				if (projectInfoObject != null && projectInfoObject.ContainsValue("Author"))
				{
					author = projectInfoObject.GetValue("Author") as string;
				}
			}

			if (author == null)
				author = string.Empty;
			
			return author;
		}

		private string GetVersion(IApplicationInfoObjectProperty property)
		{
			string version = null;
			if (property != null && property.ContainsValue("Version"))
			{
				version = property.GetValue("Version") as string;
			}

			if (version == null)
			{
				IProjectInfoObject projectInfoObject = GetProjectInfoObject();
				if (projectInfoObject != null && projectInfoObject.ContainsValue("Version"))
				{
					// Project info holds the version as an IVersion and is shown through ToString,
					// while the application property stores whatever text was typed.
					IVersion v = projectInfoObject.GetValue("Version") as IVersion;
					if (v != null)
						version = v.ToString();
				}
			}
			
			if (version == null)
				version = string.Empty;

			return version;
		}

		private string GetDescription(IApplicationInfoObjectProperty property)
		{
			string description = null;
			if (property != null && property.ContainsValue("Description"))
			{
				description = property.GetValue("Description") as string;
			}

			if (description == null)
			{
				IProjectInfoObject projectInfoObject = GetProjectInfoObject();
				if (projectInfoObject != null && projectInfoObject.ContainsValue("Description"))
				{
					description = projectInfoObject.GetValue("Description") as string;
				}
			}
			
			if (description == null)
				description = string.Empty;

			return description;
		}

		/// <summary>
		/// Returns the first object in the project whose type implements IProjectInfoObject, or
		/// null; the result is cached for the control's lifetime, so an info object added later is
		/// not seen.
		/// </summary>
		private IProjectInfoObject GetProjectInfoObject()
		{
			if (_bSearchedForProjectInfoObject)
				return _projectInfoObject;
			
			_bSearchedForProjectInfoObject = true;
			foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(ProjectHandle))
			{
				if (typeof (IProjectInfoObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, objectGuid).ObjectType))
				{
					IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, objectGuid);
					_projectInfoObject = metaObject.Object as IProjectInfoObject;
					break;
				}
			}
			
			return _projectInfoObject;
		}
		
		void _authorTextBox_TextChanged(object sender, EventArgs e)
		{
			if (_bDuringReload)
				return;
			
			try
			{
				// Runs on every keystroke and stores the whole current text; when no modifiable
				// object is returned, Reload puts the stored values back and the typed edit is
				// dropped.
				IMetaObject mo = GetObjectToModify();
				if (mo != null)
				{
					IApplicationInfoObjectProperty property = mo.GetProperty(GUID_APPLICATIONINFOPROPERTY) as IApplicationInfoObjectProperty;
					if (property == null)
					{
						property = new ApplicationInfoObjectProperty();
						mo.AddProperty(property);
					}
					property.PutValue("Author", _authorTextBox.Text);
				}
				else
				{
					Reload();
				}
			}
			catch (Exception ex)
			{
				// The error is shown, and the text box keeps what was typed even though it was not
				// stored.
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
		}
				
		/// <summary>
		/// Same flow as the author handler, writing the Version key.
		/// </summary>
		void _versionTextBox_TextChanged(object sender, EventArgs e)
		{
			if (_bDuringReload)
				return;
			
			try
			{
				IMetaObject mo = GetObjectToModify();
				if (mo != null)
				{
					IApplicationInfoObjectProperty property = mo.GetProperty(GUID_APPLICATIONINFOPROPERTY) as IApplicationInfoObjectProperty;
					if (property == null)
					{
						property = new ApplicationInfoObjectProperty();
						mo.AddProperty(property);
					}
					property.PutValue("Version", _versionTextBox.Text);
				}
				else
				{
					Reload();
				}
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
		}
		
		/// <summary>
		/// Same flow as the author handler, writing the Description key.
		/// </summary>
		void _descriptionTextBox_TextChanged(object sender, EventArgs e)
		{
			if (_bDuringReload)
				return;
			
			try
			{
				IMetaObject mo = GetObjectToModify();
				if (mo != null)
				{
					IApplicationInfoObjectProperty property = mo.GetProperty(GUID_APPLICATIONINFOPROPERTY) as IApplicationInfoObjectProperty;
					if (property == null)
					{
						property = new ApplicationInfoObjectProperty();
						mo.AddProperty(property);
					}
					property.PutValue("Description", _descriptionTextBox.Text);
				}
				else
				{
					Reload();
				}
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
		}
		
		void _resetButton_Click(object sender, EventArgs e)
		{
			try
			{
				// Set first so that assigning the text boxes below does not fire the change
				// handlers to write each field a second time; cleared in finally even on error.
				_bDuringReload = true;
				IMetaObject mo = GetObjectToModify();
				if (mo != null)
				{
					IApplicationInfoObjectProperty property = mo.GetProperty(GUID_APPLICATIONINFOPROPERTY) as IApplicationInfoObjectProperty;
					if (property == null)
					{
						property = new ApplicationInfoObjectProperty();
						mo.AddProperty(property);
					}
					
					// Passing null skips the application property, so project info wins: with a
					// project author of "A" and an application author of "B", both the property
					// and the box become "A".
					string author = GetAuthor(null);
					string version = GetVersion(null);
					string description = GetDescription(null);
					
					property.PutValue("Author", author);
					property.PutValue("Version", version);
					property.PutValue("Description", description);
					
					_authorTextBox.Text = author;
					_versionTextBox.Text = version;
					_descriptionTextBox.Text = description;
				}
				else
				{
					Reload();
				}
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
			finally
			{
				_bDuringReload = false;
			}
		}
	}
}
