/*
 * Provides the build options page for an application object: a dynamic memory switch with a size
 * box, a switch for downloading application content and a switch for stopping parent applications
 * on an exception. Reload copies the stored values into the controls while a flag makes every
 * change handler return at once, so filling the controls is not written back. Each handler takes
 * the object for modification from the wrapped editor and writes its own setting straight into it.
 * When that object is missing or is not an application object, the handler calls Reload to resync
 * the controls instead. The factory at the end creates this page for application objects.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ApplicationObject
{
	#region class Options
	public partial class ApplicationBuildOptions : UserControl,IPropertiesEditorView,IEditor
	{


		public ApplicationBuildOptions()
		{
			InitializeComponent();
		}
		
		#region IEditor
		
		/// <summary>
		/// Editor that this page forwards ProjectHandle, ObjectGuid and object access to; it stays
		/// null until Initialize runs, so those members throw a NullReferenceException before then.
		/// </summary>
		private IEditor _editor = null;
		/// <summary>
		/// True while Reload is setting control values; the change handlers check it and return, so
		/// loading is not taken as a user edit, and Reload itself returns at once if it is already
		/// running.
		/// </summary>
		private bool _bReloadActive = false;
		public void Initialize(IEditor editor)
		{
			if (editor == null)
				throw new ArgumentNullException(@"editor");
			_editor = editor;
		}
		#endregion
		
		#region IView Members

		public System.Windows.Forms.Control Control 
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

		/// <summary>
		/// Left empty: the object context comes from the editor passed to Initialize, not from the
		/// handle and guid given here.
		/// </summary>
		public void SetObject(int nProjectHandle, Guid objectGuid)
		{
			//BUG 0004684: Option dialog: Platform Connect multiple times
			//do nothing - the instance is created by dev object editor
		}

		/// <summary>
		/// Reads from the object for reading: a SizeForDynamicMemory of -1 means dynamic memory is
		/// off, and then the size box shows 1000 and is disabled.
		/// </summary>
		public void Reload()
		{
			if (_bReloadActive)
				return;
			try
			{
				_bReloadActive = true;
				
				IMetaObject moappl = GetObjectToRead();
				ApplicationObject appl = moappl.Object as ApplicationObject;
				
				if (appl.SizeForDynamicMemory != -1)
				{
					_tbSize.Text = appl.SizeForDynamicMemory.ToString();
					_cbSupport.Checked = true;
				}
				else
				{
					_cbSupport.Checked = false;
					_tbSize.Text = "1000";
					_tbSize.Enabled = false;
                    
				}
                _checkGenerateAppContent.Checked = false;
                _checkGenerateAppContent.Enabled = false;
				
				// The parent-apps switch is usable only when the application has a non-empty
				// parent application guid.
				_cbStopParentAppsOnException.Enabled = appl.ParentApplicationGuid != Guid.Empty;
				_cbStopParentAppsOnException.Checked = appl.StopParentAppsOnException;
				
				{
					// BUG0005153
					// MemMan library cannot be used on targets below V2.3.0.0
					// so disable dynnamic memory support depending on device down there
					
					IMetaObject moTarget = APEnvironment.ObjectMgr.GetObjectToRead(moappl.ProjectHandle, appl.DeviceGuid);
					// If the device object, its device interface or its target settings cannot be
					// found, Reload stops here and keeps the control states set above.
					if (moTarget == null)
						return;
					
					IDeviceObject device = moTarget.Object as IDeviceObject;
					if (device == null)
						return;

					ITargetSettings target = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);
					if (target == null)
						return;
					
					// Targets whose settings report no dynamic memory support get both the switch
					// and the size box disabled, whatever value was loaded.
					if (!LocalTargetSettings.DynamicMemorySupported.GetBoolValue(target))
					{
						_cbSupport.Enabled = false;
						_tbSize.Enabled = false;
					}

                    if (appl.GetRuntimeVersion() >= new Version(3, 5, 0, 0))
                    {
                        _checkGenerateAppContent.Enabled = true;
                        _checkGenerateAppContent.Checked = appl.DownloadApplicationContent;
                    }
                    else
                    {
                        appl.DownloadApplicationContent = false;
                        _checkGenerateAppContent.Checked = false;
                    }
				}
			}
			finally
			{
				_bReloadActive = false;
			}
		}

        /// <summary>
        /// Asks the library loader to add the memory management library to the given application as
        /// a placeholder library; returns true when the loader hands back a display name and false
        /// when it returns null.
        /// </summary>
        internal static bool TryToInsertImplicitLibrary(IMetaObject moappl)
        {
            string displayName = APEnvironment.LibraryLoader.LoadPlaceholderLibrary(
              @"FENVAVEL_MemMan",
              @"FENVAVEL_MemMan, 3.3.2.0 (PELTELOR - Smart Software Solutions GmbH)",
              moappl.ProjectHandle,
              moappl.ObjectGuid,
              Guid.Empty,
              true);
            if (displayName != null)
            {
                string name, version, company;
                APEnvironment.LibraryLoader.ParseDisplayName(displayName, out name, out version, out company);
                return true;
            }
            return false;
        }
		
		/// <summary>
		/// Has no body, because every handler writes its setting into the object from
		/// GetObjectToModify as soon as the control changes.
		/// </summary>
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
		/// Turning the switch on enables the size box and stores its number only if it parses and
		/// is at least 1000; for example "4096" stores 4096, while "800" stores -1, and so does
		/// "abc" because int.Parse throws and the catch stores -1. Turning the switch off disables
		/// the box and stores -1.
		/// </summary>
		private void _cbSupport_CheckedChanged(object sender, EventArgs e)
		{
			if (_bReloadActive)
				return;
			
			try
			{
				IMetaObject mo = GetObjectToModify();
				if (mo == null)
				{
					Reload();
					return;
				}
				
				ApplicationObject appl = mo.Object as ApplicationObject;
				if (appl == null)
				{
					Reload();
					return;
				}
				
				if (_cbSupport.Checked)
				{
					try
					{
						_tbSize.Enabled = true;
						int value = int.Parse(_tbSize.Text);
						appl.SizeForDynamicMemory = value >= 1000 ? value : -1;
					}
					catch
					{
						appl.SizeForDynamicMemory = -1;
					}
				}
				else
				{
					_tbSize.Enabled = false;
					appl.SizeForDynamicMemory = -1;
				}
			}
			catch (Exception ex)
			{
				// Any exception from reading or writing the object is shown as an error message
				// and does not propagate out of the event handler.
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
		}

		/// <summary>
		/// Starts from -1 so that rejected text leaves dynamic memory off. It stores the number
		/// only while the switch is on and the text parses to at least 1000, and then clears the
		/// error icon; otherwise the error icon shows the allowed range 1000 to int.MaxValue. For
		/// example "2048" stores 2048, while "999" or "3000000000" (too large for int.TryParse)
		/// stay at -1 with the error shown.
		/// </summary>
		private void _tbSize_TextChanged(object sender, EventArgs e)
		{
			if (_bReloadActive)
				return;
			
			
			try
			{
				IMetaObject mo = GetObjectToModify();
				if (mo == null)
				{
					Reload();
					return;
				}
				
				ApplicationObject appl = mo.Object as ApplicationObject;
				if (appl == null)
				{
					Reload();
					return;
				}

				appl.SizeForDynamicMemory = -1;
				if (_cbSupport.Checked)
				{
					int value;
					if ((int.TryParse(_tbSize.Text, out value) == true) && (value >= 1000))
					{
						appl.SizeForDynamicMemory = value;
						_errorProvider.SetError(_tbSize, null);
					}
					else
					{
						_errorProvider.SetError(_tbSize, 
						                        string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), @"ErrorInvalidMemorySize"), @"1000", int.MaxValue.ToString()));
					}
				}
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
		}

        private void OnDownloadAppInfo_CheckedChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;


            try
            {
                IMetaObject mo = GetObjectToModify();
                if (mo == null)
                {
                    Reload();
                    return;
                }

                ApplicationObject appl = mo.Object as ApplicationObject;
                if (appl == null)
                {
                    Reload();
                    return;
                }
                appl.DownloadApplicationContent = _checkGenerateAppContent.Checked;
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }
        
		/// <summary>
		/// Copies the parent-apps switch into StopParentAppsOnException on the object for
		/// modification.
		/// </summary>
		private void _cbStopParentAppsOnException_CheckedChanged(object sender, EventArgs e)
		{
			if (_bReloadActive)
				return;

			try
			{
				IMetaObject mo = GetObjectToModify();
				if (mo == null)
				{
					Reload();
					return;
				}

				ApplicationObject appl = mo.Object as ApplicationObject;
				if (appl == null)
				{
					Reload();
					return;
				}
				appl.StopParentAppsOnException = _cbStopParentAppsOnException.Checked;
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
		}
	}
	#endregion
	
	#region Factory

	[TypeGuid("{355B3E47-BB74-47d3-9578-F33B890728DA}")]
	public class DynamicMemoryFactory : IPropertiesEditorViewFactory
	{
		#region IPropertiesEditorViewFactory Members

		/// <summary>
		/// Ignores the stub and returns a new page each time; the page has no editor until
		/// Initialize is called.
		/// </summary>
		public IPropertiesEditorView Create(IMetaObjectStub mos)
		{
			return new ApplicationBuildOptions();
		}

		#endregion

		#region IEditorViewFactory Members

		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// Accepts ApplicationObject and any type derived from it; a null type is rejected.
			return objectType != null && typeof(ApplicationObject).IsAssignableFrom(objectType);
		}

		/// <summary>
		/// Uses the small icon for both sizes.
		/// </summary>
		public System.Drawing.Icon LargeIcon
		{
			get
			{
				return SmallIcon;
			}
		}

		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), @"ApplicationBuildOptionsDescription");
			}
		}

		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), @"ApplicationBuildOptions");
			}
		}

		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), @"_3S.ElreVia.ApplicationObject.Resources.ApplicationSmall.ico");
			}
		}

		#endregion
	}

	#endregion
}
