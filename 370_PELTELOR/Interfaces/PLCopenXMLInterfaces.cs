using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.InterfaceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.PLCopenXML
{
   /// <summary>
   /// The kind of an exported or imported object. The part names each kind under several names (the export and import
   /// objects, the service's element groups and the add-data switches each use their own); the names of one kind are
   /// one value, so that what one side sets the other reads.
   /// </summary>
   public enum PLCopenXMLObjectType
   {
      [ReleasedEnumMember] DataType,
      [ReleasedEnumMember] POU,
      [ReleasedEnumMember] Action,
      [ReleasedEnumMember] Transition,
      [ReleasedEnumMember] Configuration,
      [ReleasedEnumMember] Resource,
      [ReleasedEnumMember] GlobalVars,
      [ReleasedEnumMember] Task,
      [ReleasedEnumMember] Method,
      [ReleasedEnumMember] Property,
      [ReleasedEnumMember] PropertyAccessor,
      [ReleasedEnumMember] Interface,
      [ReleasedEnumMember] Union,
      [ReleasedEnumMember] Libraries,
      [ReleasedEnumMember] CustomObject,
      [ReleasedEnumMember] ProjectInformation,
      /// <summary>A POU method as a property's parent (no export object has this kind).</summary>
      [ReleasedEnumMember] POUMethod,

      DUT = DataType,
      DataTypeObject = DataType,
      Pou = POU,
      PousObject = POU,
      ActionObject = Action,
      TransitionObject = Transition,
      Device = Configuration,
      ConfigurationObject = Configuration,
      Application = Resource,
      ResourceObject = Resource,
      GlobalVariableList = GlobalVars,
      GlobalVarListObject = GlobalVars,
      TaskObject = Task,
      METHODObject = Method,
      PROPERTYObject = Property,
      AccessorObject = PropertyAccessor,
      InterfaceObject = Interface,
      VariantDataType = Union,
      UnionObject = Union,
      Library = Libraries,
      LibraryManager = Libraries,
      LibraryProperties = Libraries,
      LibraryObject = Libraries,
      CustomerSpecificObject = CustomObject,
      ProjectInfo = ProjectInformation
   }

   /// <summary>The answer to an object that already exists in the project (its drop-down index is the value).</summary>
   public enum ConflictResolve
   {
      [ReleasedEnumMember] Replace,
      [ReleasedEnumMember] Copy,
      [ReleasedEnumMember] Skip,
      /// <summary>The import's name for Copy: the object is added under a new name.</summary>
      CreateNewName = Copy,
      // The import dialog's answers for all conflicting objects.
      ConflictResolve_ReplaceAll = Replace,
      ConflictResolve_CopyAll = Copy,
      ConflictResolve_SkipAll = Skip
   }

   /// <summary>The handleUnknown attribute of a data element.</summary>
   public enum HandleUnknown
   {
      [ReleasedEnumMember] Preserve,
      [ReleasedEnumMember] Discard,
      [ReleasedEnumMember] Implementation
   }

   /// <summary>One data element of an addData block: its name, handleUnknown rule and content.</summary>
   [ReleasedInterface]
   public interface IData
   {
      string Name { get; }
      HandleUnknown HandleUnknown { get; }
      XmlDocument Content { get; }
   }

   /// <summary>Takes the messages of an export, each tied to the object it concerns.</summary>
   [ReleasedInterface]
   public interface IPLCopenXMLExportReporter
   {
      void ReportError(int nProjectHandle, Guid objectGuid, string stMessage);
      void ReportWarning(int nProjectHandle, Guid objectGuid, string stMessage);
   }

   /// <summary>Takes the messages of an import, answers conflicts and tells whether the user aborts.</summary>
   [ReleasedInterface]
   public interface IPLCopenXMLImportReporter
   {
      void ReportError(string stMessage);
      void ReportWarning(string stMessage);
      ConflictResolve ResolveConflict(int nProjectHandle, Guid objectGuid);
      void ReportAdded(int nProjectHandle, Guid objectGuid);
      void ReportReplaced(int nProjectHandle, Guid objectGuid);
      void ReportSkipped(string stObjectName);
      bool Aborting { get; }
   }

   /// <summary>A project object as a node of the export tree; only objects marked for export are written.</summary>
   [ReleasedInterface]
   public interface IPLCopenXMLExportObject
   {
      IPLCopenXMLExportObject Parent { get; }
      IPLCopenXMLExportObject[] Children { get; }
      PLCopenXMLObjectType Type { get; }
      string Name { get; }
      string TypeDisplayName { get; }
      /// <summary>The position among ordered siblings; -1 where the parent does not order them.</summary>
      int Index { get; }
      int ProjectHandle { get; }
      Guid ObjectGuid { get; }
      bool MarkedForExport { get; set; }
      /// <summary>Whether the object can only be exported with its parent.</summary>
      bool RequiresParentObject { get; }
   }

   /// <summary>An object read from a file, imported below a parent object of the project.</summary>
   [ReleasedInterface]
   public interface IPLCopenXMLImportObject
   {
      IPLCopenXMLImportObject Parent { get; }
      XmlElement RootElement { get; }
      IPLCopenXMLImportObject[] Children { get; }
      PLCopenXMLObjectType Type { get; }
      string Name { get; }
      string TypeDisplayName { get; }
      Icon Icon { get; }
      bool AcceptsParentObject(IObject obj);
      /// <summary>Adds the object below the parent and answers its guid (Guid.Empty where nothing was added).</summary>
      Guid Import(int nProjectHandle, Guid parentObjectGuid, IPLCopenXMLImportReporter reporter);
   }

   /// <summary>Imports the device that a configuration of the file describes.</summary>
   [ReleasedInterface]
   public interface IPLCopenDeviceImporter
   {
      bool AcceptsParentObject(IObject parentObject);
      Guid Import(int nProjectHandle, Guid parentObjectGuid, IPLCopenXMLImportReporter reporter);
   }

   /// <summary>Creates the device importer of a configuration from its Device or ExplicitConnector node.</summary>
   [ReleasedInterface]
   public interface IPLCopenDeviceImporterFactory
   {
      IPLCopenDeviceImporter CreateImporter(IPLCopenXMLConfigImportObject configuration, int nIndex, XmlNode node);
   }

   /// <summary>A configuration of the file, with the importer of its device.</summary>
   [ReleasedInterface]
   public interface IPLCopenXMLConfigImportObject : IPLCopenXMLImportObject
   {
      IPLCopenDeviceImporter PLCopenDeviceImporter { get; set; }
      bool MarkedForImport { get; set; }
   }

   [ReleasedInterface]
   public interface IPLCopenXMLExportSettings
   {
      bool ExportDeclarationsAsPlainText { get; set; }
      bool ExportFolderStructure { get; set; }
   }

   [ReleasedInterface]
   public interface IPLCopenXMLImportSettings
   {
      bool ImportFolderStructure { get; set; }
      bool ImportContentHeader { get; set; }
   }

   [ReleasedInterface]
   public interface IPLCopenXMLFileHeader
   {
      string CompanyName { get; }
      string CompanyURL { get; }
      string ProductName { get; }
      string ProductVersion { get; }
      string ProductRelease { get; }
      DateTime CreationDateTime { get; }
      string ContentDescription { get; }
   }

   [ReleasedInterface]
   public interface IPLCopenXMLContentHeader
   {
      string Name { get; }
      string Version { get; }
      DateTime? ModificationDateTime { get; }
      string Organization { get; }
      string Author { get; }
      string Language { get; }
      string Comment { get; }
   }

   [ReleasedInterface]
   public interface IPLCopenXMLContentHeader2 : IPLCopenXMLContentHeader
   {
      IData[] AddData { get; }
   }

   /// <summary>An opened file: its headers, the objects to import and its project data elements.</summary>
   [ReleasedInterface]
   public interface IPLCopenXMLFile
   {
      IPLCopenXMLFileHeader FileHeader { get; }
      IPLCopenXMLContentHeader ContentHeader { get; }
      IPLCopenXMLImportObject[] Objects { get; }
   }

   [ReleasedInterface]
   public interface IPLCopenXMLFile2 : IPLCopenXMLFile
   {
      /// <summary>The content of the project's data element of that name; null where there is none.</summary>
      string GetDataElement(string stName);
   }

   [ReleasedInterface]
   public interface IPLCopenXMLFile3 : IPLCopenXMLFile2
   {
      IData[] AddData { get; }
   }

   [ReleasedInterface]
   public interface IPLCopenXMLExportService
   {
      IPLCopenXMLExportObject CreateExportObject(int nProjectHandle, Guid objectGuid);
      void Export(int nProjectHandle, IEnumerable<IPLCopenXMLExportObject> objects, Stream stream, IPLCopenXMLExportReporter reporter);
   }

   [ReleasedInterface]
   public interface IPLCopenXMLExportService2 : IPLCopenXMLExportService
   {
      void Export(int nProjectHandle, IEnumerable<IPLCopenXMLExportObject> objects, Stream stream, bool bExportFolderStructure, IPLCopenXMLExportReporter reporter);
   }

   [ReleasedInterface]
   public interface IPLCopenXMLExportService3 : IPLCopenXMLExportService2
   {
      IPLCopenXMLExportSettings CreateExportSettings();
      void Export(int projectHandle, IEnumerable<IPLCopenXMLExportObject> objects, Stream stream, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter);
   }

   [ReleasedInterface]
   public interface IPLCopenXMLImportService
   {
      IPLCopenXMLFile Open(Stream stream);
      void Import(int nProjectHandle, Guid parentObjectGuid, IPLCopenXMLFile file, IEnumerable<IPLCopenXMLImportObject> objects, bool bImportContentHeader, IPLCopenXMLImportReporter reporter);
   }

   [ReleasedInterface]
   public interface IPLCopenXMLImportService2 : IPLCopenXMLImportService
   {
      void Import(int nProjectHandle, Guid parentObjectGuid, IPLCopenXMLFile file, IEnumerable<IPLCopenXMLImportObject> objects, bool bImportContentHeader, bool bImportFolderStructure, IPLCopenXMLImportReporter reporter);
   }

   [ReleasedInterface]
   public interface IPLCopenXMLImportService3 : IPLCopenXMLImportService2
   {
      IPLCopenXMLImportSettings CreateImportSettings();
      void Import(int projectHandle, Guid parentObjectGuid, IPLCopenXMLFile file, IEnumerable<IPLCopenXMLImportObject> objects, IPLCopenXMLImportSettings settings, IPLCopenXMLImportReporter reporter);
   }

   /// <summary>A plug-in that writes the body of an implementation object; ExportBody follows a CanExportBody that said yes.</summary>
   [ReleasedInterface]
   public interface IPLCopenXMLBodyExporter
   {
      bool CanExportBody(int projectHandle, Guid objectGuid, IImplementationObject implObj);
      bool ExportBody(XmlWriter writer, int projectHandle, Guid objectGuid, IImplementationObject implObj, IPLCopenXMLExportReporter reporter);
   }

   /// <summary>A plug-in that reads a body element back into an implementation object of the owning object.</summary>
   [ReleasedInterface]
   public interface IPLCopenXMLBodyImporter
   {
      bool CanImportBody(XmlElement element, IObject owningObject);
      IImplementationObject ImportBody(XmlElement element, IObject owningObject, IPLCopenXMLImportReporter reporter);
   }

   /// <summary>An object of a plug-in that exports and imports its own content below a Data element.</summary>
   [ReleasedInterface]
   public interface ICustomPLCopenXMLObject : IObject
   {
      bool RequiresParentObject { get; }
      void Export(XmlWriter writer, IPLCopenXMLExportReporter reporter, out string stDataName, out Guid typeGuid, out Guid factoryTypeGuid);
      void Import(int nProjectHandle, Guid parentObjectGuid, XmlElement dataElement, IPLCopenXMLImportReporter reporter);
   }

   /// <summary>A plug-in that writes its properties of an object into the object's addData.</summary>
   [ReleasedInterface]
   public interface IPLCopenXMLObjectPropertyProvider
   {
      void ExportProperties(XmlWriter writer, IObject obj, ref bool bAddDataWritten);
   }

   /// <summary>A plug-in that reads its properties of an imported object back.</summary>
   [ReleasedInterface]
   public interface IPLCopenXMLObjectPropertyReader
   {
      IEnumerable<IObjectProperty> CreateAdditionalProperties(XmlElement element, IObject obj, IPLCopenXMLImportReporter reporter);
   }

   /// <summary>A plug-in that adds its own data elements to what is exported; null adds nothing.</summary>
   [ReleasedInterface]
   public interface IPLCopenXMLAddDataProviderCommon
   {
      IData[] GetAddDataProject(int nProjectHandle, IPLCopenXMLExportReporter reporter);
      IData[] GetAddDataContentHeader(int nProjectHandle, IPLCopenXMLExportReporter reporter);
      IData[] GetAddDataVariable(int nProjectHandle, Guid objectGuid, IVariable variable, IPLCopenXMLExportReporter reporter);
      IData[] GetAddDataVarList(string stScope, int nProjectHandle, Guid objectGuid, IVariable[] variables, IPLCopenXMLExportReporter reporter);
      IData[] GetAddDataDerived(int nProjectHandle, Guid objectGuid, IType type, IPLCopenXMLExportReporter reporter);
      IData[] GetAddDataInterface(int nProjectHandle, Guid objectGuid, IVarDeclObject varDeclObject, IPLCopenXMLExportReporter reporter);
      IData[] GetAddDataBody(int nProjectHandle, Guid objectGuid, IImplementationObject implObj, IPLCopenXMLExportReporter reporter);
      IData[] GetAddDataPOUInstance(int nProjectHandle, Guid objectGuid, IPouObject pou, IPLCopenXMLExportReporter reporter);
      IData[] GetAddDataGlobalVars(IGVLObject gvl, IPLCopenXMLExportReporter reporter);
      IData[] GetAddDataAccessor(IPropertyAccessorObject accessor, IPLCopenXMLExportReporter reporter);
      IData[] GetAddDataAction(IActionObject action, IPLCopenXMLExportReporter reporter);
      IData[] GetAddDataConfiguration(IDeviceObject device, IPLCopenXMLExportReporter reporter);
      IData[] GetAddDataDataType(IDUTObject dut, IPLCopenXMLExportReporter reporter);
      IData[] GetAddDataInterface(IInterfaceObject itf, IPLCopenXMLExportReporter reporter);
      IData[] GetAddDataLibraries(ILibManObject libMan, IPLCopenXMLExportReporter reporter);
      IData[] GetAddDataPOUMethod(IPOUMethodObject method, IPLCopenXMLExportReporter reporter);
      IData[] GetAddDataInterfaceMethod(IInterfaceMethodObject method, IPLCopenXMLExportReporter reporter);
      IData[] GetAddDataPOU(IPOUObject pou, IPLCopenXMLExportReporter reporter);
      IData[] GetAddDataProperty(IPropertyObject property, IPLCopenXMLExportReporter reporter);
      IData[] GetAddDataInterfaceProperty(IInterfacePropertyObject property, IPLCopenXMLExportReporter reporter);
      IData[] GetAddDataResource(IApplicationObject application, IPLCopenXMLExportReporter reporter);
      IData[] GetAddDataTask(ITaskObject task, IPLCopenXMLExportReporter reporter);
      IData[] GetAddDataTransition(ITransitionObject transition, IPLCopenXMLExportReporter reporter);
      IData[] GetAddDataUnion(IDUTObject union, IPLCopenXMLExportReporter reporter);
   }

   /// <summary>A plug-in that reads its own data elements of what is imported; it may change the text or object handed in.</summary>
   [ReleasedInterface]
   public interface IPLCopenXMLAddDataReaderCommon
   {
      void ReadAddDataProject(IData[] addData, int nProjectHandle, IPLCopenXMLImportReporter reporter);
      void ReadAddDataContentHeader(IData[] addData, int nProjectHandle, IPLCopenXMLImportReporter reporter);
      void ReadAddDataVariable(IData[] addData, string stElementName, ref string stLine, IPLCopenXMLImportReporter reporter);
      void ReadAddDataVarList(IData[] addData, string stElementName, ref string stDeclaration, IPLCopenXMLImportReporter reporter);
      void ReadAddDataDerived(IData[] addData, ref string stName, IPLCopenXMLImportReporter reporter);
      void ReadAddDataInterface(IData[] addData, ref string stInterface, IPLCopenXMLImportReporter reporter);
      void ReadAddDataBody(IData[] addData, ref IImplementationObject implObj, IPLCopenXMLImportReporter reporter);
      void ReadAddDataPOUInstance(IData[] addData, ref IPouObject pou, IPLCopenXMLImportReporter reporter);
      void ReadAddDataAccessor(IData[] addData, ref IPropertyAccessorObject accessor, IPLCopenXMLImportReporter reporter);
      void ReadAddDataAction(IData[] addData, ref IActionObject action, IPLCopenXMLImportReporter reporter);
      void ReadAddDataConfiguration(IData[] addData, ref IDeviceObject device, IPLCopenXMLImportReporter reporter);
      void ReadAddDataDataType(IData[] addData, ref IDUTObject dut, IPLCopenXMLImportReporter reporter);
      void ReadAddDataGlobalVars(IData[] addData, ref IGVLObject gvl, IPLCopenXMLImportReporter reporter);
      void ReadAddDataInterface(IData[] addData, ref IInterfaceObject itf, IPLCopenXMLImportReporter reporter);
      void ReadAddDataLibraries(IData[] addData, ref ILibManObject libMan, IPLCopenXMLImportReporter reporter);
      void ReadAddDataPOUMethod(IData[] addData, ref IPOUMethodObject method, IPLCopenXMLImportReporter reporter);
      void ReadAddDataInterfaceMethod(IData[] addData, ref IInterfaceMethodObject method, IPLCopenXMLImportReporter reporter);
      void ReadAddDataPOU(IData[] addData, ref IPOUObject pou, IPLCopenXMLImportReporter reporter);
      void ReadAddDataProperty(IData[] addData, ref IPropertyObject property, IPLCopenXMLImportReporter reporter);
      void ReadAddDataInterfaceProperty(IData[] addData, ref IInterfacePropertyObject property, IPLCopenXMLImportReporter reporter);
      void ReadAddDataResource(IData[] addData, ref IApplicationObject application, IPLCopenXMLImportReporter reporter);
      void ReadAddDataTask(IData[] addData, ref ITaskObject task, IPLCopenXMLImportReporter reporter);
      void ReadAddDataTransition(IData[] addData, ref ITransitionObject transition, IPLCopenXMLImportReporter reporter);
      void ReadAddDataUnion(IData[] addData, ref IDUTObject union, IPLCopenXMLImportReporter reporter);
   }
}
