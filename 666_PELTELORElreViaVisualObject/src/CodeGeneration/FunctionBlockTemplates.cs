/*
 * Builds four empty function block templates from embedded XML resources, caches them, and hands
 * out renamed duplicates of them, so a visu, visu light, dialog or input handling block needs no
 * fresh XML analysis each time it is declared. Each Create method first calls
 * FillTemplatesIfNecessary, which rebuilds all four templates if any is null or if the language
 * model version or compiler version differs from the one recorded at the last fill. The visu
 * resource is read one interface at a time: the interface name picks the target template, and its
 * inheritance, methods and properties nodes are parsed into that template. After that pass the
 * dialog template also gets copies of the visu members. A library identifier change clears the
 * cached templates so the next request rebuilds them, and input method names can be read from the
 * XML alone when no template exists yet.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Xml;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
  // a static class, holding FunctionBlocks for the two relevant templates: visutargetvisu and dialog.
  // These are usefull to avoid needed the same analysis whenever a visu or a dialog is declared, but instead
  // clone the respective template
  internal static class FunctionBlockTemplates
  {
    /// <summary>
    /// The static constructor runs once, before the class is first used, so the handler is
    /// subscribed a single time.
    /// </summary>
    static FunctionBlockTemplates ()
    {
      LibraryIdentifiersFactory.LibraryIdentifersChanged += OnLibraryIdentsChanged;
    }

    internal static void AddVisualInterfaceAttributes (FunctionBlock fb, string stInterface)
    {
      var scanner = APEnvironment.LanguageModelMgr.CreateScanner (stInterface, false, false, true, false);
      IToken token = null;
      while (scanner.GetNext (out token) == TokenType.Pragma)
      {
        string[] pragmaStringSplit = scanner.GetPragma (token).Split ('\'');
        if (pragmaStringSplit.Length == 3)
          fb.AddAttribute (pragmaStringSplit[1]);
        else if (pragmaStringSplit.Length == 5)
          fb.AddAttribute (pragmaStringSplit[1], pragmaStringSplit[3]);
      }
    }

    #region helper methods for resetting

    /// <summary>
    /// Clearing the four templates is enough to force a rebuild, because FillTemplatesIfNecessary
    /// refills whenever any of them is null. The recorded versions and the input method name
    /// fallback are left as they are.
    /// </summary>
    static void OnLibraryIdentsChanged (object sender, EventArgs e)
    {
      // invaldiate all templates so that they are compiled again with the new library identifers
      s_EmptyInputsTemplate = null;
      s_EmptyDialogTemplate = null;
      s_EmptyVisuTemplate = null;
      s_EmptyVisuLightTemplate = null;
    }

    #endregion

    #region methods handling generation of templates

    /// <summary>
    /// bVisuLight picks the visu light template over the full visu template. The same fill pass
    /// builds both.
    /// </summary>
    internal static FunctionBlock CreateVisuFb (ILanguageModelBuilder3 lmBuilder, string name, GenericFbDescription desc,
                                                Guid messageGuid, Guid objectGuid, MajorLanguageModelVersion version, bool bVisuLight)
    {
      FillTemplatesIfNecessary (lmBuilder, version);
      if (bVisuLight)
        Debug.Assert (s_EmptyVisuLightTemplate != null, "s_EmptyVisuLightTemplate != null");
      else
        Debug.Assert (s_EmptyVisuTemplate != null, "s_EmptyVisuTemplate != null");
      return CreateFBFromTemplate (lmBuilder, (bVisuLight) ? s_EmptyVisuLightTemplate : s_EmptyVisuTemplate,
                                   name, desc, messageGuid, objectGuid, version);
    }

    /// <summary>
    /// The dialog template already holds the dialog interface members plus copies of the visu
    /// members, added in FillVisuAndDialogTemplates.
    /// </summary>
    internal static FunctionBlock CreateVisuDialogFb (ILanguageModelBuilder3 lmBuilder, string name, GenericFbDescription desc,
                                                      Guid messageGuid, Guid objectGuid, MajorLanguageModelVersion version)
    {
      FillTemplatesIfNecessary (lmBuilder, version);
      Debug.Assert (s_EmptyDialogTemplate != null, "s_EmptyVisuTemplate != null");
      return CreateFBFromTemplate (lmBuilder, s_EmptyDialogTemplate, name, desc, messageGuid, objectGuid, version);
    }

    /// <summary>
    /// The input template comes from a separate resource but is rebuilt by the same
    /// FillTemplatesIfNecessary check as the others.
    /// </summary>
    internal static FunctionBlock CreateVisuInputsFb (ILanguageModelBuilder3 lmBuilder, string name, GenericFbDescription desc,
                                                      Guid messageGuid, Guid objectGuid, MajorLanguageModelVersion version)
    {
      FillTemplatesIfNecessary (lmBuilder, version);
      Debug.Assert (s_EmptyInputsTemplate != null, "s_EmptyInputsTemplate != null");
      return CreateFBFromTemplate (lmBuilder, s_EmptyInputsTemplate, name, desc, messageGuid, objectGuid, version);
    }

    #region Additional Accessors

    /// <summary>
    /// Does not fill anything. A Create method must have run since the last library identifier
    /// change; otherwise the assert fires in debug builds and null is returned in release builds.
    /// </summary>
    internal static InputHandlingFunctionBlockTemplate InputHandlingTemplate
    {
      get
      {
        Debug.Assert (s_EmptyInputsTemplate != null, "s_EmptyInputsTemplate != null");
        return s_EmptyInputsTemplate;
      }
    }

    /// <summary>
    /// Looks up names in three steps: the built input template if it exists, then the cached
    /// fallback list, and only then a names-only parse of the XML. The last step needs no language
    /// model builder.
    /// </summary>
    internal static IEnumerable<string> GetAllInputMethodNames ()
    {
      if (s_EmptyInputsTemplate != null)
        return Fun.Map (m => m.Name, s_EmptyInputsTemplate.Methods);

      if (s_inputMethodNamesFallback != null)
        return s_inputMethodNamesFallback;

      FillInputMethods (); // use fallback, fill it
      return s_inputMethodNamesFallback;
    }

    #endregion

    #endregion

    #region private implementation

    /// <summary>
    /// A null template means it was never built or was cleared by OnLibraryIdentsChanged; either
    /// case triggers a full refill.
    /// </summary>
    private static FunctionBlock s_EmptyVisuTemplate = null;
    private static FunctionBlock s_EmptyVisuLightTemplate = null;
    private static FunctionBlock s_EmptyDialogTemplate = null;
    private static InputHandlingFunctionBlockTemplate s_EmptyInputsTemplate = null;

    /// <summary>
    /// The compiler version that was used to fill the templates
    /// </summary>
    static Version s_TemplatesCompilerVersion = null;
    /// <summary>
    /// Filled lazily, a single time, by FillInputMethods and then reused; it is only consulted
    /// while the input template is null.
    /// </summary>
    static IEnumerable<string> s_inputMethodNamesFallback = null;

    /// <summary>
    /// Remember the version that was used to fill the templates
    /// </summary>
    private static MajorLanguageModelVersion s_curVersion = MajorLanguageModelVersion.Version_1;

    /// <summary>
    /// Clone a functionblock and replaces its name, languageModelguid, methodguids, attribuites ect.
    /// </summary>
    /// <param name="lmBuilder"></param>
    /// <param name="template"></param>
    /// <param name="name"></param>
    /// <param name="desc"></param>
    /// <param name="messageGuid"></param>
    /// <param name="objectGuid"></param>
    /// <param name="version"></param>
    /// <returns></returns>
    private static FunctionBlock CreateFBFromTemplate (ILanguageModelBuilder3 lmBuilder, FunctionBlock template, string name,
                                                       GenericFbDescription desc, Guid messageGuid, Guid objectGuid,
                                                       MajorLanguageModelVersion version)
    {
      // The template is only asserted, not checked, because the callers fill it just before this
      // call.
      if (lmBuilder == null)
        throw new ArgumentNullException ("lmBuilder");
      if (name == null)
        throw new ArgumentNullException ("name");
      if (desc == null)
        throw new ArgumentNullException ("desc");
      Debug.Assert (template != null, "template != null");

      // Works on a duplicate so that renaming and re-guiding never change the cached template
      // shared by all later calls.
      FunctionBlock fb = (FunctionBlock)template.Duplicate (lmBuilder);
      fb.Name = name;
      fb.MessageGuid = messageGuid;
      fb.LanguageModelGuid = desc.FbGuid;

      // A method's guid is looked up in desc by method name. If it is missing, a version 5
      // name-based UUID is derived from the plugin guid, objectGuid and the method name and stored
      // back into desc. This way the same objectGuid always yields the same guid, and desc keeps
      // it for later calls.
      foreach (Method m in fb.Methods)
      {
        m.MessageGuid = messageGuid;
        if (desc.Methods[m.Name] == null) // generate a new guid
          desc.Methods[m.Name] = GuidHelper.CreateNameBasedGuid (Guids.PluginGuid, objectGuid, m.Name, GuidHelper.UUIDVersion.Version5);
        m.LanguageModelGuid = (Guid)desc.Methods[m.Name];
      }
      // Properties get their guids the same way as methods, through desc.Properties.
      foreach (Property p in fb.Properties)
      {
        p.MessageGuid = messageGuid;
        if (desc.Properties[p.Name] == null) // generate a new guid
          desc.Properties[p.Name] = GuidHelper.CreateNameBasedGuid (Guids.PluginGuid, objectGuid, p.Name, GuidHelper.UUIDVersion.Version5);
        p.LanguageModelGuid = (Guid)desc.Properties[p.Name];
      }

      return fb;
    }

    /// <summary>
    /// Example: templates built for Version_1 and then requested with another major version
    /// triggers a refill. So does a change of the compiler version in use, even with all four
    /// templates present.
    /// </summary>
    static void FillTemplatesIfNecessary (ILanguageModelBuilder3 lmBuilder, MajorLanguageModelVersion version)
    {
      if (s_EmptyDialogTemplate == null ||
          s_EmptyInputsTemplate == null ||
          s_EmptyVisuTemplate == null ||
          s_EmptyVisuLightTemplate == null ||
          s_curVersion != version ||
          APEnvironment.CompilerVersionMgr.CompilerVersionToUse () != s_TemplatesCompilerVersion)
        // fill the templates
        FillTemplates (lmBuilder, version);
    }

    /// <summary>
    /// The single fill method
    /// fills the relevant templates
    /// </summary>
    static void FillTemplates (ILanguageModelBuilder3 lmBuilder, MajorLanguageModelVersion version)
    {
      // Visu and dialog are filled before inputs, and both versions are recorded only after both
      // fills. If the visu resource has no template root, the visu fields keep their previous
      // values; when they were null, every later request refills again.
      FillVisuAndDialogTemplates (lmBuilder, version);
      FillVisuInputsTemplate (lmBuilder);

      s_curVersion = version;
      s_TemplatesCompilerVersion = APEnvironment.CompilerVersionMgr.CompilerVersionToUse ();
    }

    static void FillVisuAndDialogTemplates (ILanguageModelBuilder3 lmBuilder, MajorLanguageModelVersion version)
    {
      // The embedded resource stream is disposed by the using block once parsing is done.
      using (Stream stream = Assembly.GetAssembly (typeof (FunctionBlockTemplates)).
                                                        GetManifestResourceStream ("PELTELOR.ElreVia.VisualObject.Resources.IVisualisationMethods.xml"))
      {
        // the idents
        ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers (null);

        XmlDocument xdoc = new XmlDocument ();
        xdoc.Load (stream);

        // The indexer returns the first child element of the document named template. A resource
        // without one leaves the templates untouched.
        XmlElement nodeTemplate = xdoc["template"];
        if (nodeTemplate == null || nodeTemplate.NodeType != XmlNodeType.Element)
          return;

        // general description (name)
        string stDescription = string.Empty;
        string stName = nodeTemplate.GetAttribute ("name");
        if (!string.IsNullOrEmpty (stName))
          stDescription = stName;

        // new instances of the templates
        s_EmptyVisuTemplate = new FunctionBlock (stDescription);
        s_EmptyDialogTemplate = new FunctionBlock (stDescription);
        s_EmptyVisuLightTemplate=new FunctionBlock(stDescription);

        // iterate through interface info nodes
        foreach (XmlElement nodeInterface in nodeTemplate.ChildNodes)
        {
          // Interfaces that need a newer compiler than the one in use add nothing to any template.
          if (CheckForRequiredCompilerVersion (nodeInterface))
            // skip this interface
            continue;

          // Every child of this interface node is added to the single template chosen here from
          // the interface name.
          FunctionBlock template = DetermineActiveTemplate(nodeInterface.GetAttribute ("name"));

          // iterate all data for this interface
          foreach (XmlNode node in nodeInterface.ChildNodes)
            AddMethodOrPropertyOrInterfaceToTemplate (lmBuilder, version, node, template, idents);
        }

        // add the methods and interfaces from visu to the dialog template
        // note the dialog has just a subset of the visu methods, so copying is enough
        AddInterfacesAndMethodsToDialogTemplate (lmBuilder);
      }
    }

    /// <summary>
    /// Uses substring matching, with the dialog check first. A name containing IVisualisationDialog
    /// selects the dialog template, one containing ITargetVisuLight selects the light template, and
    /// any other name selects the full visu template.
    /// </summary>
    private static FunctionBlock DetermineActiveTemplate(string stInterface)
    {
      FunctionBlock fbTempl = null;
      if (stInterface.Contains("IVisualisationDialog"))
        fbTempl = s_EmptyDialogTemplate;
      else if (stInterface.Contains("ITargetVisuLight"))
        fbTempl = s_EmptyVisuLightTemplate;
      else
        fbTempl = s_EmptyVisuTemplate; // Visu interface - not explicitly checked

      return fbTempl;
    }

    /// <summary>
    /// Must run after all interfaces are processed, so the dialog receives every visu method and
    /// property as its own duplicate. Visu interfaces are copied too, except those whose text ends
    /// in .IVisualisation. The light template gets nothing from the visu template.
    /// </summary>
    static void AddInterfacesAndMethodsToDialogTemplate (ILanguageModelBuilder3 lmBuilder)
    {
      foreach (Method method in s_EmptyVisuTemplate.Methods)
        s_EmptyDialogTemplate.AddMethod ((Method)method.Duplicate (lmBuilder));
      foreach (Property property in s_EmptyVisuTemplate.Properties)
        s_EmptyDialogTemplate.AddProperty ((Property)property.Duplicate (lmBuilder));
      foreach (IExpression interfaceExpression in s_EmptyVisuTemplate.ImplementedInterfaces)
      {
        // we dont want to get a visutargetvisu.visualisation in our dialog template
        if (!interfaceExpression.ToString().EndsWith(".IVisualisation"))
          s_EmptyDialogTemplate.AddInterface(interfaceExpression);
      }
    }

    static bool CheckForRequiredCompilerVersion (XmlElement nodeInterface)
    {
      if (nodeInterface.HasAttribute ("requiredCompiler"))
      {
        // check this interface for compilerVersion
        string stRequiredCompilerVersion = nodeInterface.GetAttribute ("requiredCompiler");
        if (string.Empty != stRequiredCompilerVersion &&
            APEnvironment.CompilerVersionMgr.CompilerVersionToUse () < new Version (stRequiredCompilerVersion))
        {
          // skip this interface
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Node names are matched case-insensitively, and elements other than inheritance, methods and
    /// properties are ignored.
    /// </summary>
    static void AddMethodOrPropertyOrInterfaceToTemplate (ILanguageModelBuilder3 lmBuilder, MajorLanguageModelVersion version, XmlNode node,
                                                          FunctionBlock template, ILibraryIdentifiers idents)
    {
      if (node.NodeType != XmlNodeType.Element)
        return; // skip

      // inheritance
      if (string.Compare (node.Name, "inheritance", StringComparison.OrdinalIgnoreCase) == 0)
      {
        AssignInheritance (template, node.InnerText, idents);
        return;
      }

      // methods
      if (string.Compare (node.Name, "methods", StringComparison.OrdinalIgnoreCase) == 0)
      {
        AddMethodsToTemplate (lmBuilder, version, node, template, idents);
        return;
      }

      // properties
      if (string.Compare (node.Name, "properties", StringComparison.OrdinalIgnoreCase) == 0)
      {
        AddPropertiesToTemplate (lmBuilder, version, node, template, idents);
        return;
      }
    }

    /// <summary>
    /// Only method elements count. A method with a majorlmversion attribute is dropped when that
    /// attribute does not allow the requested version. A null result from FromXml adds nothing.
    /// </summary>
    static void AddMethodsToTemplate (ILanguageModelBuilder3 lmBuilder, MajorLanguageModelVersion version, XmlNode node, FunctionBlock template, ILibraryIdentifiers idents)
    {
      foreach (XmlNode nodeMethod in node.ChildNodes)
      {
        if (nodeMethod.NodeType != XmlNodeType.Element ||
            string.Compare (nodeMethod.Name, "method", StringComparison.OrdinalIgnoreCase) != 0)
          continue; // not a method block, skip

        // the version check
        XmlAttribute xmlLanguageModelVersionAttribute = nodeMethod.Attributes["majorlmversion"];
        if (xmlLanguageModelVersionAttribute != null &&
            !LanguageModelUtils.IsMethodAllowedForMajorLMVersion(xmlLanguageModelVersionAttribute, version))
          // this method should be skipped for the language model version we use
          continue; // skip this method

        ResourceXMLMethodInformation mi = ResourceXMLMethodInformation.FromXml(idents, nodeMethod as XmlElement);
        if (mi != null)
          template.AddMethod(MethodInformation2Method(lmBuilder, mi, idents));
      }
    }

    /// <summary>
    /// Uses the same majorlmversion filter and the same XML method information parser as methods,
    /// then builds a Property from the result.
    /// </summary>
    static void AddPropertiesToTemplate (ILanguageModelBuilder3 lmBuilder, MajorLanguageModelVersion version, XmlNode node, FunctionBlock template,
                                         ILibraryIdentifiers idents)
    {
      foreach (XmlNode nodeMethod in node.ChildNodes)
      {
        if (nodeMethod.NodeType != XmlNodeType.Element ||
            string.Compare (nodeMethod.Name, "property", StringComparison.OrdinalIgnoreCase) != 0)
          continue; // not a property block, skip

        // the version check
        XmlAttribute xmlLanguageModelVersionAttribute = nodeMethod.Attributes["majorlmversion"];
        if (xmlLanguageModelVersionAttribute != null &&
            !LanguageModelUtils.IsMethodAllowedForMajorLMVersion(xmlLanguageModelVersionAttribute, version))
          // this property should be skipped for the language model version we use
          continue; // skip this property

        ResourceXMLMethodInformation mi = ResourceXMLMethodInformation.FromXml(idents, nodeMethod as XmlElement);
        if (mi != null)
          template.AddProperty(MethodInformation2Property(lmBuilder, mi, idents));
      }
    }

    /// <summary>
    /// Identifier placeholders in the return type are replaced before parsing. An empty return type
    /// gives a method with a null type.
    /// </summary>
    static Method MethodInformation2Method (ILanguageModelBuilder3 lmBuilder, ResourceXMLMethodInformation mi, ILibraryIdentifiers idents)
    {
      Debug.Assert (mi != null, "mi != null");

      Method m = new Method (mi.MethodName, ParseTypeIf (lmBuilder, LanguageModelUtils.ReplaceXMLTemplateIdentifierPlaceholders(idents, mi.ReturnType)));
      foreach (VarInfo vi in mi.Variables)
        m.DeclareVariable (vi);

      return m;
    }

    /// <summary>
    /// Mirrors MethodInformation2Method, but builds a Property from the parsed type and variables.
    /// </summary>
    static Property MethodInformation2Property (ILanguageModelBuilder3 lmBuilder, ResourceXMLMethodInformation mi, ILibraryIdentifiers idents)
    {
      Debug.Assert (mi != null, "mi != null");

      Property m = new Property (mi.MethodName, ParseTypeIf (lmBuilder, LanguageModelUtils.ReplaceXMLTemplateIdentifierPlaceholders(idents, mi.ReturnType)));
      foreach (VarInfo vi in mi.Variables)
        m.DeclareVariable (vi);

      return m;
    }

    /// <summary>
    /// Rebuilds the input template from the input declaration resource. It handles methods, special
    /// variables and locked variables; other elements are ignored.
    /// </summary>
    static void FillVisuInputsTemplate (ILanguageModelBuilder3 lmBuilder)
    {
      using (Stream stream = Assembly.GetAssembly (typeof (FunctionBlockTemplates)).
                                       GetManifestResourceStream ("PELTELOR.ElreVia.VisualObject.Resources.InputMethodDeclarations.xml"))
      {
        // the idents
        ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers ();

        XmlDocument xdoc = new XmlDocument ();
        xdoc.Load (stream);

        // the root dialog_input node
        XmlElement nodeInputs = xdoc["inputmethods"];

        if (nodeInputs.NodeType == XmlNodeType.Element)
        {
          // a new instances of the input template
          s_EmptyInputsTemplate = new InputHandlingFunctionBlockTemplate ("notrelevant");

          // iterate through interface info nodes
          foreach (XmlNode node in nodeInputs.ChildNodes)
          {
            if (node.NodeType != XmlNodeType.Element)
              continue; // skip

            if (string.Compare (node.Name, "methods", StringComparison.OrdinalIgnoreCase) == 0)
            {
              // methods, handle the method nodes
              foreach (XmlNode nodeMethod in node.ChildNodes)
              {
                if (nodeMethod.NodeType != XmlNodeType.Element ||
                    string.Compare (nodeMethod.Name, "method", StringComparison.OrdinalIgnoreCase) != 0)
                  continue; // not a method block, skip

                ResourceXMLMethodInformation mi = ResourceXMLMethodInformation.FromXml (idents, nodeMethod as XmlElement);
                if (mi != null)
                {

                  // Every method is added to the input template, whether or not it also gets an
                  // event mapping.
                  s_EmptyInputsTemplate.AddMethod (MethodInformation2Method (lmBuilder, mi, idents));

                  // Example: a method OnX with event X adds the mapping X to OnX. A method named
                  // the same as its event is added as a method but not mapped.
                  if (mi.MethodName != mi.AccordingEvent) // skip the methods for the main events
                    s_EmptyInputsTemplate.AddEvent2MethodMapping (mi.AccordingEvent, mi.MethodName);

                  // A usage attribute of HotkeyDown or HotkeyUp, in any letter case, marks the
                  // method as the hotkey handler; other usage values are ignored.
                  foreach (XmlAttribute xattr in nodeMethod.Attributes)
                  {
                    if (xattr.Name == "usage")
                    {
                      if (xattr.Value.Equals("HotkeyDown", StringComparison.OrdinalIgnoreCase))
                      {
                        s_EmptyInputsTemplate.SetHotkeyDownMethod(mi.MethodName);
                      }
                      else if (xattr.Value.Equals("HotkeyUp", StringComparison.OrdinalIgnoreCase))
                      {
                        s_EmptyInputsTemplate.SetHotkeyUpMethod(mi.MethodName);
                      }
                    }
                  }
                }
              }
              continue;
            }

            // specialvariables
            if (string.Compare (node.Name, "specialvariables", StringComparison.OrdinalIgnoreCase) == 0)
            {
              // special variables, handle the variable nodes
              foreach (XmlNode nodeVar in node.ChildNodes)
              {
                if (nodeVar.NodeType != XmlNodeType.Element)
                  continue; // not an relevant block, skip

                // Each recognised element name stores its inner text as the name of one special
                // variable. Unrecognised elements are skipped.
                if (string.Compare (nodeVar.Name, "elementnumber", StringComparison.OrdinalIgnoreCase) == 0)
                  s_EmptyInputsTemplate.ElemNrVar = nodeVar.InnerText;
                else if (string.Compare (nodeVar.Name, "owningelement", StringComparison.OrdinalIgnoreCase) == 0)
                  s_EmptyInputsTemplate.OwningElemVar = nodeVar.InnerText;
                else if (string.Compare (nodeVar.Name, "parentvisu", StringComparison.OrdinalIgnoreCase) == 0)
                  s_EmptyInputsTemplate.ParentVisuVar = nodeVar.InnerText;
                else if (string.Compare (nodeVar.Name, "clientdata", StringComparison.OrdinalIgnoreCase) == 0)
                  s_EmptyInputsTemplate.ClientDataVar = nodeVar.InnerText;
                else if (string.Compare (nodeVar.Name, "mouseposition", StringComparison.OrdinalIgnoreCase) == 0)
                  s_EmptyInputsTemplate.MousePosVar = nodeVar.InnerText;
                else if (string.Compare (nodeVar.Name, "parentvisuparam", StringComparison.OrdinalIgnoreCase) == 0)
                  s_EmptyInputsTemplate.ParentVisuParamVar = nodeVar.InnerText;
                else if (nodeVar.Name.Equals ("keycode", StringComparison.OrdinalIgnoreCase))
                  s_EmptyInputsTemplate.KeyCodeParamVar = nodeVar.InnerText;
                else if (nodeVar.Name.Equals ("keymodifiers", StringComparison.OrdinalIgnoreCase))
                  s_EmptyInputsTemplate.KeyModifiersParamVar = nodeVar.InnerText;
              }
              continue;
            }

            // lockedVariables
            if (string.Compare (node.Name, "lockedvariables", StringComparison.OrdinalIgnoreCase) == 0)
            {
              // locked variables, handle the variable nodes
              foreach (XmlNode nodeVar in node.ChildNodes)
              {
                if (nodeVar.NodeType != XmlNodeType.Element ||
                    string.Compare (nodeVar.Name, "lockedvariable", StringComparison.OrdinalIgnoreCase) != 0)
                  continue; // not an relevant block, skip

                // Every lockedvariable element adds its inner text to the template's locked
                // variables. Other elements are skipped.
                s_EmptyInputsTemplate.AddLockedVar (nodeVar.InnerText);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Parses the same input resource as FillVisuInputsTemplate but only collects method names, so
    /// it needs no language model builder and creates no types.
    /// </summary>
    static void FillInputMethods ()
    {
      using (Stream stream = Assembly.GetAssembly (typeof (FunctionBlockTemplates)).
                                      GetManifestResourceStream ("PELTELOR.ElreVia.VisualObject.Resources.InputMethodDeclarations.xml"))
      {
        // the idents
        ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers ();

        XmlDocument xdoc = new XmlDocument ();
        xdoc.Load (stream);

        XmlElement nodeInputs = xdoc["inputmethods"];
        if (nodeInputs.NodeType == XmlNodeType.Element)
        {
          List<string> inputMethodNames = new List<string> ();
          foreach (XmlNode node in nodeInputs.ChildNodes)
          {
            if (node.NodeType == XmlNodeType.Element && string.Compare (node.Name, "methods", StringComparison.OrdinalIgnoreCase) == 0)
            {
              foreach (XmlNode nodeMethod in node.ChildNodes)
              {
                if (nodeMethod.NodeType != XmlNodeType.Element ||
                    string.Compare (nodeMethod.Name, "method", StringComparison.OrdinalIgnoreCase) != 0)
                  continue; // not a method block, skip

                ResourceXMLMethodInformation mi = ResourceXMLMethodInformation.FromXml (idents, nodeMethod as XmlElement);
                if (mi != null)
                  inputMethodNames.Add (mi.MethodName);
              }
            }
          }

          // The fallback is assigned only when the root is an element, so GetAllInputMethodNames
          // may still return null otherwise.
          s_inputMethodNamesFallback = inputMethodNames;
        }
      }
    }

    /// <summary>
    /// Creates a type if the passed string is not empty
    /// </summary>
    /// <param name="lmBuilder"></param>
    /// <param name="st"></param>
    /// <returns></returns>
    private static ICompiledType ParseTypeIf (ILanguageModelBuilder3 lmBuilder, string st)
    {
      // Returns null for a null or empty type text, which stands for void.
      Debug.Assert(lmBuilder != null, "lmBuilder != null");
      if (string.IsNullOrEmpty(st))
        return null; // void -> no type
      return lmBuilder.ParseType (st, false);
    }


    /// <summary>
    /// Assigns the inheritance to a functionblock
    /// </summary>
    /// <param name="fb"></param>
    /// <param name="inheritance"></param>
    /// <param name="idents"></param>
    private static void AssignInheritance(FunctionBlock fb, string inheritance, ILibraryIdentifiers idents)
    {
      // to parse the inheritance, we need an empty functionblock
      // with the inheritance appended in the expression:
      // --> "FUNCTION_BLOCK a <inheritance>"
      // (the parser needs a prog/method keyword -> set to a dummy value: function_block)

      String fbExpr = "FUNCTION_BLOCK a " + LanguageModelUtils.ReplaceXMLTemplateIdentifierPlaceholders (idents, inheritance);
      // Example: inheritance text IMPLEMENTS I1 becomes FUNCTION_BLOCK a IMPLEMENTS I1, which the
      // parser reads as an interface declaration.
      var parser = (IParser3)APEnvironment.LanguageModelMgr.CreateParser(APEnvironment.LanguageModelMgr.CreateScanner(fbExpr, false, false, false, false));
      ISignature2 methodSignature = parser.ParseInterface() as ISignature2;

      // If the parse does not yield an ISignature2, the block keeps its base and interfaces
      // unchanged.
      if (methodSignature != null)
      {
        // The base expression is replaced on each call, while interfaces accumulate across the
        // inheritance nodes applied to the same template.
        fb.BaseExpression = methodSignature.BaseExpression;
        foreach (IExpression iface in methodSignature.InterfaceExpressions) 
        {
          fb.AddInterface(iface);
        }
      }
    }

    #endregion

  }
}
