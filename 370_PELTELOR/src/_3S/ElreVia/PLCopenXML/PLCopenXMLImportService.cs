/*
 * Reads a PLCopenXML document and imports a chosen set of its objects into a project. Opening a
 * file runs `PLCopenXMLFile`, which validates the stream against an embedded schema, checks the
 * required sections and turns data types, POUs, configurations and several kinds of named data
 * elements into import objects. It also keeps the `addData` entries both as raw strings and as
 * parsed documents. `Import` then applies the content header to the project info object and passes
 * file-level `addData` to every registered reader. It reads an optional stored folder layout,
 * imports each selected root object recursively beneath rebuilt folders, and finally runs a clean
 * command if any selected object asks for it. `PLCopenXMLFileHeader` reads the file header
 * attributes, requiring four of them.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.PLCopenXML.Properties;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml;
using POUObject = PELTELOR.ElreVia.POUObject;

namespace _3S.ElreVia.PLCopenXML
{
  /// <summary>
  /// This one implements IPLCopenXMLImportServiceX.
  /// </summary>
  [TypeGuid("{6A91E8FB-0A23-4085-93D7-2079ACC8DF8A}")]
  public class PLCopenXMLImportService : IPLCopenXMLImportService3
  {
    /// <summary>
    /// Guid of the project info object. `Import` looks the object up by this guid to write the
    /// title, version, company, author and description. The constructor of `PLCopenXMLFile` also
    /// searches for its text form inside the stored project structure data.
    /// </summary>
    private static readonly Guid GUID_PROJECTINFOOBJECT = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");

    /// <summary>
    /// Holds the two options read by the settings-based `Import`. Instances are only handed out
    /// through `CreateImportSettings`, and both flags start as false.
    /// </summary>
    private class ImportSettings : IPLCopenXMLImportSettings
    {
      public bool ImportFolderStructure { get; set; }
      public bool ImportContentHeader { get; set; }

    }

    /// <summary>
    /// Opens a file.
    /// </summary>
    /// <param name="stream">The stream to open.</param>
    /// <returns>The file.</returns>
    public IPLCopenXMLFile Open(System.IO.Stream stream)
    {
      // The constructor does the whole parse and schema check, so an invalid stream makes `Open`
      // throw here, not later during `Import`.
      return new PLCopenXMLFile(stream);
    }

    /// <summary>
    /// Same as the next overload with folder structure import turned off.
    /// </summary>
    public void Import(int nProjectHandle, Guid parentObjectGuid, IPLCopenXMLFile file, IEnumerable<IPLCopenXMLImportObject> objects, bool bImportContentHeader, IPLCopenXMLImportReporter reporter)
    {
      Import(nProjectHandle, parentObjectGuid, file, objects, bImportContentHeader, false, reporter);
    }

    /// <summary>
    /// Copies the two flags into a fresh settings object and delegates to the settings-based
    /// `Import`.
    /// </summary>
    public void Import(int nProjectHandle, Guid parentObjectGuid, IPLCopenXMLFile file, IEnumerable<IPLCopenXMLImportObject> objects, bool bImportContentHeader, bool bImportFolderStructure, IPLCopenXMLImportReporter reporter)
    {
      var settings = CreateImportSettings();
      settings.ImportContentHeader = bImportContentHeader;
      settings.ImportFolderStructure = bImportFolderStructure;

      Import(nProjectHandle, parentObjectGuid, file, objects, settings, reporter);
    }

    public IPLCopenXMLImportSettings CreateImportSettings()
    {
      return new ImportSettings();
    }

    /// <summary>
    /// Runs the import in a fixed order: content header, project-level `addData`, stored folder
    /// layout, then the selected objects, then cleanup. Header and `addData` changes are already
    /// applied when a bad entry in `objects` throws. Errors while importing objects are reported
    /// through `reporter` rather than thrown, and an abort request ends the loop before the cleanup
    /// step.
    /// </summary>
    [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Will be fixed with FENVAVEL-86411")]
    public void Import(int projectHandle, Guid parentObjectGuid, IPLCopenXMLFile file, IEnumerable<IPLCopenXMLImportObject> objects, IPLCopenXMLImportSettings settings, IPLCopenXMLImportReporter reporter)
    {
      if (file == null)
        throw new ArgumentNullException("file");
      if (objects == null)
        throw new ArgumentNullException("objects");
      // The exception names `importSettings` although the parameter is called `settings`.
      if (settings == null)
        throw new ArgumentNullException("importSettings");

      // The header is applied only when the caller asked for it and the file carries one.
      if (settings.ImportContentHeader && file.ContentHeader != null)
      {
        if (file.ContentHeader is IPLCopenXMLContentHeader2)
        {
          IPLCopenXMLContentHeader2 iPLCopenXMLContentHeader2 = file.ContentHeader as IPLCopenXMLContentHeader2;
          // Each registered reader gets the header's `addData`; the emptiness check sits inside
          // the loop, so with no data no reader is called.
          foreach (IPLCopenXMLAddDataReaderCommon reader in APEnvironment.AddDataReaders)
            if (iPLCopenXMLContentHeader2.AddData != null && iPLCopenXMLContentHeader2.AddData.Length > 0)
              reader.ReadAddDataContentHeader(iPLCopenXMLContentHeader2.AddData, projectHandle, reporter);
        }

        // Failures while writing project info are reported as one error and do not stop the
        // import.
        try
        {
          // If the project has no project info object, the header values are dropped without a
          // report.
          if (APEnvironment.ObjectMgr.ExistsObject(projectHandle, GUID_PROJECTINFOOBJECT))
          {
            IProjectInfoObject projinfo = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, GUID_PROJECTINFOOBJECT).Object as IProjectInfoObject;
            if (projinfo != null)
            {
              // A field is written only when non-empty, so blanks in the file never overwrite
              // existing values. The mapping is Name to Title, Organization to Company, Author to
              // Author and Comment to Description.
              if (!string.IsNullOrEmpty(file.ContentHeader.Name))
                projinfo.PutValue("Title", file.ContentHeader.Name);
              if (!string.IsNullOrEmpty(file.ContentHeader.Version))
              {
                // A version string that `FromString` rejects only produces a warning; the
                // remaining fields are still written.
                try
                {
                  // projInfo interprets empty version as invalid
                  IVersion ver = APEnvironment.CreateVersionImpl();
                  ver.FromString(file.ContentHeader.Version);
                  projinfo.PutValue("Version", ver);
                }
                catch
                {
                  reporter.ReportWarning(Resources.ImportWarning_ContentHeader_VersionIgnored);
                }
              }
              if (!string.IsNullOrEmpty(file.ContentHeader.Organization))
                projinfo.PutValue("Company", file.ContentHeader.Organization);
              if (!string.IsNullOrEmpty(file.ContentHeader.Author))
                projinfo.PutValue("Author", file.ContentHeader.Author);
              if (!string.IsNullOrEmpty(file.ContentHeader.Comment))
                projinfo.PutValue("Description", file.ContentHeader.Comment);
            }
          }
        }
        catch (Exception ex)
        {
          string stMessage = string.Format(Resources.ImportError_ContentHeader, ex.Message);
          reporter.ReportError(stMessage);
        }
      }

      // Project-level `addData` goes to every reader after the content header has been handled,
      // and only for files that expose it.
      if (file is IPLCopenXMLFile3)
      {
        IPLCopenXMLFile3 iPLCopenXMLFile3 = file as IPLCopenXMLFile3;
        foreach (IPLCopenXMLAddDataReaderCommon reader in APEnvironment.AddDataReaders)
          if (iPLCopenXMLFile3.AddData != null && iPLCopenXMLFile3.AddData.Length > 0)
            reader.ReadAddDataProject(iPLCopenXMLFile3.AddData, projectHandle, reporter);
      }

      ProjectStructure projStructure = null;
      // The folder layout is read only when requested and the file supports named data elements.
      // If the stored XML fails to load, an error is reported and `projStructure` stays null, so
      // objects are imported without folders.
      if (settings.ImportFolderStructure && file is IPLCopenXMLFile2)
      {
        var data = ((IPLCopenXMLFile2)file).GetDataElement("http://www.3s-software.com/plcopenxml/projectstructure");
        if (!string.IsNullOrEmpty(data))
        {
          XmlDocument doc = new XmlDocument();
          try
          {
            doc.LoadXml(data);
            projStructure = new ProjectStructure(doc.DocumentElement);
          }
          catch
          {
            reporter.ReportError(Resources.ImportError_ReadProjectStructure);
          }
        }
      }

      // Used as a set: the keys are the selected objects and the values are never read. Duplicates
      // collapse to one entry, and any object not derived from `AbstractPLCopenXMLImportObject`
      // throws before anything is imported.
      LDictionary<AbstractPLCopenXMLImportObject, Object> objectsToImport = new LDictionary<AbstractPLCopenXMLImportObject, Object>();
      foreach (IPLCopenXMLImportObject obj in objects)
      {
        if (!(obj is AbstractPLCopenXMLImportObject))
          throw new ArgumentException("Unknown IPLCopenXMLImportObject implementation");
        objectsToImport[(AbstractPLCopenXMLImportObject)obj] = null;
      }
      LList<AbstractPLCopenXMLImportObject> rootObjects = new LList<AbstractPLCopenXMLImportObject>();
      // A root is an object with no parent, or whose parent was not selected. For example,
      // selecting a child without its parent makes the child a root imported directly under
      // `parentObjectGuid`.
      foreach (AbstractPLCopenXMLImportObject obj in objectsToImport.Keys)
        if (obj.Parent == null || (!objectsToImport.ContainsKey((AbstractPLCopenXMLImportObject)obj.Parent)))
          rootObjects.Add(obj);

      // Each root is matched against the top level of the stored layout. Folder nodes are searched
      // recursively, and only a parentless object gets its folder chain created. A top-level
      // non-folder node matches on name plus `ObjectId`, where both IDs must be blank or both
      // equal.
      foreach (AbstractPLCopenXMLImportObject obj in rootObjects)
      {
        ProjectStructureNode node = null;
        Guid parentGuid = Guid.Empty;
        if (projStructure != null)
        {
          foreach (ProjectStructureNode element in projStructure.RootNodes)
          {
            if (element.IsFolder)
            {
              node = GetStructureNode(element, obj);
              if (node != null && obj.Parent == null)
              {
                parentGuid = CreateFolderStructure(element, obj, projectHandle, parentObjectGuid, reporter);
                break;
              }
            }
            else if (element.Name == obj.Name)
            {
              if ((string.IsNullOrWhiteSpace(element.ObjectId) && string.IsNullOrWhiteSpace(obj.ObjectId)) || element.ObjectId == obj.ObjectId)
              {
                node = element;
                break;
              }
            }
          }
        }
        // If no folder chain was created, the object goes directly under the caller's parent.
        if (parentGuid != Guid.Empty)
          Import(projectHandle, parentGuid, obj, objectsToImport, reporter, node);
        else
          Import(projectHandle, parentObjectGuid, obj, objectsToImport, reporter, node);

        // An abort skips the remaining roots and also the clean step.
        if (reporter.Aborting)
          return;
      }
      PerformCleanIfNecessary(objectsToImport.Keys);
    }

    /// <summary>
    /// Imports `obj` under `parentObjectGuid`, then every selected child under the new object,
    /// recursively. When a layout node is known, each child goes into folders rebuilt below that
    /// node. Any exception from this object or from building its folders is reported with the
    /// object's name and yields `Guid.Empty`. The caller then carries on with the next sibling.
    /// </summary>
    private Guid Import(int nProjectHandle, Guid parentObjectGuid, AbstractPLCopenXMLImportObject obj, IDictionary<AbstractPLCopenXMLImportObject, Object> objectsToImport, IPLCopenXMLImportReporter reporter, ProjectStructureNode structureNode)
    {
      try
      {
        Guid retVal = obj.Import(nProjectHandle, parentObjectGuid, reporter);
        // If the object itself was not created (empty guid), its children are skipped as well.
        if (retVal != Guid.Empty && obj.Children != null)
        {
          // Unselected children are ignored, so only the chosen part of the tree is imported.
          foreach (AbstractPLCopenXMLImportObject child in obj.Children)
            if (objectsToImport.ContainsKey(child))
            {
              Guid newParent = Guid.Empty;
              ProjectStructureNode node = null;
              // `structureNode` is the parent's layout node. Folders found between it and the
              // child are created below the newly imported parent.
              if (structureNode != null)
              {
                newParent = CreateFolderStructure(structureNode, child, nProjectHandle, retVal, reporter);
                node = GetStructureNode(structureNode, child);
              }
              if (newParent != Guid.Empty)
                Import(nProjectHandle, newParent, child, objectsToImport, reporter, node);
              else
                Import(nProjectHandle, retVal, child, objectsToImport, reporter, node);

              // Stops the remaining siblings; callers higher up check `Aborting` too.
              if (reporter.Aborting)
                break;
            }
        }
        return retVal;
      }
      catch (Exception e)
      {
        reporter.ReportError(string.Format(Resources.ImportError_ObjectCreationFailed, obj.Name, e.Message));
        return Guid.Empty;
      }
    }

    /// <summary>
    /// Runs the clean command only if at least one selected object sets `NeedsCleanAfterImport`.
    /// This includes objects whose import failed.
    /// </summary>
    private void PerformCleanIfNecessary(IEnumerable<AbstractPLCopenXMLImportObject> importedObjects)
    {
      if (!importedObjects.Any(obj => obj.NeedsCleanAfterImport))
        return;
      var cleanCmdId = new Guid("{83524479-d23b-4e4c-96f4-3e89898e7277}");
      ICommand cleanCmd = APEnvironment.Engine.CommandManager.GetCommand(cleanCmdId);
      // If the command is not registered or is disabled, cleaning is skipped without a report.
      if (cleanCmd != null && cleanCmd.Enabled)
        cleanCmd.ExecuteBatch(new string[0]);
    }

    /// <summary>
    /// Create the folder hierarchy for the new object and at least an empty folder to insert it including the description.
    /// If the node already exists, use it later to get its guid.
    /// It stops at the first node, that is not for the search object, because duplicated names can exist in the folder structure.
    /// Therefore a new structure needs to be created to get unique names and the imported folders shouldn't be inserted randomly below other objects/folders.
    /// </summary>
    private Guid CreateFolderStructure(ProjectStructureNode node, AbstractPLCopenXMLImportObject childObj, int nProjectHandle, Guid parentObjectGuid, IPLCopenXMLImportReporter reporter)
    {
      // `FindStructureNode` fills the list with the folders between `node` and the child's entry,
      // outermost first. If `node` is itself a folder it is put in front. For example, if folder A
      // holds folder B, which holds the entry for X, the list becomes [A, B]. When the child is
      // not found under `node`, or no folder is needed, the method returns `Guid.Empty`.
      IList<ProjectStructureNode> foldersToCreate = new LList<ProjectStructureNode>();
      if (FindStructureNode(node, childObj, ref foldersToCreate))
      {
        if (node.IsFolder)
          foldersToCreate.Insert(0, node);

        if (foldersToCreate.Count > 0)
        {
          IProjectStructure projStructure = APEnvironment.ObjectMgr.GetProjectStructure(nProjectHandle);
          IPSNode pNode = null;

          // If parentObjectGuid already exists, insert the folders in the object.
          if (parentObjectGuid != Guid.Empty)
          {
            // Folders normally start below the parent object. Resources and tasks get a more
            // specific starting node.
            pNode = projStructure.FindNode(parentObjectGuid, true);

            // For a resource whose parent is a device, the folders go below the device's first PLC
            // logic child instead. The braceless `if` covers the whole `foreach`.
            if (childObj is ResourcePLCopenXMLImportObject)
            {
              IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, pNode.ObjectGuid);
              if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
              foreach (IPSNode elem in pNode.GetNodes())
              {
                IMetaObjectStub childStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, elem.ObjectGuid);
                if (typeof(IPlcLogicObject).IsAssignableFrom(childStub.ObjectType))
                {
                  pNode = elem;
                  break;
                }
              }
            }
            else if (childObj is TaskPLCopenXMLImportObject)
            {
              // For a task, the folders go below the parent's task configuration. One named "Task
              // Configuration" is created if the parent has none.
              Guid taskConfigGuid = Guid.Empty;

              IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, parentObjectGuid);
              foreach (Guid subObjectGuid in stub.SubObjectGuids)
              {
                IMetaObjectStub childStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, subObjectGuid);
                if (typeof(ITaskConfigObject).IsAssignableFrom(childStub.ObjectType))
                {
                  taskConfigGuid = subObjectGuid;
                  break;
                }
              }

              if (taskConfigGuid == Guid.Empty)
              {
                ITaskConfigObject taskConfigObj = APEnvironment.CreateTaskConfigObject();
                taskConfigGuid = AbstractPLCopenXMLImportObject.AddObjectBelowObject(nProjectHandle, parentObjectGuid, Guid.NewGuid(), "Task Configuration", taskConfigObj, reporter, null);
              }

              pNode = projStructure.FindNode(taskConfigGuid, true);
            }                
          }

          // Then insert the rest of the folders or, if parentObjectGuid doesn't exist, insert all folders in the root
          Guid retVal = Guid.Empty;
          // Walks the folder list one level at a time. A same-named existing folder at the current
          // level is reused; otherwise a new folder is added and becomes the current level. A
          // same-named non-folder node is not reused, so a new folder appears beside it. With no
          // starting node, the first level is looked up in the project root.
          IPSNode psNode = pNode;
          for (int i = 0; i < foldersToCreate.Count; i++)
          {
            bool found = false;
            if (psNode != null)
            {
              foreach (IPSNode element in psNode.GetNodes())
                if (element.GetName(true) == foldersToCreate[i].Name)
                {
                  if (element.IsFolder)
                  {
                    // Folder already exists, get the guid later from the sNode.
                    found = true;
                    psNode = element;
                    break;
                  }
                }
            }
            else
            {
              foreach (IPSNode element in projStructure.GetNodes())
                if (element.GetName(true) == foldersToCreate[i].Name)
                {
                  if (element.IsFolder)
                  {
                    // Folder already exists, get the guid later from the sNode.
                    found = true;
                    psNode = element;
                    break;
                  }
                }
            }
            if (!found)
            {
              IFolderObject folderObj = APEnvironment.CreateFolderObject();
              Guid folderGuid = Guid.NewGuid();

              if (psNode != null)
                psNode = psNode.AddNode(folderGuid, folderObj, foldersToCreate[i].Name, -1);
              else
                psNode = projStructure.AddNode(folderGuid, folderObj, foldersToCreate[i].Name);

              // Check if the Documentation is supported
              if (!string.IsNullOrEmpty(foldersToCreate[i].Documentation))
              {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(psNode.ProjectHandle, psNode.ObjectGuid);
                if (typeof(IHasDocumentation).IsAssignableFrom(stub.ObjectType))
                {
                  IMetaObject metaobj = null;
                  try
                  {
                    IDocumentationProperty newDoc = APEnvironment.CreateDocumentationProperty();
                    newDoc.Documentation = foldersToCreate[i].Documentation;
                    metaobj = APEnvironment.ObjectMgr.GetObjectToModify(stub.ProjectHandle, stub.ObjectGuid);
                    if (metaobj != null)
                      metaobj.AddProperty(newDoc);
                  }
                  catch { } // Ignore
                  finally
                  {
                    // Ensure that object is set even if exception is thrown
                    if (metaobj != null && metaobj.IsToModify)
                      APEnvironment.ObjectMgr.SetObject(metaobj, true, null);
                  }
                }
              }
            }
            // After the last iteration this holds the guid of the deepest folder, which becomes
            // the import parent.
            retVal = psNode.ObjectGuid;
          }

          return retVal;
        }
      }
      return Guid.Empty;
    }

    /// <summary>
    /// Searches depth-first through the folders below `node` for the first non-folder entry
    /// matching the object's name and `ObjectId`. Matching means both IDs are blank or the two
    /// strings are equal. Folder nodes themselves are never returned, and null means no match.
    /// </summary>
    private static ProjectStructureNode GetStructureNode(ProjectStructureNode node, AbstractPLCopenXMLImportObject childObj)
    {
      foreach (ProjectStructureNode element in node.ChildNodes)
      {
        if (element.IsFolder)
        {
          ProjectStructureNode retVal = GetStructureNode(element, childObj);
          if (retVal == null)
            continue;
          else
            return retVal;
        }
        else if (element.Name == childObj.Name)
        {
          if ((string.IsNullOrWhiteSpace(element.ObjectId) && string.IsNullOrWhiteSpace(childObj.ObjectId)) || element.ObjectId == childObj.ObjectId)
            return element;
        }
      }
      return null;
    }

    /// <summary>
    /// Same search as `GetStructureNode`, but it returns only whether a match exists. On the way
    /// back it inserts each folder on the path at index 0, so the list ends up outermost first.
    /// `node` itself is never added here; the caller does that.
    /// </summary>
    private static bool FindStructureNode(ProjectStructureNode node, AbstractPLCopenXMLImportObject childObj, ref IList<ProjectStructureNode> foldersToCreate)
    {
      foreach (ProjectStructureNode element in node.ChildNodes)
      {
        if (element.IsFolder)
        {
          if (FindStructureNode(element, childObj, ref foldersToCreate))
          {
            foldersToCreate.Insert(0, element);
            return true;
          }
          else
            continue;
        }
        else if (element.Name == childObj.Name)
        {
          if ((string.IsNullOrWhiteSpace(element.ObjectId) && string.IsNullOrWhiteSpace(childObj.ObjectId)) || element.ObjectId == childObj.ObjectId)
            return true;
        }
      }

      return false;
    }
  }

  /// <summary>
  /// This class represents an imported PLCopenXM file.
  /// </summary>
  sealed class PLCopenXMLFile : IPLCopenXMLFile3
  {
    /// <summary>
    /// Filled once by the constructor. `_data` maps each `addData` name to its inner XML for
    /// `GetDataElement`. `_addData` stays null when the document has no `addData` element.
    /// </summary>
    PLCopenXMLFileHeader _fileHeader;
    PLCopenXMLContentHeader _contentHeader;
    IPLCopenXMLImportObject[] _objects;
    LDictionary<string, string> _data = new LDictionary<string, string>();
    IData[] _addData;

    /// <summary>
    /// Reads the stream twice, so it must be seekable. The first pass only validates; the second
    /// loads the document. The position is restored in `finally`, so the load starts at the same
    /// offset even though validation read to the end.
    /// </summary>
    internal PLCopenXMLFile(System.IO.Stream stream)
    {
      // Validate XML
      long startPosition = stream.Position;
      try
      {
        // The schema comes from an embedded resource and is registered for the PLCopen TC6
        // namespace.
        using (System.Xml.XmlReader reader = new System.Xml.XmlTextReader(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("_3S.ElreVia.PLCopenXML.Schemas.tc6_xml_v20.xsd")))
        {
          System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
          settings.ValidationType = System.Xml.ValidationType.Schema;
          settings.Schemas.Add("http://www.plcopen.org/xml/tc6_0200", reader);
          // Only error-severity events with an exception throw; warnings pass through.
          settings.ValidationEventHandler += (sender, e) =>
          {
            if (e.Exception != null && e.Severity == System.Xml.Schema.XmlSeverityType.Error)
              throw e.Exception;
          };
          System.Xml.XmlTextReader streamReader = new System.Xml.XmlTextReader(stream);
          // External references in the input are not resolved during validation.
          streamReader.XmlResolver = null;
          System.Xml.XmlReader schemaReader = System.Xml.XmlReader.Create(streamReader, settings);
          while (schemaReader.Read());
        }
      }
      finally
      {
        stream.Position = startPosition;
      }

      System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
      doc.Load(stream);

      // Each required section is checked in turn, and the first missing one throws an
      // `XmlSchemaException` with its own message.
      System.Xml.XmlElement fileHeaderElem = doc.DocumentElement["fileHeader"];
      if (fileHeaderElem == null)
        throw new System.Xml.Schema.XmlSchemaException(Properties.Resources.ImportError_FileHeaderMissing);
      _fileHeader = new PLCopenXMLFileHeader(fileHeaderElem);

      System.Xml.XmlElement contentHeaderElem = doc.DocumentElement["contentHeader"];
      if (contentHeaderElem == null)
        throw new System.Xml.Schema.XmlSchemaException(Properties.Resources.ImportError_ContentHeaderMissing);
      _contentHeader = new PLCopenXMLContentHeader(contentHeaderElem);

      System.Xml.XmlElement typesElem = doc.DocumentElement["types"];
      if (typesElem == null)
        throw new System.Xml.Schema.XmlSchemaException(Properties.Resources.ImportError_TypesMissing);
      System.Xml.XmlElement dataTypesElem = typesElem["dataTypes"];
      if (dataTypesElem == null)
        throw new System.Xml.Schema.XmlSchemaException(Properties.Resources.ImportError_DataTypesMissing);
      System.Xml.XmlElement pousElem = typesElem["pous"];
      if (pousElem == null)
        throw new System.Xml.Schema.XmlSchemaException(Properties.Resources.ImportError_PousMissing);

      System.Xml.XmlElement instancesElem = doc.DocumentElement["instances"];
      if (instancesElem == null)
        throw new System.Xml.Schema.XmlSchemaException(Properties.Resources.ImportError_InstancesMissing);
      System.Xml.XmlElement configurationsElem = instancesElem["configurations"];
      if (configurationsElem == null)
        throw new System.Xml.Schema.XmlSchemaException(Properties.Resources.ImportError_ConfigurationsMissing);

      // Objects are listed in a fixed order: data types, POUs, configurations, then the kinds
      // found through named data elements, then the optional project info object. Every one is
      // created with a null parent.
      LList<IPLCopenXMLImportObject> objects = new LList<IPLCopenXMLImportObject>();
      foreach (System.Xml.XmlNode elem in dataTypesElem.ChildNodes)
        if (elem is System.Xml.XmlElement && elem.Name == "dataType")
          objects.Add(new DataTypePLCopenXMLImportObject(null, (System.Xml.XmlElement)elem));
      foreach (System.Xml.XmlNode elem in pousElem.ChildNodes)
        if (elem is System.Xml.XmlElement && elem.Name == "pou")
        {
          // A POU whose first `checkfunction` data element parses, case-insensitively, as a
          // `CheckFunctionSelection` name becomes a check-function object. Otherwise, or if there
          // is no such element, it becomes a plain POU object.
          POUObject.CheckFunctionSelection rawCheckFunctionSelection = default(POUObject.CheckFunctionSelection);
          bool isValidNamespacedataElem = false;
          var namespacedataElem = ELREVIA.PLCopenXMLCommon.TextObjectHelper.GetPPXDataElements((XmlElement)elem, "/checkfunction");
          if (namespacedataElem != null)
          {
            var singleElem = namespacedataElem.FirstOrDefault();
            if (singleElem != null)
            {
              isValidNamespacedataElem = Enum.TryParse(singleElem.InnerXml, true, out rawCheckFunctionSelection);
            }
          }
          if (isValidNamespacedataElem)
          {
            objects.Add(new POUCheckFunctionPLCopenXMLImportObject(null, rawCheckFunctionSelection, (System.Xml.XmlElement)elem));
          }
          else
          {
            objects.Add(new POUPLCopenXMLImportObject(null, (System.Xml.XmlElement)elem));
          }
        }
        // Configurations are numbered by their position among `configuration` elements, starting
        // at 0.
        int i = 0;
        foreach (System.Xml.XmlNode elem in configurationsElem.ChildNodes)
          if (elem is System.Xml.XmlElement && elem.Name == "configuration")
            objects.Add(new ConfigurationPLCopenXMLImportObject(null, i++, (System.Xml.XmlElement)elem));

        foreach (System.Xml.XmlElement elem in ELREVIA.PLCopenXMLCommon.TextObjectHelper.GetPPXDataElements(doc.DocumentElement, "/globalvars"))
          objects.Add(new GlobalVarsPLCopenXMLImportObject(null, (System.Xml.XmlElement)elem));
        foreach (System.Xml.XmlElement elem in ELREVIA.PLCopenXMLCommon.TextObjectHelper.GetPPXDataElements(doc.DocumentElement, "/interface"))
          objects.Add(new InterfacePLCopenXMLImportObject(null, (System.Xml.XmlElement)elem));
        foreach (System.Xml.XmlElement elem in ELREVIA.PLCopenXMLCommon.TextObjectHelper.GetPPXDataElements(doc.DocumentElement, "/application"))
          objects.Add(new ResourcePLCopenXMLImportObject(null, (System.Xml.XmlElement)elem));
        foreach (System.Xml.XmlElement elem in ELREVIA.PLCopenXMLCommon.TextObjectHelper.GetPPXDataElements(doc.DocumentElement, "/union"))
          objects.Add(new UnionPLCopenXMLImportObject(null, (System.Xml.XmlElement)elem));
        foreach (System.Xml.XmlElement elem in ELREVIA.PLCopenXMLCommon.TextObjectHelper.GetPPXDataElements(doc.DocumentElement, "/libraries"))
          objects.Add(new LibrariesPLCopenXMLImportObject(null, (System.Xml.XmlElement)elem));
        foreach (System.Xml.XmlElement elem in ELREVIA.PLCopenXMLCommon.TextObjectHelper.GetPPXDataElements(doc.DocumentElement, "/customobject"))
          objects.Add(new CustomerSpecificPLCopenXMLImportObject(null, (System.Xml.XmlElement)elem));

        // Each `data` element must carry `name` and `handleUnknown`, otherwise the constructor
        // throws. An unrecognised `handleUnknown` value falls back to Preserve; for example,
        // `handleUnknown="keep"` gives Preserve.
        System.Xml.XmlElement addDataElem = doc.DocumentElement["addData"];
        if (addDataElem != null)
        {
          LList<IData> addData = new LList<IData>();
          foreach (System.Xml.XmlNode n in addDataElem.ChildNodes)
            if (n.NodeType == System.Xml.XmlNodeType.Element && n.Name == "data")
            {
              string stData = n.InnerXml;
              string name = string.Empty;
              if (((System.Xml.XmlElement)n).HasAttribute("name"))
              {
                name = ((System.Xml.XmlElement)n).GetAttribute("name");
                // A later entry with the same name replaces the earlier string here, while
                // `addData` keeps both.
                _data[name] = stData;
              }
              else
                throw new System.Xml.Schema.XmlSchemaException(Properties.Resources.ImportError_Data_NameMissing);

              HandleUnknown handleUnknown;
              if (((System.Xml.XmlElement)n).HasAttribute("handleUnknown"))
              {
                switch (((System.Xml.XmlElement)n).GetAttribute("handleUnknown"))
                {
                  case "preserve": handleUnknown = HandleUnknown.Preserve; break;
                  case "discard": handleUnknown = HandleUnknown.Discard; break;
                  case "implementation": handleUnknown = HandleUnknown.Implementation; break;
                  default: handleUnknown = HandleUnknown.Preserve; break;
                }
              }
              else
                throw new System.Xml.Schema.XmlSchemaException(Properties.Resources.ImportError_Data_HandleUnknownMissing);

              System.Xml.XmlDocument dataDoc = new System.Xml.XmlDocument();
              // The inner content must form a well-formed document with one root element, or
              // `LoadXml` throws and the whole file is rejected.
              dataDoc.LoadXml(((System.Xml.XmlElement)n).InnerXml);

              // The handling mode is passed on as the enum member's name, for example "Discard".
              addData.Add(new LocalData(name, Enum.GetName(typeof(HandleUnknown), handleUnknown), dataDoc));
            }

          _addData = addData.ToArray();
        }

        // The project info object is added when any autogenerate flag is set or the stored
        // structure mentions the project info object's guid.
        string data = string.Empty;
        bool projectstructureSet = false;
        if (_data.TryGetValue("http://www.3s-software.com/plcopenxml/projectstructure", out data))
        {
          if (data.IndexOf("11c0fc3a-9bcf-4dd8-ac38-efb93363e521") > 0)
            projectstructureSet = true;
        }

        if (_contentHeader != null)
          if ((_contentHeader.AutogenerateLibraryInfoFunctions || _contentHeader.AutogenerateProjectInfoFunctions || _contentHeader.AutogeneratePropertyAccessorFunctions) | projectstructureSet)
            objects.Add(new ProjectInfoPLCopenXMLImportObject(_contentHeader));

        _objects = objects != null ? objects.ToArray() : null;
      }

      public IPLCopenXMLFileHeader FileHeader
      {
        get { return _fileHeader; }
      }

      public IPLCopenXMLContentHeader ContentHeader
      {
        get { return _contentHeader; }
      }

      public IPLCopenXMLImportObject[] Objects
      {
        get { return _objects; }
      }      

    /// <summary>
    /// Returns null for names not present in the file's `addData`; `Import` treats null and empty
    /// alike.
    /// </summary>
    public string GetDataElement(string stName)
    {
      string retVal;
      _data.TryGetValue(stName, out retVal);

      return retVal;
    }

    public IData[] AddData
    {
      get { return _addData; }
    }
  }

  /// <summary>
  /// This class represents the file header of an imported IEC 61131-3 document.
  /// </summary>
  class PLCopenXMLFileHeader : IPLCopenXMLFileHeader
  {
    /// <summary>
    /// Set once in the constructor and only read afterwards. Optional attributes that are absent
    /// stay null, unlike present but empty ones.
    /// </summary>
    private string _stCompanyName;
    private string _stCompanyURL;
    private string _stProductName;
    private string _stProductVersion;
    private string _stProductRelease;
    private System.DateTime _creationDateTime;
    private string _stContentDescription;

    /// <summary>
    /// Throws `XmlSchemaException` if any of companyName, productName, productVersion or
    /// creationDateTime is missing. The optional attributes are read as null when absent.
    /// </summary>
    internal PLCopenXMLFileHeader(System.Xml.XmlElement element)
    {
      System.Diagnostics.Debug.Assert(element != null);

      if (!element.HasAttribute("companyName"))
        throw new System.Xml.Schema.XmlSchemaException(Properties.Resources.ImportError_CompanyNameMissing);
      if (!element.HasAttribute("productName"))
        throw new System.Xml.Schema.XmlSchemaException(Properties.Resources.ImportError_ProductNameMissing);
      if (!element.HasAttribute("productVersion"))
        throw new System.Xml.Schema.XmlSchemaException(Properties.Resources.ImportError_ProductVersionMissing);
      if (!element.HasAttribute("creationDateTime"))
        throw new System.Xml.Schema.XmlSchemaException(Properties.Resources.ImportError_CreationDateTimeMissing);

      _stCompanyName = element.GetAttribute("companyName");
      _stCompanyURL = element.HasAttribute("companyURL") ? element.GetAttribute("companyURL") : null;
      _stProductName = element.GetAttribute("productName");
      _stProductVersion = element.GetAttribute("productVersion");
      _stProductRelease = element.HasAttribute("productRelease") ? element.GetAttribute("productRelease") : null;
      try
      {
        // Parsed as an XML Schema dateTime with Unspecified kind. A malformed value is rethrown as
        // a schema error that wraps the parse exception.
        _creationDateTime = System.Xml.XmlConvert.ToDateTime(element.GetAttribute("creationDateTime"), System.Xml.XmlDateTimeSerializationMode.Unspecified);
      }
      catch (Exception e)
      {
        throw new System.Xml.Schema.XmlSchemaException(Properties.Resources.ImportError_CreationDateTimeMalformed, e);
      }
      _stContentDescription = element.HasAttribute("contentDescription") ? element.GetAttribute("contentDescription") : null;
    }

    public string CompanyName
    {
      get { return _stCompanyName; }
    }

    public string CompanyURL
    {
      get { return _stCompanyURL; }
    }

    public string ProductName
    {
      get { return _stProductName; }
    }

    public string ProductVersion
    {
      get { return _stProductVersion; }
    }

    public string ProductRelease
    {
      get { return _stProductRelease; }
    }

    public System.DateTime CreationDateTime
    {
      get { return _creationDateTime; }
    }

    public string ContentDescription
    {
      get { return _stContentDescription; }
    }
  }

 
}
