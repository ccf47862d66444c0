/*
 * Base for importing one PLCopen XML element into a project. Each instance wraps one XML root
 * element and its parent importer, and derived classes supply the factory, name, children and
 * Import. The static helpers turn XML fragments (data types, values, variable lists,
 * documentation, attributes, build settings and bodies) into declaration text or objects. They
 * pass additional data to every reader in APEnvironment.AddDataReaders, which may adjust the
 * result. AddObject places the new object below a folder or object, checks the name for uniqueness
 * and settles clashes with the preset ConflictResolution or by asking the reporter. The object ID
 * read from the root element at construction is reused as the new GUID when it is still free in
 * the target project.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using ELREVIA.PLCopenXMLCommon;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.InterfaceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.PLCopenXML.Properties;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PLCopenXML
{
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.ImplementationObject;

	/// <summary>
	/// Shared base for the per-type import objects; instances compare by Name, ignoring case,
	/// through CompareTo.
	/// </summary>
	[SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Will be fixed with FENVAVEL-86411")]
	internal abstract class AbstractPLCopenXMLImportObject : IPLCopenXMLImportObject, IComparable<IPLCopenXMLImportObject>
	{
		/// <summary>
		/// Defaults to false; derived importers override this to ask for cleanup after the import.
		/// </summary>
		internal virtual bool NeedsCleanAfterImport => false;

		/// <summary>
		/// The inner text of the first objectid PPX data element under the root element, read once
		/// in the constructor; null when there is none. It is not checked to be a GUID here.
		/// </summary>
		internal string ObjectId => _objectId;

		/// <summary>
		/// When set, this answer is used for every name clash and the reporter is never asked; when
		/// null, each clash goes to reporter.ResolveConflict.
		/// </summary>
		internal ConflictResolve? ConflictResolution { get; set; }

		/// <summary>
		/// Succeeds only when the derived class supplies a factory; otherwise the out value stays
		/// Guid.Empty and the result is false.
		/// </summary>
		internal bool TryToGetNamespace(out Guid guidNamespace)
		{
			guidNamespace = Guid.Empty;
			if (ObjectFactory != null)
			{
				guidNamespace = ObjectFactory.Namespace;
				return true;
			}
			return false;
		}

		protected Guid GetNewObjectGuid(int projectHandle)
		{
			// Reuses the imported object ID only if it parses as a GUID and no object with that
			// GUID exists yet in the target project; otherwise a fresh GUID is made, so the same
			// file imported twice gets a new GUID the second time.
			if (_objectId != null && Guid.TryParse(_objectId, out var result) && !APEnvironment.ObjectMgr.ExistsObject(projectHandle, result))
			{
				return result;
			}
			return Guid.NewGuid();
		}

		#region Parent/RootElement

		/// <summary>
		/// <see cref="Parent"/>
		/// </summary>
		private IPLCopenXMLImportObject _parent;

		/// <summary>
		/// <see cref="RootElement"/>
		/// </summary>
		private XmlElement _rootElement;

		/// <summary>
		/// See <see cref="ObjectId"/>.
		/// </summary>
		protected string _objectId;

		#endregion

		#region IPLCopenXMLImportObject Members

		/// <summary>
		/// <see cref="IPLCopenXMLImportObject.Parent"/>
		/// </summary>
		public IPLCopenXMLImportObject Parent
		{
			get
			{
				return _parent;
			}
		}

		/// <summary>
		/// <see cref="IPLCopenXMLImportObject.RootElement"/>
		/// </summary>
		public XmlElement RootElement
		{
			get
			{
				return _rootElement;
			}
		}

		/// <summary>
		/// <see cref="IPLCopenXMLImportObject.Children"/>
		/// </summary>
		public abstract IPLCopenXMLImportObject[] Children
		{ get; }

		/// <summary>
		/// <see cref="IPLCopenXMLImportObject.Type"/>
		/// </summary>
		public abstract PLCopenXMLObjectType Type
		{ get; }

		/// <summary>
		/// <see cref="IPLCopenXMLImportObject.Name"/>
		/// </summary>
		public abstract string Name
		{ get; }

		/// <summary>
		/// <see cref="IPLCopenXMLImportObject.TypeDisplayName"/>
		/// </summary>
		public string TypeDisplayName
		{
			get
			{
				// Without a factory the display name is empty rather than null.
				if (ObjectFactory == null)
				{
					return String.Empty;
				}
				else
				{
					return ObjectFactory.Name;
				}
			}
		}

		/// <summary>
		/// <see cref="IPLCopenXMLImportObject.Icon"/>
		/// </summary>
		public Icon Icon
		{
			get
			{
				// Falls back to the generic unknown-type icon when there is no factory or the
				// factory has no small icon.
				Icon icon = (ObjectFactory != null) ? ObjectFactory.SmallIcon : null;
				if (icon == null)
				{
					icon = Resources.UnknownObjectType;
				}
				return icon;
			}
		}

		/// <summary>
		/// Check if the current instance accepts the given object.
		/// </summary>
		/// <param name="obj">The object.</param>
		/// <returns></returns>
		public virtual bool AcceptsParentObject(IObject obj)
		{
			// Without a factory nothing is accepted as parent.
			if (ObjectFactory != null)
			{
				// With a primary project open, the project-wide relationship checker decides,
				// using that project's handle; with none open, the factory's own rule decides.
				if (APEnvironment.Engine.Projects.PrimaryProject != null)
				{
					return APEnvironment.ObjectMgr.ObjectRelationshipChecker.AcceptsParentObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, ObjectFactory, obj);
				}
				else
				{
					return ObjectFactory.AcceptsParentObject(obj);
				}
			}
			return false;
		}

		/// <summary>
		/// <see cref="IPLCopenXMLImportObject.Import(int,Guid,IPLCopenXMLImportReporter)"/>
		/// </summary>
		public abstract Guid Import(int nProjectHandle, Guid parentObjectGuid, IPLCopenXMLImportReporter reporter);

		#endregion IPLCopenXMLImportObject Members

		/// <summary>
		/// Abstract member <see cref="IObjectFactory"/>. Should be implemented in the childclasses.
		/// Use with care! Can be <c>null</c>.
		/// </summary>
		/// <value>The object factory.</value>
		protected abstract IObjectFactory ObjectFactory { get; }

		/// <summary>
		/// CTOR from <see cref="AbstractPLCopenXMLImportObject"/>.
		/// </summary>
		internal AbstractPLCopenXMLImportObject(IPLCopenXMLImportObject parent, XmlElement rootElement)
		{
			// Parent and root element are fixed for the life of the instance; only the object ID
			// is derived here.
			_parent = parent;
			_rootElement = rootElement;
			// Read at construction so that GetNewObjectGuid can try to keep the GUID from the
			// imported file.
			_objectId = GetObjectIdFromAddData(rootElement);
		}

		#region Helper Methods
		/// <summary>
		/// Add an ElreVia Object to the project.
		/// </summary>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="parentObjectGuid">The parent object GUID.</param>
		/// <param name="stName">Name of the object.</param>
		/// <param name="obj">The ElreVia Object.</param>
		/// <param name="reporter">Messages are reported to this reporter.</param>
		/// <returns></returns>
		protected Guid AddObject(int nProjectHandle, Guid parentObjectGuid, string stName, IObject obj,
			IPLCopenXMLImportReporter reporter)
		{
			Guid guidAddedObject = Guid.Empty;

			// A non-empty parent is routed by its kind: folders need the structured-view path so
			// uniqueness is checked across the folder tree, other parents take the plain object
			// path.
			if (parentObjectGuid != Guid.Empty)
			{
				IMetaObjectStub parentMetaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, parentObjectGuid);
				// Only the meta object stub is read, which is enough to test the parent's object
				// type against IFolderObject.
				if (typeof(IFolderObject).IsAssignableFrom(parentMetaObjectStub.ObjectType))
				{
					guidAddedObject = this.AddObjectBelowFolder(nProjectHandle, parentObjectGuid, stName, obj, reporter);
				}
				else
				{
					guidAddedObject = this.AddObjectBelowObject(nProjectHandle, parentObjectGuid, stName, obj, reporter);
				}
			}
			else
			{
				// An empty parent GUID adds the object at the top level of the project.
				guidAddedObject = this.AddObjectBelowObject(nProjectHandle, Guid.Empty, stName, obj, reporter);
			}

			return guidAddedObject;
		}

		protected Guid AddObject(int nProjectHandle, Guid parentObjectGuid, string stName, IObject obj, IObjectProperty[] ops,
			IPLCopenXMLImportReporter reporter)
		{
			// Overload that also attaches object properties once the object exists; when the add
			// was skipped (Guid.Empty), no properties are applied.
			Guid guidAddedObject = this.AddObject(nProjectHandle, parentObjectGuid, stName, obj, reporter);

			if (guidAddedObject == Guid.Empty)
			{
				return Guid.Empty;
			}

			IMetaObject metaObject = null;
			try
			{
				// The added object is opened for modification so properties can be attached; null
				// entries in ops are skipped.
				metaObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidAddedObject);
				if (metaObject != null)
				{
					foreach (IObjectProperty objectProperty in ops)
					{
						if (objectProperty != null)
						{
							metaObject.AddProperty(objectProperty);
						}
					}
				}
			}
			finally
			{
				// The object is written back only if it was opened for modification, even when
				// adding a property threw.
				if (metaObject != null && metaObject.IsToModify)
				{
					APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
				}
			}
			return guidAddedObject;
		}

		/// <summary>
		/// Add an ElreVia Object to the project.
		/// </summary>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="parentObjectGuid">The parent object GUID.</param>
		/// <param name="stName">Name of the object.</param>
		/// <param name="obj">The ElreVia Object.</param>
		/// <param name="reporter">Messages are reported to this reporter.</param>
		/// <returns></returns>
		internal Guid AddObjectBelowFolder(int nProjectHandle, Guid parentObjectGuid, string stName, IObject obj,
			IPLCopenXMLImportReporter reporter)
		{
			//check if name is unique in the structured view of the parent
			IFolderObject parentFolderObject = (IFolderObject)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, parentObjectGuid).Object;
			// Folder objects keep their node in a structured view; the node for the parent GUID is
			// where the new object will be inserted.
			ISVNode parentNode = APEnvironment.ObjectMgr.GetStructuredView(nProjectHandle, parentFolderObject.StructuredViewGuid).GetNode(parentObjectGuid);
			ISVNode nearestFolderNode = parentNode;
			// Walks up from the parent node to the first ancestor that is not a folder, so names
			// are checked for uniqueness under the owning object and not only inside one folder.
			for (; nearestFolderNode != null; nearestFolderNode = nearestFolderNode.Parent)
			{
				if (!nearestFolderNode.IsFolder)
				{
					break;
				}
			}
			// If every ancestor is a folder, uniqueness is checked at project level (Guid.Empty).
			Guid guidNearestFolder = nearestFolderNode != null ? nearestFolderNode.ObjectGuid : Guid.Empty;
			Guid guidConflictObject;
			// GetUniqueName returns the requested name when it is free; otherwise it returns a
			// different name and reports the conflicting object's GUID through the out value.
			string stUniqueName = APEnvironment.ObjectMgr.GetUniqueName(nProjectHandle, guidNearestFolder, obj.Namespace, stName, out guidConflictObject);
			// Chosen before the conflict check so both the clean path and the rename path use the
			// same GUID.
			Guid guidNewObject = GetNewObjectGuid(nProjectHandle);
			// A differing name means a clash; the preset ConflictResolution wins over asking the
			// reporter.
			if (stName != stUniqueName)
			{
				ConflictResolve eResp = ConflictResolution ?? reporter.ResolveConflict(nProjectHandle, guidConflictObject);
				switch (eResp)
				{
				// Adds under the unique name from GetUniqueName, then calls HandleRenamed so the
				// object can update itself for the new name.
				case ConflictResolve.CreateNewName:
					// add a new name
					parentNode.AddObject(guidNewObject, obj, stUniqueName, -1);
					IMetaObject metaObject = null;
					try
					{
						metaObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidNewObject);
						// Failures in HandleRenamed are swallowed; the object is still added and
						// reported.
						metaObject.Object.HandleRenamed();
					}
					catch
					{
						// ignore
					}
					finally
					{
						if (metaObject != null)
						{
							// Writes the object back whenever it was opened, whether or not
							// HandleRenamed succeeded.
							APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
						}
					}
					reporter.ReportAdded(nProjectHandle, guidNewObject);
					return guidNewObject;

				// Replace removes the clashing object first, then adds the new one under the
				// original name and the removed object's GUID, which is the GUID returned.
				case ConflictResolve.Replace:
					//replace the old object
					APEnvironment.ObjectMgr.RemoveObject(nProjectHandle, guidConflictObject);
					parentNode.AddObject(guidConflictObject, obj, stName, -1);
					reporter.ReportReplaced(nProjectHandle, guidConflictObject);
					return guidConflictObject;

				// Skip and any unknown answer add nothing and return Guid.Empty, which callers
				// read as skipped.
				case ConflictResolve.Skip:
				default:
					reporter.ReportSkipped(stName);
					return Guid.Empty;
				}
			}
			// No clash: the object goes into the parent node under the requested name with the
			// GUID chosen above.
			parentNode.AddObject(guidNewObject, obj, stName, -1);
			reporter.ReportAdded(nProjectHandle, guidNewObject);
			return guidNewObject;
		}

		/// <summary>
		/// Static worker for non-folder parents: same clash handling as AddObjectBelowFolder, but
		/// uniqueness is checked directly under parentObjectGuid and the object is added through
		/// the object manager.
		/// </summary>
		internal static Guid AddObjectBelowObject(int projectHandle, Guid parentObjectGuid, Guid newObjectGuid, string name, IObject obj, IPLCopenXMLImportReporter reporter, ConflictResolve? conflictResolve)
		{
			// Example: importing "Foo" where "Foo" exists gives a different stUniqueName and the
			// GUID of the existing "Foo" in guidConflictObject.
			string stUniqueName = APEnvironment.ObjectMgr.GetUniqueName(projectHandle, parentObjectGuid, obj.Namespace, name, out var guidConflictObject);
			if (name != stUniqueName)
			{
				// An explicit conflictResolve answer wins; only a null one makes the reporter ask.
				ConflictResolve eResp = conflictResolve ?? reporter.ResolveConflict(projectHandle, guidConflictObject);

				switch (eResp)
				{
					case ConflictResolve.CreateNewName:
						// Adds under the unique name with the caller's GUID, then lets the object
						// handle the rename; exceptions there are ignored.
						APEnvironment.ObjectMgr.AddObject(projectHandle, parentObjectGuid, newObjectGuid, obj, stUniqueName, -1);
						IMetaObject metaObject = null;
						try
						{
							metaObject = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, newObjectGuid);
							metaObject.Object.HandleRenamed();
						}
						catch
						{
							// ignored
						}
						finally
						{
							if (metaObject != null)
							{
								// The object is written back only if it could be opened for
								// modification.
								APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
							}
						}

						reporter.ReportAdded(projectHandle, newObjectGuid);
						return newObjectGuid;

					case ConflictResolve.Replace:
						//replace the old object
						APEnvironment.ObjectMgr.RemoveObject(projectHandle, guidConflictObject);
						APEnvironment.ObjectMgr.AddObject(projectHandle, parentObjectGuid, guidConflictObject, obj, name, -1);
						reporter.ReportReplaced(projectHandle, guidConflictObject);
						return guidConflictObject;

					case ConflictResolve.Skip:
					default:
						// Skip and unknown answers add nothing; the caller gets Guid.Empty.
						reporter.ReportSkipped(name);
						return Guid.Empty;
				}
			}

			// Normal case: no clash, so the requested name and the caller's GUID are used.
			APEnvironment.ObjectMgr.AddObject(projectHandle, parentObjectGuid, newObjectGuid, obj, name, -1);
			reporter.ReportAdded(projectHandle, newObjectGuid);
			return newObjectGuid;
		}

		internal Guid AddObjectBelowObject(int nProjectHandle, Guid parentObjectGuid, string stName, IObject obj, IPLCopenXMLImportReporter reporter)
		{
			// Picks the GUID from the imported object ID when possible and passes this instance's
			// preset conflict answer to the static worker.
			var newObjectGuid = this.GetNewObjectGuid(nProjectHandle);
			return AddObjectBelowObject(nProjectHandle, parentObjectGuid, newObjectGuid, stName, obj, reporter, this.ConflictResolution);
		}

		/// <summary>
		/// Convenience overload for callers that do not need the persistent flag.
		/// </summary>
		protected static string GetInterfaceAsPlainText(XmlElement element, bool fromPPXDataElement)
		{
			bool dummyBool;
			return GetInterfaceAsPlainText(element, fromPPXDataElement, out dummyBool);
		}

		/// <summary>
		/// Finds the interface text either as the first /interfaceasplaintext PPX data element or
		/// as a direct InterfaceAsPlainText child, then reads it as PPX formatted text; returns
		/// null when there is none.
		/// </summary>
		protected static string GetInterfaceAsPlainText(XmlElement element, bool fromPPXDataElement, out bool persistent)
		{
			XmlElement interfaceElement;
			if (fromPPXDataElement)
			{
				interfaceElement = null;
				// Only the first matching PPX data element is used; later ones are ignored.
				foreach (XmlElement iae in TextObjectHelper.GetPPXDataElements(element, "/interfaceasplaintext"))
				{
					interfaceElement = iae;
					break;
				}
			}
			else
			{
				interfaceElement = element["InterfaceAsPlainText"];
			}
			string interfaceAsPlainText;
			if (interfaceElement != null)
			{
				interfaceAsPlainText = TextObjectHelper.ReadPPXFormattedText(interfaceElement);
			}
			else
			{
				interfaceAsPlainText = null;
			}

			if (interfaceAsPlainText != null)
			{
				persistent = false;
				// The text is scanned token by token with the language model scanner.
				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(interfaceAsPlainText, false, false, false, false);
				IToken token;
				TokenType tokenType;
				while ((tokenType = scanner.GetNext(out token)) != TokenType.EOF)
				{
					// persistent is set as soon as any left-square-bracket operator token appears,
					// and scanning stops there; text without one leaves it false.
					if (tokenType == TokenType.Operator && scanner.GetOperator(token) == Operator.LeftSquare)
					{
						persistent = true;
						break;
					}
				}
				return interfaceAsPlainText;
			}
			// No interface text: persistent is false and the result is null.
			persistent = false;
			return null;
		}

		/// <summary>
		/// Return the additional data informations from the given XML data.
		/// </summary>
		/// <param name="addDataElement"></param>
		/// <param name="reporter"></param>
		/// <returns></returns>
		public static IData[] GetAddData(XmlElement addDataElement, IPLCopenXMLImportReporter reporter)
		{
			// A missing addData element gives null, not an empty array; callers test both null and
			// length.
			if (addDataElement == null)
			{
				return null;
			}

			LList<IData> addDatas = new LList<IData>();
			foreach (XmlNode dataNode in addDataElement.ChildNodes)
			{
				// Only child elements named "data" become entries, each wrapped as LocalData with
				// the reporter; text, comments and other names are skipped.
				if (dataNode.NodeType == XmlNodeType.Element && dataNode.Name == "data")
				{
					LocalData data = new LocalData((XmlElement)dataNode, reporter);
					addDatas.Add(data);
				}
			}
			// An addData element with no data children gives an empty array.
			return addDatas.ToArray();
		}

		/// <summary>
		/// Read the additional data and pass it to all registered additional data readers.
		/// </summary>
		/// <param name="addDataElement"></param>
		/// <param name="obj"></param>
		/// <param name="objectType"></param>
		/// <param name="reporter"></param>
		protected static void ReadCustomerAddData(XmlElement addDataElement, IObject obj, PLCopenXMLObjectType objectType, IPLCopenXMLImportReporter reporter)
		{
			// Nothing happens without an addData element, and the readers are called only when at
			// least one data child exists.
			if (addDataElement == null)
			{
				return;
			}

			// Collects the data children in document order, like GetAddData.
			LList<IData> addDatas = new LList<IData>();
			foreach (XmlNode dataNode in addDataElement.ChildNodes)
			{
				if (dataNode.NodeType == XmlNodeType.Element && dataNode.Name == "data")
				{
					LocalData data = new LocalData((XmlElement)dataNode, reporter);
					addDatas.Add(data);
				}
			}

			if (addDatas.Count > 0)
			{
				// Each registered reader is called in turn with a fresh array copy and the object
				// cast to the interface that matches objectType.
				foreach (IPLCopenXMLAddDataReaderCommon reader in APEnvironment.AddDataReaders)
				{
					// Each case casts obj directly, so an obj that does not match objectType
					// throws InvalidCastException; object types without a case call no reader
					// method.
					switch (objectType)
					{
						case PLCopenXMLObjectType.AccessorObject: { IPropertyAccessorObject postedObject = (IPropertyAccessorObject)obj; reader.ReadAddDataAccessor(addDatas.ToArray(), ref postedObject, reporter); break; }
						case PLCopenXMLObjectType.ActionObject: { IActionObject postedObject = (IActionObject)obj; reader.ReadAddDataAction(addDatas.ToArray(), ref postedObject, reporter); break;}
						case PLCopenXMLObjectType.ConfigurationObject: { IDeviceObject postedObject = (IDeviceObject)obj; reader.ReadAddDataConfiguration(addDatas.ToArray(), ref postedObject, reporter); break;}
						case PLCopenXMLObjectType.DataTypeObject: { IDUTObject postedObject = (IDUTObject)obj; reader.ReadAddDataDataType(addDatas.ToArray(), ref postedObject, reporter); break;}
						case PLCopenXMLObjectType.GlobalVarListObject: { IGVLObject postedObject = (IGVLObject)obj; reader.ReadAddDataGlobalVars(addDatas.ToArray(), ref postedObject, reporter); break;}
						case PLCopenXMLObjectType.InterfaceObject: { IInterfaceObject postedObject = (IInterfaceObject)obj; reader.ReadAddDataInterface(addDatas.ToArray(), ref postedObject, reporter); break;}
						case PLCopenXMLObjectType.LibraryObject: { ILibManObject postedObject = (ILibManObject)obj; reader.ReadAddDataLibraries(addDatas.ToArray(), ref postedObject, reporter); break;}
						// Methods can belong to a POU or an interface: the POU method form is
						// tried first, and the interface method form is used otherwise.
						case PLCopenXMLObjectType.METHODObject:
							{
								IPOUMethodObject postedObjectPOU = obj as IPOUMethodObject;
								if (postedObjectPOU != null)
								{ reader.ReadAddDataPOUMethod(addDatas.ToArray(), ref postedObjectPOU, reporter); }
								else
								{
									IInterfaceMethodObject postedObjectInterface = obj as IInterfaceMethodObject;
									Debug.Assert(postedObjectInterface != null);
									reader.ReadAddDataInterfaceMethod(addDatas.ToArray(), ref postedObjectInterface, reporter);
								}
								break;
							}
						case PLCopenXMLObjectType.PousObject: { IPOUObject postedObject = (IPOUObject)obj; reader.ReadAddDataPOU(addDatas.ToArray(), ref postedObject, reporter); break;}
						// Properties follow the same order as methods: the POU property form
						// first, then the interface property form.
						case PLCopenXMLObjectType.PROPERTYObject:
							{
								IPropertyObject postedObjectPOU = obj as IPropertyObject;
								if (postedObjectPOU != null)
								{ reader.ReadAddDataProperty(addDatas.ToArray(), ref postedObjectPOU, reporter); }
								else
								{
									IInterfacePropertyObject postedObjectInterface = obj as IInterfacePropertyObject;
									Debug.Assert(postedObjectInterface != null);
									reader.ReadAddDataInterfaceProperty(addDatas.ToArray(), ref postedObjectInterface, reporter);
								}
								break;
							}
						case PLCopenXMLObjectType.ResourceObject: { IApplicationObject postedObject = (IApplicationObject)obj; reader.ReadAddDataResource(addDatas.ToArray(), ref postedObject, reporter); break;}
						case PLCopenXMLObjectType.TaskObject: { ITaskObject postedObject = (ITaskObject)obj; reader.ReadAddDataTask(addDatas.ToArray(), ref postedObject, reporter); break;}
						case PLCopenXMLObjectType.TransitionObject: { ITransitionObject postedObject = (ITransitionObject)obj; reader.ReadAddDataTransition(addDatas.ToArray(), ref postedObject, reporter); break;}
						// Unions are handled as DUT objects but go to a separate reader method
						// from plain data types.
						case PLCopenXMLObjectType.UnionObject: { IDUTObject postedObject = (IDUTObject)obj; reader.ReadAddDataUnion(addDatas.ToArray(), ref postedObject, reporter); break;}
					}
				}
			}
		}

		protected static IBuildProperty GetBuildProperty(XmlElement element, bool bFromPPXDataElement, IPLCopenXMLImportReporter reporter)
		{
			// Starts from a fresh build property and sets only the values found in the XML;
			// everything else keeps its defaults.
			IBuildProperty buildProperty = APEnvironment.CreateBuildProperty();

			bool bExcludeInBuild = false;
			bool bExternalImplementation = false;
			// Two input shapes: settings stored as /buildproperties PPX data elements, or an
			// ExcludeFromBuild attribute plus a BuildProperties child element.
			if (bFromPPXDataElement)
			{
				foreach (XmlElement buildPropsElement in TextObjectHelper.GetPPXDataElements(element, "/buildproperties"))
				{
					foreach (XmlNode node in buildPropsElement.ChildNodes)
					{
						// Children of one element are handled in order, so a setting that appears
						// twice takes its last valid value.
						if (node is XmlElement && node.Name == "ExcludeFromBuild")
						{
							if (bool.TryParse(node.InnerText, out bExcludeInBuild))
							{
								// Newer build property objects receive the flag as
								// ExcludeFromBuildLocal; older ones get ExcludeFromBuild.
								if (buildProperty is IBuildProperty3)
								{
									((IBuildProperty3)buildProperty).ExcludeFromBuildLocal = bExcludeInBuild;
								}
								else
								{
									buildProperty.ExcludeFromBuild = bExcludeInBuild;
								}
							}
							else
							{
								// A value that does not parse as a boolean is reported and leaves
								// the setting unchanged; the other settings are still read.
								reporter.ReportError(string.Format(Resources.ImportError_ExcludeFromBuildMalformed, node.InnerText));
							}
						}
						else if (node is XmlElement && node.Name == "ExternalImplementation")
						{
							if (bool.TryParse(node.InnerText, out bExternalImplementation))
							{
								buildProperty.External = bExternalImplementation;
							}
							else
							{
								reporter.ReportError(string.Format(Resources.ImportError_ExternalImplementationMalformed, node.InnerText));
							}
						}
						else if (node is XmlElement && node.Name == "EnableSystemCall")
						{
							if (bool.TryParse(node.InnerText, out var systemCall))
							{
								buildProperty.EnableSystemCall = systemCall;
							}
							else
							{
								reporter.ReportError(string.Format(Resources.ImportError_EnableSystemCallMalformed, node.InnerText));
							}
						}
						else if (node is XmlElement && node.Name == "LinkAlways")
						{
							// LinkAlways is applied only when the build property supports it;
							// otherwise the element is skipped and a malformed value is not
							// reported either.
							if (buildProperty is IBuildProperty2)
							{
								if (bool.TryParse(node.InnerText, out var linkAlways))
								{
									((IBuildProperty2)buildProperty).LinkAlways = linkAlways;
								}
								else
								{
									reporter.ReportError(string.Format(Resources.ImportError_LinkAlwaysMalformed, node.InnerText));
								}
							}
						}
						else if (node is XmlElement && node.Name == "CompilerDefines")
						{
							// CompilerDefines is taken as raw inner text, with no parsing or
							// check.
							buildProperty.CompilerDefines = (node.InnerText);
						}
					}
				}
			}
			else
			{
				// The attribute is read before the child elements, so an ExcludeFromBuild inside
				// BuildProperties overrides it.
				if (element.HasAttribute("ExcludeFromBuild"))
				{
					if (bool.TryParse(element.GetAttribute("ExcludeFromBuild"), out bExcludeInBuild))
					{
						if (buildProperty is IBuildProperty3)
						{
							((IBuildProperty3)buildProperty).ExcludeFromBuildLocal = bExcludeInBuild;
						}
						else
						{
							buildProperty.ExcludeFromBuild = bExcludeInBuild;
						}
					}
					else
					{
						reporter.ReportError(string.Format(Resources.ImportError_ExcludeFromBuildAttributeMalformed,
														   element.GetAttribute("ExcludeFromBuild")));
					}
				}

				foreach (XmlNode node in element.ChildNodes)
				{

					// Only direct BuildProperties children are examined; their children are read
					// with the same rules as the PPX data branch.
					if (node is XmlElement && node.Name == "BuildProperties")
					{
						foreach (XmlNode node2 in node.ChildNodes)
						{
							if (node2 is XmlElement && node2.Name == "ExcludeFromBuild")
							{
								if (bool.TryParse(node2.InnerText, out bExcludeInBuild))
								{
									if (buildProperty is IBuildProperty3)
									{
										((IBuildProperty3)buildProperty).ExcludeFromBuildLocal = bExcludeInBuild;
									}
									else
									{
										buildProperty.ExcludeFromBuild = bExcludeInBuild;
									}
								}
								else
								{
									reporter.ReportError(string.Format(Resources.ImportError_ExcludeFromBuildMalformed, node2.InnerText));
								}
							}
							else if (node2 is XmlElement && node2.Name == "ExternalImplementation")
							{
								if (bool.TryParse(node2.InnerText, out bExternalImplementation))
								{
									buildProperty.External = bExternalImplementation;
								}
								else
								{
									reporter.ReportError(string.Format(Resources.ImportError_ExternalImplementationMalformed, node2.InnerText));
								}
							}
							else if (node2 is XmlElement && node2.Name == "EnableSystemCall")
							{
								if (bool.TryParse(node2.InnerText, out var systemCall))
								{
									buildProperty.EnableSystemCall = systemCall;
								}
								else
								{
									reporter.ReportError(string.Format(Resources.ImportError_EnableSystemCallMalformed, node2.InnerText));
								}
							}
							else if (node2 is XmlElement && node2.Name == "LinkAlways")
							{
								if (buildProperty is IBuildProperty2)
								{
									if (bool.TryParse(node2.InnerText, out var linkAlways))
									{
										((IBuildProperty2)buildProperty).LinkAlways = linkAlways;
									}
									else
									{
										reporter.ReportError(string.Format(Resources.ImportError_LinkAlwaysMalformed,
										                                   node2.InnerText));
									}
								}
							}
							else if (node2 is XmlElement && node2.Name == "CompilerDefines")
							{
								buildProperty.CompilerDefines = (node2.InnerText);
							}
						}
					}
				}
			}

			return buildProperty;
		}


		/// <summary>
		/// Get the SIL2 EVL object property from the given <see cref="XmlElement"/>.
		/// </summary>
		/// <param name="element">The <see cref="XmlElement"/>.</param>
		/// <param name="reporter">The reporter.</param>
		/// <returns>The <see cref="IObjectProperty"/>; or <c>null</c>.</returns>
		protected static IObjectProperty GetSIL2EVLObjectProperty(XmlElement element, IPLCopenXMLImportReporter reporter)
		{
			IObjectProperty objectProperty = null;
			try
			{
				// The XPath needs the PLCopen TC6 namespace bound to prefix "t" because the
				// document's elements live in that namespace.
				XmlNamespaceManager nsmgr = new XmlNamespaceManager(element.OwnerDocument.NameTable);
				nsmgr.AddNamespace("t", "http://www.plcopen.org/xml/tc6_0200");
				// Only the presence of the IsEVL node matters; its content is not read.
				XmlNode node = element.SelectSingleNode("t:addData/t:data/t:SIL2ObjectProperties/t:IsEVL", nsmgr);
				if (node != null)
				{
					objectProperty = APEnvironment.TryCreateSIL2EVLObjectProperty();
				}
			}
			catch
			{
				// ignore
			}
			// Any exception, including a failed property creation, is swallowed and gives null,
			// just as when the node is absent.
			return objectProperty;
		}

		/// <summary>
		/// Get the SIL2 object property from the given <see cref="XmlElement"/>.
		/// </summary>
		/// <param name="element">The <see cref="XmlElement"/>.</param>
		/// <param name="reporter">The reporter.</param>
		/// <returns>The <see cref="IObjectProperty"/>; or <c>null</c>.</returns>
		protected static IObjectProperty GetSIL2ObjectProperty(XmlElement element, IPLCopenXMLImportReporter reporter)
		{
			IObjectProperty objectProperty = null;
			bool isNonSafePRG = false;
			// Looks for an IsNonSafePRG child whose text parses as a boolean in any
			// /sil2objectproperties PPX data element; a failed creation is swallowed and leaves
			// null.
			foreach (XmlElement sil2ObjectPropertiesElement in TextObjectHelper.GetPPXDataElements(element, "/sil2objectproperties"))
			{
				foreach (XmlNode node in sil2ObjectPropertiesElement.ChildNodes)
				{
					if (node is XmlElement && node.Name == "IsNonSafePRG" && bool.TryParse(node.InnerText, out isNonSafePRG))
					{
						try
						{
							objectProperty = APEnvironment.TryCreateSIL2ObjectProperty();
						}
						catch
						{
							// ignore
						}
					}
				}
			}
			return objectProperty;
		}

		protected static bool GetDuplicationProperty(XmlElement element, IPLCopenXMLImportReporter reporter)
		{
			bool result = false;
			// Reads the value attribute of the first SFCEmbedded element found in /sfc_embedded
			// PPX data and returns as soon as one parses.
			foreach (XmlElement sfc_embeddedElement in TextObjectHelper.GetPPXDataElements(element, "/sfc_embedded"))
			{
				if (sfc_embeddedElement.Name == "SFCEmbedded")
				{
					if (sfc_embeddedElement.HasAttribute("value"))
					{
						if (bool.TryParse(sfc_embeddedElement.GetAttribute("value"), out result))
						{
							return result;
						}
						// A malformed or missing value is reported and the search goes on;
						// TryParse has already reset result to false.
						reporter.ReportError(string.Format(Resources.ImportError_SFCEmbeddedMalformed, sfc_embeddedElement.InnerText));
					}
					else
					{
						reporter.ReportError(string.Format(Resources.ImportError_ValueInSFCEmbeddedMissing, sfc_embeddedElement.InnerText));
					}
				}
			}
			// False when no SFCEmbedded element gives a valid value.
			return result;
		}

		/// <summary>
		/// Looks in the addData siblings of the type element for a variable-length array
		/// declaration; if one is found it replaces stDeclaration, otherwise stDeclaration is
		/// returned unchanged.
		/// </summary>
		private static string HandleMultiDimensionionalArrayDeclaration(XmlElement element, string stDeclaration)
		{
			if (element == null)
				return stDeclaration;

			string stName = string.Empty;

			// element is the type element, so its parent's children are the sibling addData
			// elements of the variable.
			foreach (XmlNode node in element.ParentNode.ChildNodes)
			{
				if (node is XmlElement && node.Name == "addData" && node.HasChildNodes)
				{
					// The helper removes the attributes it uses from the XML, so this method
					// changes the input document.
					stName = HandleMultiDimensionionalArrayDeclarationHelper(stName, node);

					// An addData element left without children after that removal is deleted too.
					if (!node.HasChildNodes)
					{
						element.ParentNode.RemoveChild(node);
					}
				}
			}

			// An empty result means no variable_length_array attribute was found, so the
			// declaration built from dimensions stays.
			if (stName != string.Empty)
			{
				return stName;
			}

			return stDeclaration;
		}

		/// <summary>
		/// Scans data elements marked handleUnknown="implementation" that carry a non-empty
		/// Attributes child and extracts the declaration from them.
		/// </summary>
		private static string HandleMultiDimensionionalArrayDeclarationHelper(string stNewDeclaration, XmlNode nodeAddData)
		{
			foreach (XmlNode nodeData in nodeAddData.ChildNodes)
			{
				XmlElement elemData = nodeData as XmlElement;
				if (elemData != null &&
					nodeData.Name == "data" &&
					elemData.GetAttribute("handleUnknown") == "implementation" &&
					elemData["Attributes"] != null &&
					elemData["Attributes"].HasChildNodes)
				{
					XmlElement nodeAttributes = elemData["Attributes"];

					// The inner helper may overwrite stNewDeclaration and removes the attributes
					// it reads.
					HandleMultiDimensionionalArrayDeclarationInnerHelper(nodeAttributes, ref stNewDeclaration);

					// Empty containers are pruned upward, first Attributes and then the data
					// element, and the scan ends after the first fully used Attributes block.
					if (!nodeAttributes.HasChildNodes)
					{
						nodeData.RemoveChild(nodeAttributes);

						if (!nodeData.HasChildNodes)
						{
							nodeAddData.RemoveChild(nodeData);
						}

						break;
					}
				}
			}
			return stNewDeclaration;
		}

		/// <summary>
		/// Finds up to three known attributes; the declaration comes from the Value of
		/// variable_length_array, and all three are removed from the XML after the scan.
		/// </summary>
		private static void HandleMultiDimensionionalArrayDeclarationInnerHelper(XmlElement nodeAttributes, ref string stNewDeclaration)
		{
			XmlNode nodeOriginalScope = null;
			XmlNode nodeVarLengthArray = null;
			XmlNode nodeDimensions = null;

			foreach (XmlNode nodeAttribute in nodeAttributes.ChildNodes)
			{
				XmlElement elemAttribute = nodeAttribute as XmlElement;
				if (elemAttribute != null && nodeAttribute.Name == "Attribute")
				{
					if (elemAttribute.GetAttribute("Name") == "variable_length_array_original_scope")
					{
						nodeOriginalScope = nodeAttribute;
					}

					if (elemAttribute.GetAttribute("Name") == "variable_length_array")
					{
						nodeVarLengthArray = nodeAttribute;
						// If several variable_length_array attributes exist, the last one's value
						// wins.
						stNewDeclaration = elemAttribute.GetAttribute("Value");
					}

					if (elemAttribute.GetAttribute("Name") == "Dimensions")
					{
						nodeDimensions = nodeAttribute;
					}
				}
			}

			// Removal happens after the loop so the child list is not changed while it is being
			// enumerated.
			if (nodeOriginalScope != null)
			{
				nodeAttributes.RemoveChild(nodeOriginalScope);
			}

			if (nodeVarLengthArray != null)
			{
				nodeAttributes.RemoveChild(nodeVarLengthArray);
			}

			if (nodeDimensions != null)
			{
				nodeAttributes.RemoveChild(nodeDimensions);
			}
		}

		/// <summary>
		/// Read the PPX-Xml data type declaration from the given element and
		/// return the declaration.
		/// </summary>
		/// <param name="element"></param>
		/// <param name="enumValueDocumentation">A mapping from enum identifier to its documentation, passed to this method if this method is used within an enum declaration only.</param>
		/// <param name="reporter"></param>
		protected static string ReadPPXDataType(XmlElement element,
												IDictionary<string, string> enumValueDocumentation,
												IPLCopenXMLImportReporter reporter)
		{
			// The first element child decides the result; every branch returns, so later children
			// are never looked at.
			foreach (XmlNode dataTypeNode in element.ChildNodes)
			{
				if (dataTypeNode is XmlElement)
				{
					switch (dataTypeNode.Name)
					{
						// Elementary types are returned with their element name as written.
						case "BOOL":
						case "BYTE":
						case "WORD":
						case "DWORD":
						case "LWORD":
						case "SINT":
						case "INT":
						case "DINT":
						case "LINT":
						case "USINT":
						case "UINT":
						case "UDINT":
						case "ULINT":
						case "REAL":
						case "LREAL":
						case "TIME":
						case "DATE":
						case "DT":
						case "TOD":
							return dataTypeNode.Name;

						case "string":
						case "wstring":
							if (((XmlElement)dataTypeNode).HasAttribute("length"))
							{
								// The length attribute becomes a suffix, e.g. <string
								// length="80"/> gives "STRING(80)"; without it the result is just
								// "STRING" or "WSTRING".
								return dataTypeNode.Name.ToUpperInvariant() + "(" + ((XmlElement)dataTypeNode).GetAttribute("length") + ")";
							}
							return dataTypeNode.Name.ToUpperInvariant();

						case "array":
							// Dimensions are joined with ", " in document order, e.g. dimensions
							// 1..3 and 0..1 with base type INT give "ARRAY[1..3, 0..1] OF INT".
							LStringBuilder lsbDimensions = new LStringBuilder();
							string stBaseType = string.Empty;
							foreach (XmlNode arrayNode in dataTypeNode.ChildNodes)
							{
								if (arrayNode is XmlElement && arrayNode.Name == "dimension")
								{
									string lower = ((XmlElement)arrayNode).GetAttribute("lower");
									string upper = ((XmlElement)arrayNode).GetAttribute("upper");
									if (lsbDimensions.Length > 0)
									{
										lsbDimensions.Append(", ");
									}
									lsbDimensions.Append(lower);
									lsbDimensions.Append("..");
									lsbDimensions.Append(upper);
								}
								else if (arrayNode is XmlElement && arrayNode.Name == "baseType")
								{
									// The base type is read recursively, so nested arrays and
									// derived types also work; a missing base type leaves it
									// empty.
									stBaseType = ReadPPXDataType((XmlElement)arrayNode, null, reporter);
								}
							}
							string stDeclaration = "ARRAY[" + lsbDimensions + "] OF " + stBaseType;
							// Passes the outer type element so a variable-length array declaration
							// stored in sibling addData can replace the one built from dimensions.
							stDeclaration = HandleMultiDimensionionalArrayDeclaration(element, stDeclaration);
							return stDeclaration;

						case "derived":
							// Derived types return their name attribute; readers can rewrite it
							// through the ref argument when the derived element has additional
							// data.
							string name = ((XmlElement)dataTypeNode).GetAttribute("name");
							IData[] derivedAddData = GetAddData(dataTypeNode["addData"], reporter);
							if (derivedAddData != null && derivedAddData.Length > 0)
							{
								foreach (IPLCopenXMLAddDataReaderCommon reader in APEnvironment.AddDataReaders)
								{
									reader.ReadAddDataDerived(derivedAddData, ref name, reporter);
								}
							}
							return name;

						case "enum":
							// Each value becomes its documentation lines, a tab, the name and an
							// optional " := value", with ",", and a line break between values.
							LStringBuilder enumNames = new LStringBuilder();
							XmlElement valuesElement = dataTypeNode["values"];
							if (valuesElement != null)
							{
								foreach (XmlNode valueNode in valuesElement.ChildNodes)
								{
									if (valueNode is XmlElement && valueNode.Name == "value")
									{
										if (enumNames.Length > 0)
										{
											enumNames.AppendLine(",");
										}
										string stName = ((XmlElement)valueNode).GetAttribute("name");
										string doc = null;
										// Documentation is looked up only when a dictionary was
										// passed in, i.e. for enum declarations; a missing key
										// leaves doc null.
										if (null !=
												enumValueDocumentation)
											enumValueDocumentation.TryGetValue(stName, out doc);
										// Turns the text into indented /// comment lines, or null
										// when there is nothing to document.
										doc = GetDocumentation(doc, true);
										if (doc != null)
											enumNames.Append(doc);
										enumNames.Append("\t" + stName);
										if (((XmlElement)valueNode).HasAttribute("value"))
										{
											enumNames.Append(" := ");
											enumNames.Append(((XmlElement)valueNode).GetAttribute("value"));
										}
									}
								}
							}
							else
							{
								// An enum without a values element is reported but still produces
								// empty parentheses.
								reporter.ReportError(Resources.ImportError_Enum_ValuesMissing);
							}

							string enumBaseType = string.Empty;
							// An optional base type follows the closing parenthesis, e.g. "(" +
							// line break + "\tRed := 1," + line break + "\tGreen" + line break +
							// ") INT".
							if (dataTypeNode["baseType"] != null)
								enumBaseType = " " + ReadPPXDataType(dataTypeNode["baseType"], null, reporter);

							return "(" + Environment.NewLine + enumNames + Environment.NewLine + ")" + enumBaseType;

						case "struct":
							IData[] dataArray;
							// Struct members are read like a variable list with STRUCT/END_STRUCT
							// instead of VAR/END_VAR; the list's additional data comes back
							// through dataArray.
							string structContent = ReadPPXVarListPlain((XmlElement)dataTypeNode,
																	   "STRUCT",
																	   "END_STRUCT",
																	   out dataArray,
																	   reporter);
							if (dataArray != null && dataArray.Length > 0)
							{
								foreach (IPLCopenXMLAddDataReaderCommon reader in APEnvironment.AddDataReaders)
								{
									// Readers may rewrite the whole struct text; the element name
									// "struct" is passed so they know the context.
									reader.ReadAddDataVarList(dataArray, dataTypeNode.Name, ref structContent, reporter);
								}
							}
							return structContent;

						case "subrangeSigned":
						case "subrangeUnsigned":
							// Range and base type are required; either one missing is reported and
							// gives an empty string.
							XmlElement subrangeRangeElement = dataTypeNode["range"];
							if (subrangeRangeElement == null)
							{
								reporter.ReportError(Resources.ImportError_SubrangeSigned_RangeMissing);
								return String.Empty;
							}
							string subrangeLower = subrangeRangeElement.GetAttribute("lower");
							string subrangeUpper = subrangeRangeElement.GetAttribute("upper");

							XmlElement subrangeBaseTypeElement = dataTypeNode["baseType"];
							if (subrangeBaseTypeElement == null)
							{
								reporter.ReportError(Resources.ImportError_SubrangeSigned_BaseTypeMissing);
								return String.Empty;
							}

							string subrangeBaseType = ReadPPXDataType(subrangeBaseTypeElement, null, reporter);
							// Example: base type INT with range 0 and 10 gives "INT(0..10)".
							return subrangeBaseType + "(" + subrangeLower + ".." + subrangeUpper + ")";

						case "pointer":
							XmlElement pointerBaseTypeElement = dataTypeNode["baseType"];
							if (pointerBaseTypeElement == null)
							{
								reporter.ReportError(Resources.ImportError_Pointer_BaseTypeMissing);
								return String.Empty;
							}

							string pointerBaseType = ReadPPXDataType(pointerBaseTypeElement, null, reporter);
							// Example: a base type of DINT gives "POINTER TO DINT".
							return "POINTER TO " + pointerBaseType;

						default:
							// Any other element name is reported and gives an empty string.
							reporter.ReportError(Resources.ImportError_UnknownPPXDataType);
							return string.Empty;
					}
				}
			}

			// Reached only when element has no element children at all.
			reporter.ReportError(Resources.ImportError_UnknownPPXDataType);
			return string.Empty;
		}

		/// <summary>
		/// Read the PPX-Xml value from the given element and return a string with this value.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="reporter">The reporter.</param>
		/// <returns></returns>
		protected static string ReadPPXValue(XmlElement element, IPLCopenXMLImportReporter reporter)
		{
			// Only the first element child is looked at: a known kind returns its text, any other
			// kind is reported and gives an empty string.
			foreach (XmlNode node in element.ChildNodes)
			{
				if (node is XmlElement)
				{
					switch (node.Name)
					{
						case "simpleValue":
							// A simple value is returned exactly as written in its value
							// attribute.
							return ((XmlElement)node).GetAttribute("value");

						case "arrayValue":
							{
								var sb = new LStringBuilder();
								foreach (XmlNode valueNode in node.ChildNodes)
								{
									if (valueNode is XmlElement && ((XmlElement)valueNode).Name == "value")
									{
										if (sb.Length > 0)
										{
											sb.Append(", ");
										}
										// A repetitionValue wraps the element value, so values 1,
										// 0 repeated 3 times, and 2 give "[1, 3(0), 2]".
										var repetitionCount = ((XmlElement)valueNode).GetAttribute("repetitionValue");
										// Nested values are read recursively, so arrays of structs
										// and structs of arrays are supported.
										var value = ReadPPXValue((XmlElement)valueNode, reporter) ?? string.Empty;
										if (string.IsNullOrEmpty(repetitionCount))
											sb.Append(value);
										else
											sb.Append(repetitionCount + "(" + value + ")");
									}
								}
								return "[" + sb + "]";
							}

						case "structValue":
							{
								var sb = new LStringBuilder();
								foreach (XmlNode valueNode in node.ChildNodes)
								{
									if (valueNode is XmlElement && ((XmlElement)valueNode).Name == "value")
									{
										if (sb.Length > 0)
										{
											sb.Append(", ");
										}
										// Each member is written as "member := value", e.g. "(a :=
										// 1, b := TRUE)".
										var memberName = ((XmlElement)valueNode).GetAttribute("member");
										var memberValue = ReadPPXValue((XmlElement)valueNode, reporter) ?? string.Empty;
										sb.Append(memberName + " := " + memberValue);
									}
								}
								return "(" + sb + ")";
							}
					}

					// Reached when the first element child is neither simpleValue, arrayValue nor
					// structValue.
					reporter.ReportError(Resources.ImportError_UnknownPPXValue);
					return string.Empty;
				}
			}

			// Reached only when element has no element children.
			reporter.ReportError(Resources.ImportError_UnknownPPXValue);
			return string.Empty;
		}

		/// <summary>
		/// Read the PPX-Xml VarList with the given element and return this VarList 
		/// defined with the given opener and closer (for example VAR ... END_VAR or STRUCT ... END_STRUCT).
		/// </summary>
		/// <param name="element"></param>
		/// <param name="stOpener"></param>
		/// <param name="stCloser"></param>
		/// <param name="bIgnoreName">indicates if a name given to the PPXVariable should be ignored or not</param>
		/// <param name="bPersistent"></param>
		/// <param name="addDataVarList"></param>
		/// <param name="reporter"></param>
		/// <returns></returns>
		protected static string ReadPPXVarList(XmlElement element, string stOpener, string stCloser, bool bIgnoreName, out bool bPersistent, out IData[] addDataVarList, IPLCopenXMLImportReporter reporter)
		{
			// A name on the list is never used; when the caller asks to ignore names it is only
			// warned about.
			string name = element.GetAttribute("name");
			if (bIgnoreName && !string.IsNullOrEmpty(name))
			{
				reporter.ReportWarning(
					Resources.ImportWarning_PPXVarList_NameIgnored);
			}

			// Each flag is parsed with XmlConvert.ToBoolean, which takes "true", "false", "1" or
			// "0"; a bad value is reported and leaves the flag unchanged.
			bool bConstant = false;
			try
			{
				if (element.HasAttribute("constant"))
				{
					bConstant = System.Xml.XmlConvert.ToBoolean(element.GetAttribute("constant"));
				}
			}
			catch
			{
				reporter.ReportError(Resources.ImportError_PPXVarList_ConstantMalformed);
			}

			bool bRetain = false;
			try
			{
				if (element.HasAttribute("retain"))
				{
					bRetain = System.Xml.XmlConvert.ToBoolean(element.GetAttribute("retain"));
				}
			}
			catch
			{
				reporter.ReportError(Resources.ImportError_PPXVarList_RetainMalformed);
			}
			try
			{
				// nonretain is read after retain, so when both are present nonretain decides.
				if (element.HasAttribute("nonretain"))
				{
					bRetain = !System.Xml.XmlConvert.ToBoolean(element.GetAttribute("nonretain"));
				}
			}
			catch
			{
				reporter.ReportError(Resources.ImportError_PPXVarList_NonretainMalformed);
			}

			// bPersistent is set before any parsing, so the out value is defined even when parsing
			// fails.
			bPersistent = false;
			try
			{
				if (element.HasAttribute("persistent"))
				{
					bPersistent = System.Xml.XmlConvert.ToBoolean(element.GetAttribute("persistent"));
				}
			}
			catch
			{
				reporter.ReportError(Resources.ImportError_PPXVarList_PersistentMalformed);
			}
			try
			{
				// nonpersistent is read after persistent and therefore overrides it.
				if (element.HasAttribute("nonpersistent"))
				{
					bPersistent = !System.Xml.XmlConvert.ToBoolean(element.GetAttribute("nonpersistent"));
				}
			}
			catch
			{
				reporter.ReportError(Resources.ImportError_PPXVarList_NonpersistentMalformed);
			}

			// Keywords are added in a fixed order, e.g. VAR with constant, retain and persistent
			// gives "VAR CONSTANT RETAIN PERSISTENT".
			if (bConstant)
			{
				stOpener = stOpener + " CONSTANT";
			}

			if (bRetain)
			{
				stOpener = stOpener + " RETAIN";
			}

			if (bPersistent)
			{
				stOpener = stOpener + " PERSISTENT";
			}

			return ReadPPXVarListPlain(element, stOpener, stCloser, out addDataVarList, reporter);
		}

		/// <summary>
		/// Read the PPX-Xml VarList of a method or struct (that therefore have no persistent or constant prefixes) with the given element and return this VarList 
		/// defined with the given opener and closer (for example VAR ... END_VAR or STRUCT ... END_STRUCT).
		/// </summary>
		/// <param name="element"></param>
		/// <param name="stOpener"></param>
		/// <param name="stCloser"></param>
		/// <param name="addDataVarList"></param>
		/// <param name="reporter"></param>
		/// <returns></returns>
		protected static string ReadPPXVarListPlain(XmlElement element, string stOpener, string stCloser, out IData[] addDataVarList, IPLCopenXMLImportReporter reporter)
		{
			// The output is list attributes, opener, one line per variable and closer; list-level
			// documentation is put in front of everything.
			LStringBuilder sb = new LStringBuilder();

			// add attributes
			IEnumerable<string> attributes = GetAttributesFromAddData(element);
			if (attributes != null)
			{
				foreach (string attribute in attributes)
				{
					sb.AppendLine(attribute);
				}
			}

			sb.Append(stOpener);
			sb.AppendLine();

			// The list's own additional data is handed back to the caller and not processed here.
			addDataVarList = GetAddData(element["addData"], reporter);

			// Children are handled in document order, so the variable order is kept in the output.
			foreach (XmlNode node in element.ChildNodes)
			{
				if (node is XmlElement && node.Name == "variable")
				{
					string name = ((XmlElement)node).GetAttribute("name");
					string address = ((XmlElement)node).GetAttribute("address");

					XmlElement typeElement = node["type"];
					// A variable with no type element is reported and left out; the others are
					// still read.
					if (typeElement == null)
					{
						reporter.ReportError(Resources.ImportError_Variable_TypeMissing);
						continue; // skip this variable:
					}

					string type = ReadPPXDataType(typeElement, null, reporter);

					string initialValue = null;
					if (node["initialValue"] != null)
					{
						initialValue = ReadPPXValue(node["initialValue"], reporter);
					}

					// Both helpers return null when the variable has no such data, which the code
					// below relies on to add no parentheses or attribute lines.
					IEnumerable<string> inputAssignments = GetInputAssignmentsFromAddData((XmlElement)node);
					IEnumerable<string> attributeDeclarations = GetAttributesFromAddData((XmlElement)node);

					// Variable documentation goes before the variable as indented /// lines.
					if (node["documentation"] != null)
					{
						string documentation = TextObjectHelper.ReadPPXFormattedText(node["documentation"]);
						documentation = GetDocumentation(documentation, true);
						if (documentation != null)
						{
							sb.Append(documentation);
						}
					}

					// attributes
					LStringBuilder lineDeclaration = new LStringBuilder();
					if (attributeDeclarations != null)
					{
						foreach (string ad in attributeDeclarations)
							lineDeclaration.AppendLine("\t" + ad);
					}
					// Declaration shape: a tab, then the name, an optional " AT address", then ":
					// type".
					lineDeclaration.Append("\t");
					lineDeclaration.Append(name);
					if (!string.IsNullOrEmpty(address))
					{
						lineDeclaration.Append(" AT " + address);
					}

					lineDeclaration.Append(": ");
					lineDeclaration.Append(type);

					// input assignments
					if (inputAssignments != null)
					{
						// Input assignments follow the type in parentheses, separated by ", ",
						// e.g. ": FB(a := 1, 2)".
						lineDeclaration.Append("(");
						bool bFirst = true;
						foreach (string assignment in inputAssignments)
						{
							if (bFirst)
								bFirst = false;
							else
								lineDeclaration.Append(", ");

							lineDeclaration.Append(assignment);
						}
						lineDeclaration.Append(")");
					}

					// An empty initial value is left out rather than written as " := ".
					if (!string.IsNullOrEmpty(initialValue))
					{
						lineDeclaration.Append(" := " + initialValue);
					}

					lineDeclaration.Append(";");

					var line = lineDeclaration.ToString();
					// Readers may rewrite the finished line; the list element's name is passed as
					// context.
					IData[] addData = GetAddData(node["addData"], reporter);
					if (addData != null && addData.Length > 0)
					{
						foreach (IPLCopenXMLAddDataReaderCommon reader in APEnvironment.AddDataReaders)
						{
							reader.ReadAddDataVariable(addData, element.Name, ref line, reporter);
						}
					}
					sb.Append(line);
					sb.AppendLine();
				}
				else if (node is XmlElement && node.Name == "documentation")
				{
					string documentation = TextObjectHelper.ReadPPXFormattedText((XmlElement)node);
					documentation = GetDocumentation(documentation, false);
					if (documentation != null)
					{
						sb.Insert(0, documentation);
					}
				}
			}

			// The closer is added without a trailing line break.
			sb.Append(stCloser);

			return sb.ToString();
		}

		protected static string GetObjectIdFromAddData(XmlElement element)
		{
			if (element != null)
			{
				// Only the first /objectid PPX data element counts; its inner text is returned
				// unchecked.
				foreach (XmlElement objIdElements in TextObjectHelper.GetPPXDataElements(element, "/objectid"))
				{
					return objIdElements.InnerText;
				}
			}
			return null;
		}

		/// <summary>
		/// Builds input assignment texts from /inputassignments PPX data; returns null, not an
		/// empty list, when there are none.
		/// </summary>
		protected static IEnumerable<string> GetInputAssignmentsFromAddData(XmlElement element)
		{
			LList<string> result = null;
			if (element != null)
			{
				foreach (XmlElement inputAssignmentsElement in TextObjectHelper.GetPPXDataElements(element, "/inputassignments"))
				{
					foreach (XmlNode node in inputAssignmentsElement.ChildNodes)
					{
						if (node is XmlElement && node.Name == "InputAssignment")
						{
							string name = null;
							if (node["Name"] != null)
							{
								name = node["Name"].InnerText;
							}

							string value = null;
							if (node["Value"] != null)
							{
								value = node["Value"].InnerText;
							}

							// Entries with an empty or whitespace value are dropped.
							if (!string.IsNullOrWhiteSpace(value))
							{
								string inputAssignment;
								// Without a name the value stands alone, as a positional argument,
								// e.g. "5"; with a name it becomes "x := 5".
								if (string.IsNullOrWhiteSpace(name))
								{
									inputAssignment = value;
								}
								else
								{
									inputAssignment = String.Format("{0} := {1}", name, value);
								}

								if (result == null)
								{
									result = new LList<string>();
								}
								result.Add(inputAssignment);
							}
						}
					}
				}
			}
			return result;
		}

		protected static IEnumerable<string> GetAttributesFromAddData(XmlElement element)
		{
			LList<string> result = null;
			if (element != null)
			{
				foreach (XmlElement attributesElement in TextObjectHelper.GetPPXDataElements(element, "/attributes"))
				{
					foreach (XmlNode node in attributesElement.ChildNodes)
					{
						if (node is XmlElement && node.Name == "Attribute")
						{
							string name = ((XmlElement)node).GetAttribute("Name");
							string value = null;
							// HasAttribute separates a missing Value from an empty one: Value=""
							// gives "{attribute 'x' := ''}", while no Value gives "{attribute
							// 'x'}".
							if (((XmlElement)node).HasAttribute("Value"))
							{
								value = ((XmlElement)node).GetAttribute("Value");
							}

							string attributeDeclaration;
							if (value == null)
							{
								attributeDeclaration = String.Format("{{attribute '{0}'}}", name);
							}
							else
							{
								attributeDeclaration = String.Format("{{attribute '{0}' := '{1}'}}", name, value);
							}

							if (result == null)
							{
								result = new LList<string>();
							}
							result.Add(attributeDeclaration);
						}
					}
				}
			}
			return result;
		}


		protected static IEnumerable<string> GetAttributes(XmlElement element)
		{
			LList<string> result = null;
			if (element != null)
			{
				foreach (XmlNode node in element.ChildNodes)
				{
					if (node is XmlElement && node.Name == "Attribute")
					{
						string name = ((XmlElement)node).GetAttribute("Name");
						string value = null;
						if (((XmlElement)node).HasAttribute("Value"))
						{
							value = ((XmlElement)node).GetAttribute("Value");
						}

						string attributeDeclaration;
						if (value == null)
						{
							attributeDeclaration = String.Format("{{attribute '{0}'}}", name);
						}
						else
						{
							attributeDeclaration = String.Format("{{attribute '{0}' := '{1}'}}", name, value);
						}

						if (result == null)
						{
							result = new LList<string>();
						}
						result.Add(attributeDeclaration);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Get a text float-documentation from a PPXFormattedText.
		/// </summary>
		/// <returns>null, if nothing to document</returns>
		protected static string GetDocumentation(string ppxFormattedText, bool indent)
		{
			// Null or empty text gives null, so callers can skip writing documentation.
			if (string.IsNullOrEmpty(ppxFormattedText))
			{
				return null;
			}
			LStringBuilder lsb = new LStringBuilder();
			using (StringReader sr = new StringReader(ppxFormattedText))
			{
				string stLine = null;
				// Every line, blank ones included, becomes one /// comment line, e.g. "a" and "b"
				// with indent give a tab, "///a", a line break, then a tab, "///b" and a line
				// break.
				while ((stLine = sr.ReadLine()) != null)
				{
					if (indent)
						lsb.Append("\t");
					lsb.Append("///");
					lsb.Append(stLine);
					lsb.AppendLine();
				}
			}

			return lsb.ToString();
		}

		/// <summary>
		/// Builds the implementation object from the body element by offering its children to the
		/// registered body importers, then lets the additional data readers adjust the result.
		/// </summary>
		protected static IImplementationObject ReadPPXBody(XmlElement element, IObject owningObject, IPLCopenXMLImportReporter reporter)
		{
			IImplementationObject result = null;

			// result is assigned for each child handled, so the last addData or body child
			// processed decides it; a child no importer claims sets it to null.
			foreach (XmlElement childElement in element.ChildNodes.OfType<XmlElement>())
			{
				switch (childElement.Name)
				{
					case "addData":
						{
							foreach (XmlElement dataContainerElement in childElement.ChildNodes.OfType<XmlElement>())
							{
								// Within addData, each container's first element child is offered
								// to the importers, and the first one that claims it does the
								// import.
								XmlElement dataNodeFirstChild = dataContainerElement.FirstChild as XmlElement;

								if (dataNodeFirstChild != null)
								{
									result = APEnvironment.BodyImporters.FirstOrDefault(imp => imp.CanImportBody(dataNodeFirstChild,
																											 owningObject)
												 )?.ImportBody(dataNodeFirstChild,
															   owningObject,
															   reporter);
								}
							}
						}
						break;

					case "documentation":
						// Body documentation is not imported, only warned about.
						reporter.ReportWarning(Resources.ImportWarning_Body_DocumentationIgnored);
						break;
					default:
						{
							// Any other element, such as a language body, goes to the first
							// importer that reports it can handle it.
							IPLCopenXMLBodyImporter importer = APEnvironment.BodyImporters.FirstOrDefault(imp => imp.CanImportBody(childElement, owningObject));

							result = importer?.ImportBody(childElement, owningObject, reporter);
						}
						break;
				}
			}


			// When no importer produced a body, an empty ST implementation is used, so the result
			// is never null.
			if (result == null)
			{
				result = APEnvironment.CreateSTImplementationObject();
			}

			// read add data:
			IData[] bodyAddData = GetAddData(element["addData"], reporter);
			// The body's addData is read a second time here, this time for the readers, which may
			// replace the implementation object through the ref argument.
			if (bodyAddData != null && bodyAddData.Length > 0)
			{
				foreach (IPLCopenXMLAddDataReaderCommon reader in APEnvironment.AddDataReaders)
				{
					reader.ReadAddDataBody(bodyAddData, ref result, reporter);
				}
			}
			return result;
		}

		#endregion

		public virtual int CompareTo(IPLCopenXMLImportObject other)
		{
			// Orders by Name with an ordinal comparison that ignores case.
			return String.Compare(this.Name, other.Name, StringComparison.OrdinalIgnoreCase);
		}

		protected static void MoveItemToTopOfList(ref List<XmlNode> xml, string targetItemName)
		{
			// Finds the first node whose name matches exactly, case-sensitively; nothing changes
			// when there is no match.
			int index = xml.FindIndex(x => x.Name.Equals(targetItemName));
			if (index < 0)
				return;
			// The found node is swapped with the first one, so the old first node moves to the
			// found node's position instead of shifting down.
			var temp = xml[index];
			xml[index] = xml[0];
			xml[0] = temp;
		}
	}
}
