/*
 * Imports a "Libraries" element of a PLCopenXML document into a project. Import reads each direct
 * "Library" child into a name, namespace, boolean flags, placeholder data and literal parameters,
 * then adds it to the library manager object under the parent, finding or creating that object
 * first. Names starting with "#" become placeholder libraries and other names become standard
 * libraries; an entry that already exists is skipped. Import then looks for an ILibManObject11
 * under the parent to apply addData, parameter lists and placeholder redirections, or creates a
 * new manager object with addData alone if none is found. The factory and name are static and set
 * once in the static constructor.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Xml;
using System.Xml.Schema;
using PELTELOR.ElreVia.PLCopenXML.Properties;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.UndoManager;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.PLCopenXML
{
  // Custom-Support object for Document type "Libraries"

  internal class LibrariesPLCopenXMLImportObject : AbstractPLCopenXMLImportObject
  {
    /// <summary>
    /// Set from the factory's name in the static constructor; returned by Name and used as the
    /// object name whenever a new library manager object is added.
    /// </summary>
    private static String s_stName;                                 // String of the Custom-Support object
    private static readonly IObjectFactory s_objectFactory;         // Currently associated object factory    
    /// <summary>
    /// Resolver GUID used when a placeholder gives no ResolverGuid attribute; it is also the only
    /// resolver accepted for placeholder items that lack IPlaceholderLibManItem2.
    /// </summary>
    private static readonly Guid GUID_PLACEHOLDERRESOLUTION = new Guid("{b303f5ce-75ff-4668-a777-7da8debb449c}");
    
    static LibrariesPLCopenXMLImportObject()
    {
      // The factory must be found here, because its Name is read on the next line.
      s_objectFactory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(new Guid("{0D8EDE18-D6B2-4ca1-B541-41D7623886A8}"));    // Application Object-Factory
      s_stName = s_objectFactory.Name;
    }

    // The document type is represented by a corresponding element
    // RootElement references this element of the parent
    internal LibrariesPLCopenXMLImportObject(IPLCopenXMLImportObject parent, XmlElement rootElement) : base(parent, rootElement) { }

    /// <summary>
    /// Reports no child import objects, since Import processes the "Library" elements itself.
    /// </summary>
    public override IPLCopenXMLImportObject[] Children
    {
      get
      {
        IPLCopenXMLImportObject[] result = { };
        return result;
      }
    }

    public override PLCopenXMLObjectType Type
    {
      get { return PLCopenXMLObjectType.Libraries; }
    }

    public override String Name
    {
      get { return s_stName; }
    }
    
    // Import routines

    // Whole XML document has been loaded into DOM structure. Now go and import it!
    public override Guid Import(int nProjectHandle, Guid parentObjectGuid, IPLCopenXMLImportReporter reporter)
    {
      // Only element children named exactly "Library" are processed; text, comments and other
      // elements are ignored.
      foreach(XmlNode node in RootElement.ChildNodes)
      {
        if (XmlNodeType.Element == node.NodeType && "Library"==node.Name)
        {
          XmlElement childElement = (XmlElement) node;
          // Name and Namespace are mandatory. A missing one throws and ends the whole import,
          // while libraries added from earlier elements stay in place.
          if (!childElement.HasAttribute("Name"))
            throw new XmlSchemaException(PELTELOR.ElreVia.PLCopenXML.Properties.Resources.ImportError_Library_NameMissing);
          String stName = childElement.GetAttribute("Name");
          if (!childElement.HasAttribute("Namespace"))
            throw new XmlSchemaException(PELTELOR.ElreVia.PLCopenXML.Properties.Resources.ImportError_Library_NamespaceMissing);
          String stNamespace = childElement.GetAttribute("Namespace");
          // An absent flag defaults to false, but a value that is present and malformed throws.
          bool bHideWhenReferencedAsDependency = GetBoolAttribute(childElement, "HideWhenReferencedAsDependency", PELTELOR.ElreVia.PLCopenXML.Properties.Resources.ImportError_Library_HideWhenReferencedAsDependencyMalformed);
          bool bPublishSymbolsInContainer = GetBoolAttribute(childElement, "PublishSymbolsInContainer", PELTELOR.ElreVia.PLCopenXML.Properties.Resources.ImportError_Library_PublishSymbolsInContainerMalformed);
          bool bSystemLibrary = GetBoolAttribute(childElement, "SystemLibrary", PELTELOR.ElreVia.PLCopenXML.Properties.Resources.ImportError_Library_SystemLibraryMalformed);
          bool bLinkAllContent = GetBoolAttribute(childElement, "LinkAllContent", PELTELOR.ElreVia.PLCopenXML.Properties.Resources.ImportError_Library_LinkAllContentMalformed);
          String stDefaultResolution;
          Guid resolverGuid;
          // Must run before LibraryProperties is built, because it supplies DefaultResolution and
          // ResolverGuid for "#" names and defaults for all other names.
          ImportPlaceholder(childElement, stName, out stDefaultResolution, out resolverGuid);
          LDictionary<String, IExpression> parameters = new LDictionary<String, IExpression>();
          ImportLibraryParameters(childElement, parameters);
          LibraryProperties libProperties = new LibraryProperties
          {
            HideWhenReferencedAsDependency=bHideWhenReferencedAsDependency,
            PublishSymbolsInContainer=bPublishSymbolsInContainer,
            SystemLibrary=bSystemLibrary,
            DefaultResolution=stDefaultResolution,
            ResolverGuid=resolverGuid,
            LinkAll = bLinkAllContent
          };
          // Each library is added on its own, so FindOrCreateLibMan runs once per Library element.
          AddLibrary(nProjectHandle, parentObjectGuid, stName, stNamespace, libProperties, parameters);
        }
      }
      Guid guid = Guid.Empty;
      // Go through possibly created LMO and check/test whether this is a LMO for us
      foreach (Guid lmoguid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
      {
        IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, lmoguid);
        // Only ILibManObject11 counts here, while FindOrCreateLibMan accepts any ILibManObject. A
        // manager object without interface 11 leaves guid empty, and a new one is then created
        // below.
        if (typeof(ILibManObject11).IsAssignableFrom(metaObjectStub.ObjectType))    // A LMO is found
        {
          if (metaObjectStub.ParentObjectGuid == parentObjectGuid)    // This belongs to us
          {
            IMetaObject mo=null;
            try
            {
              mo = APEnvironment.ObjectMgr.GetObjectToModify(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid);
              // The casts to ILibManObject11 and ILibManObject5 throw if the object lacks these
              // interfaces.
              AbstractPLCopenXMLImportObject.ReadCustomerAddData(this.RootElement["addData"], mo.Object, this.Type, reporter);
              ReadParameterLists((ILibManObject11)mo.Object);
              ReadPlaceholderRedirections((ILibManObject5)mo.Object);
            }
            finally
            {
              // Runs even if reading addData, parameters or redirections throws, so the object
              // obtained for modification is always passed back to SetObject.
              APEnvironment.ObjectMgr.SetObject(mo, true, null);
            }
            guid = lmoguid;     // Stop after the first LMO found          
            break;
          }
        }
      }
      // A newly created manager object receives only addData; LibraryParameters and
      // PlaceholderRedirections are not read for it.
      if (guid == Guid.Empty)   // not found or not to be added? =>> create new one
      {
        ILibManObject lmo = APEnvironment.CreateLibManObject();
        AbstractPLCopenXMLImportObject.ReadCustomerAddData(this.RootElement["addData"], lmo, this.Type, reporter);
        //Add Libraries
        APEnvironment.ObjectMgr.AddObject(nProjectHandle, parentObjectGuid, Guid.NewGuid(), lmo, s_stName, -1);   // save new created LMO
      }
      
      // Returns Guid.Empty whether a manager object was found or created.
      return Guid.Empty;
    }

    /// <summary>
    /// Writes into the dictionary it is given rather than a copy, so ReadParameterLists can pass a
    /// library's live parameter dictionary. A missing or empty Value is skipped. Values are parsed
    /// as one operand and kept only if the result is a literal expression; any other result is
    /// dropped without error. If a parameter name repeats, the later value wins.
    /// </summary>
    private static void ImportLibraryParameters(XmlElement childElement, IDictionary<String, IExpression> parameters)
    {
      if (childElement["Parameters"] == null)
      {
        return; // no parameter defined
      }
      foreach (XmlNode parameterNode in childElement["Parameters"].ChildNodes)
      {
        if (parameterNode.Name == "Parameter" && parameterNode.NodeType == XmlNodeType.Element)
        {
          XmlElement parameterElement = (XmlElement)parameterNode;
          if (!parameterElement.HasAttribute("Name"))
          {
            throw new XmlSchemaException("ImportError_Parameter_NameMissing");
          }
          String stParamName = parameterElement.GetAttribute("Name");
          String stParamValue = parameterElement.GetAttribute("Value");
          if (!string.IsNullOrEmpty(stParamValue))
          {
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stParamValue, false, false, false, false);
            IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
            IExpression parsingResult = parser.ParseOperand();
            if (parsingResult is ILiteralExpression)
            {
              parameters[stParamName] = parsingResult;
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns the GUID of the first ILibManObject whose parent is parentObjectGuid. If there is
    /// none, it adds a new one and returns the GUID that AddObject gives back.
    /// </summary>
    private static Guid FindOrCreateLibMan(int nProjectHandle, Guid parentObjectGuid)
    {
      Guid resultGuid = Guid.Empty;
      // Go through possibly created LMO and check/test whether this is a LMO for us
      foreach (Guid lmoguid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
      {
        IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, lmoguid);
        if (typeof (ILibManObject).IsAssignableFrom(metaObjectStub.ObjectType))    // A LMO is found
        {
          if (metaObjectStub.ParentObjectGuid == parentObjectGuid)    // This belongs to us
          {
            resultGuid = lmoguid;     // Stop after the first LMO found
            break;
          }
        }
      }
      if (resultGuid == Guid.Empty)   // not found or not to be added? =>> create new one
      {
        ILibManObject lmo = APEnvironment.CreateLibManObject();
        resultGuid = APEnvironment.ObjectMgr.AddObject(nProjectHandle, parentObjectGuid, Guid.NewGuid(), lmo, s_stName, -1);   // save new created LMO
      }
      return resultGuid;
    }

    private static void AddLibrary(int nProjectHandle, Guid parentObjectGuid, String stName, String stNamespace, LibraryProperties libProperties, IDictionary<String, IExpression> parameters)
    {
      Guid lmoGuid = FindOrCreateLibMan(nProjectHandle, parentObjectGuid);
      // A leading "#" marks a placeholder; AddPlaceholderLibrary strips it when creating the item.
      if (stName.StartsWith("#"))    // Placeholder-Library
      {
        AddPlaceholderLibrary(nProjectHandle, stName, stNamespace, libProperties, parameters, lmoGuid);
        return;
      }
      AddStandardLibrary(nProjectHandle, stName, stNamespace, libProperties, parameters, lmoGuid);
    }

    /// <summary>
    /// Does nothing if any existing library name matches case-insensitively; for example, "Util" is
    /// skipped when "util" is present. Otherwise it creates a managed item, applies namespace and
    /// properties, then adds it. If ValidateLibraryProperties throws, the item is never added, yet
    /// the finally block still writes the object back.
    /// </summary>
    private static void AddStandardLibrary(int nProjectHandle, string stName, string stNamespace, LibraryProperties libProperties, IDictionary<String, IExpression> parameters, Guid lmoGuid)
    {
      IMetaObject readMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, lmoGuid);
      ILibManObject existingLmo = (readMetaObject!=null) ? readMetaObject.Object as ILibManObject : null;
      if (existingLmo != null)
      {
        foreach (ILibManItem existingLib in existingLmo.GetAllLibraries(false))
        {
          if (String.Compare(existingLib.Name, stName, StringComparison.OrdinalIgnoreCase) == 0)
          {
            return;
          }
        }
      }
      try
      {
        ILibManObject3 lmo3;
        // readMetaObject is replaced by the modifiable object only if this call succeeds. If it
        // throws, the read-only object remains, and the IsToModify check keeps SetObject from
        // being called on it.
        readMetaObject = GetLibManObjectsModifiableMetaObject(nProjectHandle, lmoGuid, out lmo3);
        ILibManItem lmi = lmo3.CreateManagedLibManItem(stName, -1);
        lmi.Namespace = stNamespace;
        ValidateLibraryProperties(libProperties, parameters, readMetaObject.Object as ILibManObject, lmi);
        lmo3.Add(lmi);
      }
      finally
      {
        if (readMetaObject != null && readMetaObject.IsToModify)
        {
          APEnvironment.ObjectMgr.SetObject(readMetaObject, true, null);
        }
      }
    }

    /// <summary>
    /// Skips the entry when ExistsLibrary reports a match by placeholder name and resolver. If the
    /// created item is not an IPlaceholderLibManItem, nothing is added and no error is raised.
    /// </summary>
    private static void AddPlaceholderLibrary(int nProjectHandle, string stName, string stNamespace, LibraryProperties libProperties, IDictionary<String, IExpression> parameters, Guid lmoGuid)
    {
      IMetaObject readMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, lmoGuid);
      ILibManObject existingLmo = (readMetaObject != null) ? readMetaObject.Object as ILibManObject : null;
      if (ExistsLibrary(stName, libProperties, existingLmo))
      {
        return;
      }
      try
      {
        ILibManObject3 lmo3;
        readMetaObject = GetLibManObjectsModifiableMetaObject(nProjectHandle, lmoGuid, out lmo3);
        var placeholderLibManItem = lmo3.CreatePlaceholderLibManItem(stName.Substring(1), libProperties.DefaultResolution, -1) as IPlaceholderLibManItem;
        if (placeholderLibManItem != null)
        {
          placeholderLibManItem.Namespace = stNamespace;
          ValidateLibraryProperties(libProperties, parameters, readMetaObject.Object as ILibManObject, placeholderLibManItem);
          IPlaceholderLibManItem2 lmi2 = placeholderLibManItem as IPlaceholderLibManItem2;
          if (lmi2 != null)
          {
            lmi2.ResolverGuid = libProperties.ResolverGuid;
          }
          else if (libProperties.ResolverGuid != GUID_PLACEHOLDERRESOLUTION)
          {
            throw new NotSupportedException("Specifying a resolver GUID requires at least IPlaceholderLibManItem2.");
          }
          lmo3.Add(placeholderLibManItem);
        }
      }
      finally
      {
          if (readMetaObject != null && readMetaObject.IsToModify)
          {
              APEnvironment.ObjectMgr.SetObject(readMetaObject, true, null);
          }
      }
    }

    /// <summary>
    /// Returns the meta object opened for modification and its ILibManObject3 view through lmo3. If
    /// the object lacks ILibManObject3, it throws and leaves lmo3 null.
    /// </summary>
    private static IMetaObject GetLibManObjectsModifiableMetaObject(int nProjectHandle, Guid lmoGuid, out ILibManObject3 lmo3)
    {
      lmo3 = null;
      IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, lmoGuid);
      ILibManObject3 _lmo3 = metaObject.Object as ILibManObject3;
      if (_lmo3 != null)
      {
        lmo3 = _lmo3;
        return metaObject;
      }
      throw new NotSupportedException("This operation requires ILibManObject3.");
    }

    /// <summary>
    /// Drops the leading "#" from stName and compares it case-insensitively with each placeholder's
    /// name. A match without IPlaceholderLibManItem2 counts as existing whatever the resolver. With
    /// that interface, the resolver GUIDs must also be equal: importing "#Foo" with another
    /// resolver while "#foo" exists with the default one is not a match, so a second placeholder is
    /// added.
    /// </summary>
    private static bool ExistsLibrary(string stName, LibraryProperties libProperties, ILibManObject lmo)
    {
      if (lmo == null)
      {
        return false;
      }
      string name = stName.Substring(1);
      foreach (ILibManItem lmi in lmo.GetAllLibraries(false))
      {
        IPlaceholderLibManItem placeholderLmi = lmi as IPlaceholderLibManItem;
        if (placeholderLmi != null && String.Compare(placeholderLmi.PlaceholderName, name, StringComparison.OrdinalIgnoreCase) == 0)
        {
          IPlaceholderLibManItem2 lmi2 = placeholderLmi as IPlaceholderLibManItem2;
          if (lmi2 == null
           || lmi2.ResolverGuid == libProperties.ResolverGuid)
          {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Each property group is written only if the item implements the matching interface. Without
    /// that interface, a false value is tolerated and a true value throws NotSupportedException.
    /// Parameters are written into the dictionary that ILibManObject11.GetParameterValues returns
    /// for the item's name. If that dictionary is unavailable and parameters is non-empty, the
    /// method throws.
    /// </summary>
    private static void ValidateLibraryProperties(LibraryProperties libProperties, IDictionary<String, IExpression> parameters, ILibManObject lmo, ILibManItem lmi)
    {
      IExtendedLibManItemAttributes attributes = lmi as IExtendedLibManItemAttributes;
      if (attributes != null)
      {
        attributes.HideWhenReferencedAsDependency = libProperties.HideWhenReferencedAsDependency;
        attributes.PublishSymbolsInContainer = libProperties.PublishSymbolsInContainer;
      }
      else if (libProperties.HideWhenReferencedAsDependency || libProperties.PublishSymbolsInContainer)
      {
        throw new NotSupportedException("Setting 'HideWhenReferencedAsDependency' or 'PublishSymbolsInContainer' requires at least IExtendedLibManItemAttributes.");
      }
      IExtendedLibManItemAttributes2 attributes2 = lmi as IExtendedLibManItemAttributes2;
      if (attributes2 != null)
      {
        attributes2.SystemLibrary = libProperties.SystemLibrary;
      }
      else if (libProperties.SystemLibrary)
      {
        throw new NotSupportedException("Adding a library as system library requires at least IExtendedLibManItemAttributes2.");
      }
      IExtendedLibManItemAttributes3 attributes3 = lmi as IExtendedLibManItemAttributes3;
      if (attributes3 != null)
      {
        attributes3.LinkAllContent = libProperties.LinkAll;
      }
      else if (libProperties.LinkAll)
      {
        throw new NotSupportedException("Link all requires at least IExtendedLibManAttributes3.");
      }
      Dictionary<String, IExpression> existingValues = (lmo as ILibManObject11)?.GetParameterValues(lmi.Name);
      if (existingValues != null && parameters != null)
      {
        foreach (KeyValuePair<string, IExpression> parameter in parameters)
        {
          existingValues[parameter.Key] = parameter.Value;
        }
      }
      else if (parameters != null && parameters.Count > 0)
      {
        throw new NotSupportedException("Parameters require at least ILibManItem3.");
      }
    }

    protected override IObjectFactory ObjectFactory
    {
      get { return s_objectFactory; }
    }

    // Returns whether this PLCopenObject can be child in the tree hierarchy
    // Parent is null for a root node
    public override bool AcceptsParentObject(IObject obj)
    {
      // Accepts a null parent, meaning a root node, or an application object as the parent.
      return (obj == null) || (obj is PELTELOR.ElreVia.ApplicationObject.IApplicationObject);
    }
    
    /// <summary>
    /// Each "ParameterList" needs a LibraryId and merges its nested Parameters into the dictionary
    /// GetParameterValues returns for that id, overwriting values with the same name.
    /// </summary>
    private void ReadParameterLists(ILibManObject11 lmo11)
    {
      XmlElement parameterListElement = this.RootElement["LibraryParameters"];
      if (parameterListElement == null)
      {
        return;
      }
      foreach (XmlNode node in parameterListElement.ChildNodes)
      {
        if (XmlNodeType.Element == node.NodeType && "ParameterList"==node.Name)
        {
          XmlElement childElement = (XmlElement) node;
          String libraryId = GetStringAttribute(childElement, "LibraryId", "ImportError_ParameterList_LibraryIdMissing");
          Dictionary<string, IExpression> parameters = lmo11.GetParameterValues(libraryId);
          ImportLibraryParameters(childElement, parameters);
        }
      }
    }

    /// <summary>
    /// Each "PlaceholderRedirection" requires both Placeholder and Redirection, otherwise it
    /// throws. The whole section is skipped if the manager object has no redirection object.
    /// </summary>
    private void ReadPlaceholderRedirections(ILibManObject5 lmo5)
    {
      XmlElement parameterListElement = this.RootElement["PlaceholderRedirections"];
      if (parameterListElement == null)
      {
        return;
      }
      IPlaceholderRedirection redirection = lmo5.PlaceholderRedirection;
      if (redirection == null)
      {
        return;
      }
      foreach (XmlNode node in parameterListElement.ChildNodes)
      {
        if (XmlNodeType.Element == node.NodeType && "PlaceholderRedirection" == node.Name)
        {
          XmlElement childElement = (XmlElement)node;
          String stPlaceholder = GetStringAttribute(childElement, "Placeholder", "ImportError_PlaceholderRedirections_PlaceholderMissing");
          String stRedirection = GetStringAttribute(childElement, "Redirection", "ImportError_PlaceholderRedirections_RedirectionMissing");
          redirection.SetRedirectedPlaceholderResolution(stPlaceholder, stRedirection);
        }
      }
    }

    /// <summary>
    /// Returns the attribute value, including an empty one, and throws only when the attribute is
    /// absent.
    /// </summary>
    private static String GetStringAttribute(XmlElement childElement, String stAttribute, String stErrMessage)
    {
      if (childElement.HasAttribute(stAttribute))
      {
        return childElement.GetAttribute(stAttribute);
      }
      throw new XmlSchemaException(stErrMessage);
    }

    /// <summary>
    /// XmlConvert.ToBoolean accepts "true", "false", "1" and "0"; for example, "yes" fails and is
    /// rethrown as XmlSchemaException with the given message. An absent attribute yields false.
    /// </summary>
    private static bool GetBoolAttribute(XmlElement childElement, String stAttribute, String stErrMessage)
    {
      bool result = false;
      try
      {
        if (childElement.HasAttribute(stAttribute))
        {
          result = XmlConvert.ToBoolean(childElement.GetAttribute(stAttribute));
        }
      }
      catch
      {
        throw new XmlSchemaException(stErrMessage);
      }
      return result;
    }
    
    /// <summary>
    /// For names without "#", the outputs stay at their defaults: null resolution and
    /// GUID_PLACEHOLDERRESOLUTION. For "#" names, DefaultResolution is mandatory, and ResolverGuid
    /// is optional but must parse as a GUID if present.
    /// </summary>
    private static void ImportPlaceholder(XmlElement childElement, String stName, out String stDefaultResolution, out Guid resolverGuid)
    {
      bool isPlaceholder = stName.StartsWith("#");
      stDefaultResolution = null;
      resolverGuid = GUID_PLACEHOLDERRESOLUTION;
      if (isPlaceholder)
      {
        if (!childElement.HasAttribute("DefaultResolution"))
        {
          throw new XmlSchemaException(PELTELOR.ElreVia.PLCopenXML.Properties.Resources.ImportError_Library_DefaultResolutionMissing);
        }
        stDefaultResolution = childElement.GetAttribute("DefaultResolution");
        try
        {
          if (childElement.HasAttribute("ResolverGuid"))
          {
            resolverGuid = new Guid(childElement.GetAttribute("ResolverGuid"));
          }
        }
        catch
        {
          throw new XmlSchemaException(PELTELOR.ElreVia.PLCopenXML.Properties.Resources.ImportError_Library_ResolverGuidMalformed);
        }
      }
    }
  }
}
