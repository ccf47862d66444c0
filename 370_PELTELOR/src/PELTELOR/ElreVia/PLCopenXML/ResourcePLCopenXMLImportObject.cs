/*
 * Imports one PLCopenXML resource element as an application object. It collects the tasks,
 * variable lists, types, POUs, nested applications and other items beneath it as child import
 * objects. Import chooses the target by the parent's kind. Under an application, PLC logic object
 * or folder, a new application is added directly. Under any other parent, it reuses or creates the
 * application inside the parent's first PLC logic object. Where the driver allows it, that
 * application is then bound as the device's I/O application. CompareTo orders this object against
 * configurations and other resources by their positions among their parents' children.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

using ELREVIA.PLCopenXMLCommon;
using PELTELOR.ElreVia.PLCopenXML.Export;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.PlugInManagement;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Engineering;
using PELTELOR.ElreVia.DeviceScanner;
using PELTELOR.ElreVia.LibraryManagement;
using PELTELOR.ElreVia.LibraryManagement.LibRepository;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Build;
using PELTELOR.ElreVia.OnlineExtension;
using PELTELOR.ElreVia.AccessModifiers;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.LinkedObjectsEngine;
using PELTELOR.ElreVia.Core.Platform;
using PELTELOR.ElreVia.Documents;
using PELTELOR.ElreVia.DeviceModel;
using PELTELOR.ElreVia.Devices;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.LinkedObjects;
using PELTELOR.ElreVia.DeviceEditorExtension;
using PELTELOR.ElreVia.CompilerSettingsExtension;
using PELTELOR.ElreVia.Core.MetaProperties;
using PELTELOR.ElreVia.Compiler2.Tasks;


namespace PELTELOR.ElreVia.PLCopenXML
{
	internal class ResourcePLCopenXMLImportObject : AbstractPLCopenXMLImportObject, IComparable<IPLCopenXMLImportObject>
	{
		#region Fields

		private string _stName;
		private IPLCopenXMLImportObject[] _children;

		#endregion

		#region Constructor

		/// <summary>
		/// The name attribute is required; if it is absent, a schema error is raised.
		/// </summary>
		internal ResourcePLCopenXMLImportObject(IPLCopenXMLImportObject parent, XmlElement rootElement)
			: base(parent, rootElement)
		{
			if (!rootElement.HasAttribute("name"))
				throw new XmlSchemaException(PELTELOR.ElreVia.PLCopenXML.Properties.Resources.ImportError_Resource_NameMissing);
			_stName = rootElement.GetAttribute("name");

			LList<IPLCopenXMLImportObject> children = new LList<IPLCopenXMLImportObject>();

			// Direct task and globalVars children come first, in document order. Data elements
			// follow, grouped by kind in the fixed order below. GetIndex reads positions from this
			// array order for CompareTo.
			foreach (XmlNode node in rootElement.ChildNodes)
			{
				if (node is XmlElement && node.Name == "task")
					children.Add(new TaskPLCopenXMLImportObject(this, (XmlElement)node));
				else if (node is XmlElement && node.Name == "globalVars")
					children.Add(new GlobalVarsPLCopenXMLImportObject(this, (XmlElement)node));
			}
			foreach (XmlElement element in ELREVIA.PLCopenXMLCommon.TextObjectHelper.GetPPXDataElements(rootElement, "/datatype"))
				children.Add(new DataTypePLCopenXMLImportObject(this, element));
			foreach (XmlElement element in ELREVIA.PLCopenXMLCommon.TextObjectHelper.GetPPXDataElements(rootElement, "/pou"))
				children.Add(new POUPLCopenXMLImportObject(this, element));
			foreach (XmlElement element in ELREVIA.PLCopenXMLCommon.TextObjectHelper.GetPPXDataElements(rootElement, "/interface"))
				children.Add(new InterfacePLCopenXMLImportObject(this, element));
			// Nested application data elements become resource import objects themselves, so the
			// tree can recurse.
			foreach (XmlElement element in ELREVIA.PLCopenXMLCommon.TextObjectHelper.GetPPXDataElements(rootElement, "/application"))
				children.Add(new ResourcePLCopenXMLImportObject(this, element));
			foreach (XmlElement element in ELREVIA.PLCopenXMLCommon.TextObjectHelper.GetPPXDataElements(rootElement, "/union"))
				children.Add(new UnionPLCopenXMLImportObject(this, element));
			foreach (XmlElement element in ELREVIA.PLCopenXMLCommon.TextObjectHelper.GetPPXDataElements(rootElement, "/libraries"))
				children.Add(new LibrariesPLCopenXMLImportObject(this, element));
			foreach (XmlElement element in ELREVIA.PLCopenXMLCommon.TextObjectHelper.GetPPXDataElements(rootElement, "/customobject"))
				children.Add(new CustomerSpecificPLCopenXMLImportObject(this, element));

			_children = children.ToArray();
		}

		#endregion

		#region IPLCopenXMLImportObject Members

		public override IPLCopenXMLImportObject[] Children
		{
			get
			{
				return _children;
			}
		}

		public override PLCopenXMLObjectType Type
		{
			get
			{
				return PLCopenXMLObjectType.Application;
			}
		}

		public override string Name
		{
			get { return _stName; }
		}

		public override Guid Import(int nProjectHandle, Guid parentObjectGuid, IPLCopenXMLImportReporter reporter)
		{
			// Without a parent GUID there is nowhere to add the application, so nothing is
			// imported.
			if (parentObjectGuid == Guid.Empty)
				return Guid.Empty;
			IMetaObjectStub parentObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, parentObjectGuid);
			Debug.Assert(parentObject != null);


			IBuildProperty bp = GetBuildProperty(this.RootElement, true, reporter);

			// An application, PLC logic or folder parent receives a new application directly; the
			// three branches do the same work.
			if (typeof(IApplicationObject).IsAssignableFrom(parentObject.ObjectType))
			{
				IApplicationObject appObj = APEnvironment.CreateApplicationObject();

				ReadCustomerAddData(this.RootElement["addData"], appObj, PLCopenXMLObjectType.Application, reporter);
				return base.AddObject(nProjectHandle, parentObjectGuid, this.Name, appObj, new IObjectProperty[] { bp }, reporter);

			}

			else if (typeof(IPlcLogicObject).IsAssignableFrom(parentObject.ObjectType))
			{
				IApplicationObject appObj = APEnvironment.CreateApplicationObject();
				ReadCustomerAddData(this.RootElement["addData"], appObj, PLCopenXMLObjectType.Application, reporter);
				return base.AddObject(nProjectHandle, parentObjectGuid, this.Name, appObj, new IObjectProperty[] { bp }, reporter);
			}
			else if (typeof(IFolderObject).IsAssignableFrom(parentObject.ObjectType))
			{
				IApplicationObject appObj = APEnvironment.CreateApplicationObject();

				ReadCustomerAddData(this.RootElement["addData"], appObj, PLCopenXMLObjectType.Application, reporter);

				return base.AddObject(nProjectHandle, parentObjectGuid, this.Name, appObj, new IObjectProperty[] { bp }, reporter);

			}

			else
			{
				// For any other parent, only the first sub-object that is a PLC logic object is
				// used. If there is none, the method returns Guid.Empty.
				Guid plcLogic = Guid.Empty;
				foreach (Guid subObjGuid in parentObject.SubObjectGuids)
				{
					if (typeof(IPlcLogicObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, subObjGuid).ObjectType))
					{
						plcLogic = subObjGuid;
						break;
					}
				}
				if (plcLogic != Guid.Empty)
				{
					// Get first PlcLogicObject
					IMetaObject plcLogicMo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, plcLogic);

					// Remember the existing applicationObj
					Guid applicationGuid = Guid.Empty;
					foreach (Guid subObjGuid in plcLogicMo.SubObjectGuids)
					{
						IMetaObjectStub metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, subObjGuid);
						// Inside that PLC logic object, the application whose name equals this
						// one, ignoring case, is kept and gets the build property and add data.
						// Every other application there is removed.
						if (typeof(IApplicationObject).IsAssignableFrom(metaObj.ObjectType))
						{
							// Keep the application with the same name and remember its GUID, remove all others
							if (String.Equals(metaObj.Name, this.Name, StringComparison.OrdinalIgnoreCase))
							{
								applicationGuid = subObjGuid;
								IMetaObject appMo = null;
								try
								{
									appMo = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, applicationGuid);
									if (appMo != null)
										appMo.AddProperty(bp);
									ReadCustomerAddData(this.RootElement["addData"], appMo.Object, PLCopenXMLObjectType.Application, reporter);
								}
								finally
								{
									// The finally block commits the opened object through
									// SetObject even when reading the add data throws.
									if (appMo != null && appMo.IsToModify)
										APEnvironment.ObjectMgr.SetObject(appMo, true, null);
								}
							}
							else
								APEnvironment.ObjectMgr.RemoveObject(nProjectHandle, subObjGuid);
						}
					}
					// When no application of the same name was kept, a new one is created under
					// the PLC logic object rather than under the original parent.
					if (applicationGuid == Guid.Empty)
					{
						IApplicationObject appObj = APEnvironment.CreateApplicationObject();
						ReadCustomerAddData(this.RootElement["addData"], appObj, PLCopenXMLObjectType.Application, reporter);
						applicationGuid = base.AddObject(nProjectHandle, plcLogic, this.Name, appObj, new IObjectProperty[] { bp }, reporter);
					}
					IMetaObject plcLogicObjToModify = null;
					try
					{
						// Here the original parent is opened, not the PLC logic object. If it is a
						// device whose driver allows setting an I/O application, the kept or new
						// application is bound to it.
						plcLogicObjToModify = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, parentObjectGuid);
						if (plcLogicObjToModify.Object is IDeviceObject2)
						{
							// #36375: ApplicationBinding
							IDriverInfo2 driverInfo = ((IDeviceObject2)plcLogicObjToModify.Object).DriverInfo as IDriverInfo2;
							if (driverInfo != null && driverInfo.CanSetIoApplication)
							{
								driverInfo.IoApplication = applicationGuid;
								// When the binding is non-empty, that application's download
								// context is cleared. In either case the parent's language model
								// is removed.
								if (driverInfo.IoApplication != Guid.Empty)
									APEnvironment.LanguageModelMgr.ClearDownloadContext(driverInfo.IoApplication);
                                APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(nProjectHandle, plcLogicObjToModify.ObjectGuid);
							}
						}

					}
					finally
					{
						if (plcLogicObjToModify != null && plcLogicObjToModify.IsToModify)
							APEnvironment.ObjectMgr.SetObject(plcLogicObjToModify, true, null);
					}
					return applicationGuid;


				}

			}
			return Guid.Empty;
		}

		protected override PELTELOR.ElreVia.Core.Objects.IObjectFactory ObjectFactory
		{
			get { return s_objectFactory; }
		}


		#endregion

		/// <summary>
		/// Against a configuration or another resource, the result is the difference of the two
		/// objects' indices within their own parents' children. For example, this object at index 2
		/// and the other at index 5 give -3. Any other pair falls back to the base comparison.
		/// </summary>
		public override int CompareTo(IPLCopenXMLImportObject other)
		{
			// ensure configuration objects are imported first
			if (other is ConfigurationPLCopenXMLImportObject)
			{
				return GetIndex(this) - GetIndex(other);
			}
			// ensure applications are imported before tasks (to avoid task binding problems)
			if (other is ResourcePLCopenXMLImportObject)
			{
				return GetIndex(this) - GetIndex(other);
			}
			return base.CompareTo(other);
		}

		/// <summary>
		/// Returns the object's position in its parent's Children, -1 when it is not found there,
		/// or 0 when it has no parent.
		/// </summary>
		private int GetIndex(IPLCopenXMLImportObject importObject)
		{
			return importObject.Parent != null ? Array.IndexOf(importObject.Parent.Children, importObject) : 0;
		}

		/// <summary>
		/// Factory looked up once, by a fixed GUID, when the type is first used.
		/// </summary>
		private static PELTELOR.ElreVia.Core.Objects.IObjectFactory s_objectFactory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(new Guid("{ECADC42E-716E-4ff3-A93C-0CD143F9743F}"));
	}
}
