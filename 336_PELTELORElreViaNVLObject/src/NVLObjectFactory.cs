/*
 * Creates network variable list objects through the object wizard. AcceptsParentObject is the
 * gate: it requires the feature switch, an application with net-var protocols and an enclosing
 * device. It also caches the selectable sender GVLs from other devices and the application's task
 * names. The WizardPage getter hands these caches to a new page. Create then copies the page's
 * choices into fields, and ObjectCreated applies the stored sender GVL and import settings once
 * the object exists in the project, so one factory instance carries state across these calls in
 * that order. Common holds shared parent checks, refactoring services and identifier checking, and
 * LocalUniqueIdGenerator forwards the ID generator interface to its base class.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.NVLObject
{
	[TypeGuid("{F4989267-1574-4123-BF1E-7A7270A8EC83}")]
	public class NVLObjectFactory : IObjectFactory
	{
		#region IObjectFactory Members
		/// <summary>
		/// Reads from the page built by the WizardPage getter, so it refers to whichever page was
		/// created last.
		/// </summary>
		public Control ObjectNameControl
		{
			get{return _wizardPage.ObjectNameControl;}
		}

		public Icon LargeIcon
		{
			get {return SmallIcon;}		// no 32x32 version of the icon available
		}
		
		public string Description
		{
			get {return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NVLObjectDescription");}
		}

		public Guid Namespace
		{
			get {return NVLObject.NamespaceGuid;}
		}
		
		public string ObjectBaseName
		{
			get {return "NVL";}
		}
		
		public IObject Create(string[] stBatchArguments)
		{
			return Create();
		}

	 	/// <summary>
	 	/// Stores the wizard's GVL and import choices in fields instead of on the object, because
	 	/// they are applied later in ObjectCreated. Each object gets a fresh task slot guid.
	 	/// </summary>
	 	public IObject Create()
		{
			NVLObject nvlObject = new NVLObject();
			nvlObject.guidTaskSlot = Guid.NewGuid();
			nvlObject.TaskName = _wizardPage.TaskName;
			_referenceGuid = _wizardPage.SelectedGVLGuid;
			_bImportFromFile = _wizardPage.ImportFromFile;
			_stImportFileName = _wizardPage.ImportFileName;

			// to have a '\r\n' after the variable declaration we must set an initialized text
			Debug.Assert(nvlObject.Interface is ITextVarDeclObject);
			((ITextVarDeclObject)nvlObject.Interface).TextDocument.Text = "VAR_GLOBAL\r\nEND_VAR";

			return nvlObject;
		}

		/// <summary>
		/// Applies the sender GVL and import settings saved in Create, refreshes the file link
		/// from them, then stores the object.
		/// </summary>
		public void ObjectCreated(int nProjectHandle, Guid guidObject)
		{
			IMetaObject metaObject= APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidObject);

			// Returns without changes if the object is missing or is not an NVLObject.
			if (metaObject == null)
				return;

			NVLObject nvlObject = metaObject.Object as NVLObject;

			if (nvlObject == null)
				return;
			
			nvlObject.SenderGVLGuid = _referenceGuid;
            nvlObject.SetImportFromFile(_stImportFileName, _bImportFromFile);
			// The file link is refreshed before the object is stored, so the imported data is
			// stored with it.
			nvlObject.UpdateFileLink();
			APEnvironment.ObjectMgr.SetObject(metaObject, true, nvlObject);
		}

		public string Name
		{
            get {return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NVLObjectName");}
		}

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.NVLObject.Resources.NVLSmall.ico"); }
		}

		public Control WizardPage
		{
			get 
			{
				// Each read builds a new page from the GVL table and task names cached by
				// AcceptsParentObject, replacing the page that Create and ObjectNameControl read.
				_wizardPage = new NVLWizardPage(_htNetVarGVLs, _alTaskNames);
				return _wizardPage;
			}
		}
 
		/// <summary>
		/// Besides deciding acceptance, this refreshes the cached GVL table and task names, even
		/// when the final Common check rejects the parent.
		/// </summary>
		public bool AcceptsParentObject(IObject parentObject)
		{
            if (!SupportsNetworkVariableList)
                return false;

            IApplicationObject2 appl = parentObject as IApplicationObject2;
			// An application without any net-var protocol cannot host an NVL.
			if (appl == null || appl.NetVarTargetSettings.ProtocolCount == 0)
				return false;

			IDeviceObject device = FindDeviceObject(appl.MetaObject.ProjectHandle, appl.MetaObject.ObjectGuid);

			if (device == null)
				return false;

			_htNetVarGVLs = GetAllSenderGVLs(device, appl);
			_alTaskNames = GetTaskNames(appl);

            if (!Common.AcceptsParentObject(parentObject))
                return false;

			return true;
		}

		public Type ObjectType
		{
			get {return typeof(NVLObject);}
		}

		public Type[] EmbeddedObjectTypes
		{
			get {return new Type[]	{
										 typeof(IVarDeclObject)
									};}
		}
		#endregion

		/// <summary>
		/// Climbs the parent chain starting at the given object itself and returns the first device
		/// found. It returns null when an object cannot be read or the chain ends at Guid.Empty.
		/// </summary>
		public static IDeviceObject FindDeviceObject(int nProjectHandle, Guid guid)
		{
			Guid objectGuid = guid;

			while (objectGuid != Guid.Empty)
			{
				IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);

				if (metaObject == null)
					return null;

				if (metaObject.Object is IDeviceObject)
					return metaObject.Object as IDeviceObject;

				objectGuid = metaObject.ParentObjectGuid;
			}

			return null;
		}


		/// <summary>
		/// Maps each candidate GVL's full name to its guid, searching the primary project. A GVL is
		/// a candidate when its net-var properties are enabled and use a protocol the given
		/// application supports, and it sits directly under a visible application of a device other
		/// than myDevice. Any early exit returns an empty table.
		/// </summary>
		public static Hashtable GetAllSenderGVLs(IDeviceObject myDevice, IApplicationObject2 appl)
		{
			Hashtable senderGVLs = new Hashtable();

			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project == null)
				return senderGVLs;
			
			int nProjectHandle = project.Handle;

			Guid[] aGuids = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);

			if (aGuids == null)
				return senderGVLs;
						
			INetVarTargetSettings netVarSettings = appl.NetVarTargetSettings;
	
			if (netVarSettings == null || netVarSettings.ProtocolCount == 0)
				return senderGVLs;

			ArrayList allowedProtocols = netVarSettings.GetProtocolNames();
			
			foreach (Guid guid in aGuids)
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
				string name = mos.Name;

				if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType) &&
					!typeof(IHiddenObject).IsAssignableFrom(mos.ObjectType) &&
                    !APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(mos)))
				{
					// only application of other devices are candidates
					IDeviceObject device = FindDeviceObject(mos.ProjectHandle, mos.ObjectGuid);
                    // Applications without a device, or on the caller's own device, are skipped,
                    // so only GVLs of other devices end up in the table.
                    if (device == null || device.MetaObject.ObjectGuid == myDevice.MetaObject.ObjectGuid)
                        continue;

                    foreach (Guid subGuid in mos.SubObjectGuids)
					{
						IMetaObjectStub mosChild = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, subGuid);
						if (typeof(IGVLObject2).IsAssignableFrom(mosChild.ObjectType) &&
							!typeof(IHiddenObject).IsAssignableFrom(mosChild.ObjectType) &&
                            !APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(mosChild)))
						{
							IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, mosChild.ObjectGuid);
							IGVLObject2 gvlObject = metaObject.Object as IGVLObject2;

							// The GVL's protocol name must appear in the application's allowed
							// protocol names. A GVL with net-var properties but a protocol outside
							// that list is left out.
							if (gvlObject.NetVarProperties != null &&
								gvlObject.NetVarProperties.Enabled && 
								allowedProtocols.IndexOf(gvlObject.NetVarProperties.ProtocolName) >= 0)
							{
								String fullName = APEnvironment.ObjectMgr.GetFullName(nProjectHandle, mosChild.ObjectGuid);
								senderGVLs.Add(fullName, metaObject.ObjectGuid);
							}
						}
					}
				}
			}

			return senderGVLs;
		}

		/// <summary>
		/// Collects the names of all tasks in every task configuration directly below the
		/// application, in sub-object order. The list is empty when there is none.
		/// </summary>
		public ArrayList GetTaskNames(IApplicationObject2 appl)
		{
			ArrayList taskNames = new ArrayList();
			foreach (Guid guid in appl.MetaObject.SubObjectGuids)
			{
				IMetaObjectStub tcStub = APEnvironment.ObjectMgr.GetMetaObjectStub(appl.MetaObject.ProjectHandle, guid);

				if (typeof(ITaskConfigObject).IsAssignableFrom(tcStub.ObjectType))
				{
					ITaskConfigObject tcObj = (ITaskConfigObject)APEnvironment.ObjectMgr.GetObjectToRead(appl.MetaObject.ProjectHandle, guid).Object;
					foreach (ITaskObject obj in tcObj.Tasks)
					{
						taskNames.Add(obj.Name);
					}
				}
			}
			return taskNames;
		}

		#region Private Methods
		/// <summary>
		/// Creation is allowed when no feature settings manager exists; otherwise the setting
		/// defaults to true.
		/// </summary>
		private bool SupportsNetworkVariableList
		{
			get
			{
                IFeatureSettingsManager feature = APEnvironment.FeatureSettingsMgrOrNull;
                return feature == null || feature.GetFeatureSettingValue("create-object", "network-variable-list", true);
			}
		}
		
		#endregion

		#region private member
		private NVLWizardPage _wizardPage;
		private Hashtable _htNetVarGVLs;
		private ArrayList _alTaskNames;
		/// <summary>
		/// Sender GVL chosen in Create and applied in ObjectCreated; it stays Guid.Empty until
		/// Create runs.
		/// </summary>
		private Guid _referenceGuid = Guid.Empty;
		private bool _bImportFromFile;
		private string _stImportFileName = string.Empty;

		#endregion
	}

	/////////////////////////////////////////////////////////////

	abstract class Common
	{
        /// <summary>
        /// Shared access to the refactoring service's helper and factories, used by the dependent
        /// refactoring provider to build rename operations.
        /// </summary>
        internal static PELTELOR.ElreVia.Refactoring.IRefactoringHelper RefactoringHelper
        {
            get { return APEnvironment.RefactoringService.Helper; }
        }


        internal static PELTELOR.ElreVia.Refactoring.IRefactoringFactories RefactoringFactories
        {
            get { return APEnvironment.RefactoringService.Factories; }
        }

	    public static bool AcceptsChildObject(Type childObjectType)
		{
			return true;
		}

		/// <summary>
		/// Accepts only an IApplicationObject2 parent with at least one net-var protocol.
		/// </summary>
		public static bool AcceptsParentObject(IObject parentObject)
		{
			IApplicationObject2 appl = parentObject as IApplicationObject2;
			if (appl == null || appl.NetVarTargetSettings.ProtocolCount == 0)
                return false;
			return true;
		}
		
		/// <summary>
		/// Returns -1 when the parent is not acceptable and 0 otherwise; child objects are not
		/// examined.
		/// </summary>
		public static int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			if (!AcceptsParentObject(parentObject))
				return -1;
			return 0;
		}

		/// <summary>
		/// A name passes when the scanner's Match for an Identifier token returns a positive value.
		/// </summary>
		internal static bool CheckIdentifier(string stName)
		{
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stName, true, true, true, true);
			Debug.Assert(scanner != null);
			IToken token;
			return 0 < scanner.Match(TokenType.Identifier, true, out token);
		}
	}

	/// <summary>
	/// Implements each IUniqueIdGenerator member explicitly, each one forwarding to the same-named
	/// DefaultUniqueIdGenerator method.
	/// </summary>
	class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
	{
		#region IUniqueIdGenerator-Interfaceimplementierung
		void IUniqueIdGenerator.Reset()
		{
			base.Reset ();
		}

		long IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
		{
			return base.GetNext (bMarkAsUsed);
		}	

		void IUniqueIdGenerator.Use(long nId)
		{
			base.Use (nId);
		}	

		bool IUniqueIdGenerator.IsUsed(long nId)
		{
			return base.IsUsed (nId);
		}	

		void IUniqueIdGenerator.RestoreFromString(string st)
		{
			base.RestoreFromString (st);
		}	

		string IUniqueIdGenerator.StoreToString()
		{
			return base.StoreToString();
}	
		#endregion
	}
}
