/*
 * Creates external file objects from a wizard page or from batch argument arrays, and decides
 * under which parent objects they may be added. Both creation paths share one argument layout:
 * file path, reference mode, auto-update mode, download flag and target path. Create() therefore
 * turns the page into that array and feeds it to Create(string[]). The _wizardPage field is shared
 * state: GetWizardPage replaces it, and the batch conversion methods read or write whichever page
 * it currently holds. The constructor also subscribes to object-added events, so each newly added
 * external file object resolves its file reference once.
 */
#region Using

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;

#endregion

namespace PELTELOR.ElreVia.ExternalFileObject
{
	/// <summary>
	/// This class is the object factory for external file objects
	/// </summary>
	[TypeGuidAttribute("{0A6DAFF5-1070-41c6-BD4E-BC13961A190B}")]
	public class ExternalFileObjectFactory : IObjectFactory3, IObjectFactory2, IObjectFactory
	{
		/// <summary>
		/// Starts as a page built with handle -1 and an empty parent guid until GetWizardPage
		/// replaces it. ObjectNameControl, WizardPage and the batch methods all use whatever page
		/// is stored here.
		/// </summary>
		ExternalFileWizardPage _wizardPage = new ExternalFileWizardPage(-1, Guid.Empty);

		public ExternalFileObjectFactory()
		{
			// The handler stays registered for the factory's lifetime and runs for every added
			// object, not only those this factory created.
			APEnvironment.ObjectMgr.ObjectAdded += OnObjectAdded;
		}

		private void OnObjectAdded(object sender, ObjectEventArgs e)
		{
			// The object may no longer exist when the event arrives. The stub's type check then
			// filters out everything that is not an ExternalFileObject before the object itself is
			// loaded.
			if (!APEnvironment.ObjectMgr.ExistsObject(e.ProjectHandle, e.ObjectGuid))
				return;

			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			if (!typeof(ExternalFileObject).IsAssignableFrom(mos.ObjectType))
				return;

			ExternalFileObject efo = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid).Object as ExternalFileObject;
			if (efo != null)
			{
				Exception exception;
				// The reference is resolved, and both the returned reference and the exception are
				// discarded.
				efo.TryGetFileReference(out exception);
			}
		}
		#region IObjectFactory Members

		public Control ObjectNameControl
		{
			get { return _wizardPage.ObjectNameControl; }
		}

		public Icon LargeIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.ExternalFileObject.Resources.ExternalFileLarge.ico"); }
		}

		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ObjectFactory_Description"); }
		}

		public Guid Namespace
		{
			get { return ExternalFileObject.NamespaceGuid; }
		}

		/// <summary>
		/// Not supported. ExternalFileObject may be named individually.
		/// </summary>
		public string ObjectBaseName
		{
			get { return null; }
		}        

		public IObject Create(string[] stBatchArguments)
		{
			// Indices 0 to 2 hold the path, a ReferenceMode name and an AutoUpdateMode name. Fewer
			// than three entries throw before anything is built, and Enum.Parse throws on an
			// unknown name.
			if (stBatchArguments.Length < 3)
				throw new BatchTooFewArgumentsException(new string[0], stBatchArguments.Length, 3);

			string filePath = stBatchArguments[0];
			ReferenceMode referenceMode = (ReferenceMode)Enum.Parse(typeof(ReferenceMode), stBatchArguments[1]);
			AutoUpdateMode autoUpdateMode = (AutoUpdateMode)Enum.Parse(typeof(AutoUpdateMode), stBatchArguments[2]);
			ExternalFileObject fileObject = new ExternalFileObject();
			fileObject.Initialize(filePath, referenceMode, autoUpdateMode);
			// When more than three arguments are given, index 3 is read; index 4 is read only
			// when it is present.
			if (stBatchArguments.Length > 3)
			{
				// bool.Parse accepts "True" or "False" in any letter case and throws on anything
				// else, for example "1".
				fileObject.ExternalFileConfiguration.Download = bool.Parse(stBatchArguments[3]);
				if (stBatchArguments.Length > 4)
					fileObject.ExternalFileConfiguration.DefinedTargetPath = stBatchArguments[4];
			}

			return fileObject;
		}

		/// <summary>
		/// The wizard array always has five entries, so the download flag and the target path are
		/// both applied.
		/// </summary>
		public IObject Create()
		{
			// Batch version instantiated so we are guaranteed to capture the seeded args
			return Create(CreateBatchArgumentsFromWizardPage(WizardPage));
		}

		public void ObjectCreated(int nProjectHandle, Guid guidObject)
		{
		}

		public Type ObjectType
		{
			get { return typeof(ExternalFileObject); }
		}

		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ObjectFactory_Name"); }
		}

		public Type[] EmbeddedObjectTypes
		{
			get { return null; }
		}

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.ExternalFileObject.Resources.ExternalFileSmall.ico"); }
		}

		public Control WizardPage
		{
			get { return _wizardPage; }
		}

		public bool AcceptsParentObject(PELTELOR.ElreVia.Core.Objects.IObject parentObject)
		{
			// A null parent is accepted, which allows creation at top level, as long as the
			// feature setting allows external files.
			if (!SupportsExternalFile)
				return false;

			return null == parentObject || SupportsSyncFiles(parentObject);
		}

		private static bool SupportsExternalFile
		{
			get
			{
				var options = APEnvironment.FeatureSettingsMgrOrNull;
				// With no feature settings manager, or no stored value, external files are
				// allowed.
				return null == options || options.GetFeatureSettingValue("create-object", "external-file", true);
			}
		}

		internal static bool SupportsSyncFiles(IObject parentObject)
		{
			bool acceptsParentObject = false;
			IDeviceObject device = null;
			// A device qualifies directly only when it allows direct communication and has no
			// parent. An application qualifies only when it has a parent; its root ancestor is
			// then taken as the device without the direct-communication check, and becomes null if
			// that root is not a device.
			if (typeof(IDeviceObject).IsAssignableFrom(parentObject.GetType()) && ((IDeviceObject)parentObject).AllowsDirectCommunication && parentObject.MetaObject.ParentObjectGuid == Guid.Empty)
				device = (IDeviceObject)parentObject;
			else if (typeof(IApplicationObject).IsAssignableFrom(parentObject.GetType()) && parentObject.MetaObject.ParentObjectGuid != Guid.Empty)
			{
				IMetaObjectStub moStubAO = APEnvironment.ObjectMgr.GetMetaObjectStub(parentObject.MetaObject.ProjectHandle, parentObject.MetaObject.ParentObjectGuid);
				// Climbs parent guids until one is empty; that stub is the root of the tree.
				while (moStubAO.ParentObjectGuid != Guid.Empty)
					moStubAO = APEnvironment.ObjectMgr.GetMetaObjectStub(moStubAO.ProjectHandle, moStubAO.ParentObjectGuid);
				device = APEnvironment.ObjectMgr.GetObjectToRead(moStubAO.ProjectHandle, moStubAO.ObjectGuid).Object as IDeviceObject;
			}

			if (device != null)
			{
				acceptsParentObject = true;
				// The result starts true and changes only for a non-explicit IConnector6 with a
				// non-empty AllowedPages list. Each such connector sets the result to whether it
				// lists "SyncFilesPage", and the loop stops at the first that does. Example: a
				// first connector listing only "Other" sets false, and a later connector with no
				// pages leaves it false.
				foreach (IConnector conn in device.Connectors)
				{
					if (typeof(IConnector6).IsAssignableFrom(conn.GetType()) && !conn.IsExplicit)
					{
						IConnector6 connX = (IConnector6)conn;
						if (connX.AllowedPages != null && connX.AllowedPages.Length > 0)
						{
							acceptsParentObject = false;
							foreach (string strPage in connX.AllowedPages)
							{
								if (strPage == "SyncFilesPage")
								{
									acceptsParentObject = true;
									break;
								}
							}

							if (acceptsParentObject)
								break;
						}
					}
				}
			}

			return acceptsParentObject;
		}

		public Control GetWizardPage(int projectHandle, Guid optParentObjectGuid)
		{
			// Each call replaces the shared page, so later ObjectNameControl, WizardPage and batch
			// conversions see the newest page.
			_wizardPage = new ExternalFileWizardPage(projectHandle, optParentObjectGuid);
			return _wizardPage;
		}

		public string[] CreateBatchArgumentsFromWizardPage(Control wizardPage)
		{
			// Values come from the stored _wizardPage, in the order Create(string[]) expects.
			return new string[] { 
				_wizardPage.FilePath, 
				_wizardPage.ReferenceMode.ToString(), 
				_wizardPage.AutoUpdateMode.ToString(), 
				_wizardPage.DownloadEnabled.ToString(), 
				_wizardPage.DefinedTargetPath 
			};
		}

		public void AssignBatchArgumentsToWizardPage(Control wizardPage, string[] stsArguments)
		{
			// All five entries are required here, unlike Create(string[]), which needs only three.
			if (stsArguments.Length < 5)
				throw new BatchTooFewArgumentsException(new string[0], stsArguments.Length, 5);

			_wizardPage.FilePath = stsArguments[0];
			_wizardPage.ReferenceMode = (ReferenceMode)Enum.Parse(typeof(ReferenceMode), stsArguments[1]);
			_wizardPage.AutoUpdateMode = (AutoUpdateMode)Enum.Parse(typeof(AutoUpdateMode), stsArguments[2]);
			_wizardPage.DownloadEnabled = bool.Parse(stsArguments[3]);
			_wizardPage.DefinedTargetPath = stsArguments[4];
		}

		public void ObjectCreated(int nProjectHandle, Guid guidObject, string[] stsArguments)
		{
		}

		#endregion              

		/// <summary>
		/// Creates a new default file configuration
		/// </summary>
		public static IExternalFileConfiguration CreateNewFileConfig()
		{
			return new ExternalFileObjectConfiguration();
		}

		/// <summary>
		/// Tries to convert an object to an file configuration
		/// </summary>
		public static IExternalFileConfiguration TryConvert(object o)
		{
			// Returns null for any object that does not implement IExternalFileConfiguration, and
			// for null itself.
			return o as IExternalFileConfiguration;
		}
	}
}
