using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// Written from its callers (the visual manager, the visual object's compatibility instantiation and the visual
    /// instance object, which WriteRaw its entry into their language model): the language model entry of the
    /// visualization registration. The function block FB_VisuRegister (the manager's name for it) holds the instances
    /// of the visualizations to register and of the image pools and text lists the manager instantiates; its FB_Init
    /// runs their init code, its FB_Exit their exit code. The global variable list __VisuInitInstantiation_Gvl (init
    /// slot of the instantiation) instantiates it, as VisuInstanceNameBuilder names the instances: from V3.5.16 the
    /// visualization instances stand in the list itself, before as members of __VisuInitInstantiation_Instance.
    /// </summary>
    internal class VisuRegistrationCodeGeneration
    {
        private const string FB_NAME = "FB_VisuRegister";
        private const string GVL_NAME = "__VisuInitInstantiation_Gvl";
        private const string GVL_INSTANCE_NAME = "__VisuInitInstantiation_Instance";

        private readonly GenericFbDescription _desc;
        private readonly Guid _gvlGuid;
        private readonly VisuRegistrationCollection _visus;
        private readonly string _stMessageGuid;
        private readonly string[] _types;
        private readonly string[] _initCodes;
        private readonly string[] _exitCodes;

        /// <summary>
        /// The registration of one visualization.
        /// </summary>
        internal VisuRegistrationCodeGeneration(GenericFbDescription desc, Guid gvlGuid, VisuRegistrationObject visu, string stMessageGuid,
            bool bUnused, ILibraryIdentifiers idents, long lProfileCompatibilityId)
            : this(desc, gvlGuid, new VisuRegistrationCollection(new List<VisuRegistrationObject> { visu }), stMessageGuid, bUnused,
                  null, null, null, false, idents, lProfileCompatibilityId)
        {
        }

        /// <summary>
        /// The registration of the manager's visualizations, with the types of the image pools and text lists to
        /// instantiate and their init and exit code (index by index, as InstantiateImagePoolsAndTextlists fills them).
        /// The flags, the library identifiers and the profile id are taken as the callers hand them; no file gives
        /// what the registration code does with them.
        /// </summary>
        internal VisuRegistrationCodeGeneration(GenericFbDescription desc, Guid gvlGuid, VisuRegistrationCollection visus, string stMessageGuid,
            bool bUnused, string[] types, string[] initCodes, string[] exitCodes, bool bUnused2, ILibraryIdentifiers idents, long lProfileId)
        {
            if (desc == null)
                throw new ArgumentNullException(nameof(desc));
            if (visus == null)
                throw new ArgumentNullException(nameof(visus));
            _desc = desc;
            _gvlGuid = gvlGuid;
            _visus = visus;
            _stMessageGuid = stMessageGuid ?? string.Empty;
            _types = types ?? new string[0];
            _initCodes = initCodes ?? new string[0];
            _exitCodes = exitCodes ?? new string[0];
        }

        /// <summary>
        /// A visualization whose block does not exist is reported as an error instead of instantiated.
        /// </summary>
        internal bool IncludeNotExistingError { get; set; }

        internal string LanguageModelEntry
        {
            get
            {
                _desc.FbName = FB_NAME;
                StringWriter sw = new StringWriter();
                using (XmlTextWriter writer = new XmlTextWriter(sw))
                {
                    bool bVisusInGvl = CompilerVersions.GE_V35_16;

                    StringBuilder fbDecl = new StringBuilder();
                    fbDecl.AppendLine("{attribute 'hide'}");
                    fbDecl.AppendLine("FUNCTION_BLOCK " + FB_NAME);
                    fbDecl.AppendLine("VAR");
                    if (!bVisusInGvl)
                        AppendVisuInstances(fbDecl);
                    for (int i = 0; i < _types.Length; i++)
                        fbDecl.AppendFormat("\tg__{0} : {1};\r\n", _types[i].Replace('.', '_'), _types[i]);
                    fbDecl.AppendLine("END_VAR");
                    TextualLanguageModelUtils.GeneratePouLanguagemodel(writer, FB_NAME, _desc.FbGuid, fbDecl.ToString(), ";", _stMessageGuid);

                    WriteMethod(writer, CompilerMethods.Init, "METHOD FB_Init : BOOL\r\nVAR_INPUT\r\n\tbInitRetains : BOOL;\r\n\tbInCopyCode : BOOL;\r\nEND_VAR", _initCodes);
                    WriteMethod(writer, CompilerMethods.Exit, "METHOD FB_Exit : BOOL\r\nVAR_INPUT\r\n\tbInCopyCode : BOOL;\r\nEND_VAR", _exitCodes);
                    WriteMethod(writer, CompilerMethods.Reinit, "METHOD FB_Reinit : BOOL", new string[0]);

                    StringBuilder gvlDecl = new StringBuilder();
                    gvlDecl.AppendLine("{attribute 'qualified_only'}");
                    gvlDecl.AppendLine("VAR_GLOBAL");
                    if (bVisusInGvl)
                        AppendVisuInstances(gvlDecl);
                    gvlDecl.AppendFormat("\t{0} : {1};\r\n", GVL_INSTANCE_NAME, FB_NAME);
                    gvlDecl.AppendLine("END_VAR");
                    TextualLanguageModelUtils.WriteGlobalVarList(writer, _gvlGuid, GVL_NAME, gvlDecl.ToString(), _stMessageGuid,
                        Constants.GlobalInitSlot_VisuInitInstantiation, VisuSignatureFlag.Generated | VisuSignatureFlag.LinkAlways, false);
                }
                return sw.ToString();
            }
        }

        /// <summary>
        /// One instance a visualization (an array for several), named as VisuInstanceNameBuilder names it; with
        /// IncludeNotExistingError, only where its block is defined, an error where it is not.
        /// </summary>
        private void AppendVisuInstances(StringBuilder decl)
        {
            foreach (VisuRegistrationObject visu in _visus.VisusToRegister)
            {
                string stType = visu.NumberOfInstances > 1
                    ? string.Format("ARRAY[0..{0}] OF {1}", visu.NumberOfInstances - 1, visu.PouName)
                    : visu.PouName;
                string stInstance = string.Format("\t{0} : {1};\r\n", visu.InstanceName, stType);
                if (IncludeNotExistingError)
                {
                    decl.AppendFormat("{{IF defined(pou:{0})}}\r\n", visu.PouName);
                    decl.Append(stInstance);
                    decl.AppendLine("{ELSE}");
                    decl.AppendFormat("{0}{{error '{1}' show_compile}}\r\n", _stMessageGuid,
                        string.Format(Strings.VisualizationNotAvailable_Error, visu.VisualizationName));
                    decl.AppendLine("{END_IF}");
                }
                else
                {
                    decl.Append(stInstance);
                }
            }
        }

        private void WriteMethod(XmlWriter writer, string stName, string stDecl, string[] codes)
        {
            if (_desc.Methods[stName] == null)
                _desc.AddMethod(stName, Guid.NewGuid());
            StringBuilder body = new StringBuilder();
            foreach (string code in codes)
            {
                if (!string.IsNullOrEmpty(code))
                    body.AppendLine(code);
            }
            if (body.Length == 0)
                body.AppendLine(";");
            TextualLanguageModelUtils.GenerateMethodLanguageModel(writer, stName, _desc.FbGuid, (Guid)_desc.Methods[stName], stDecl,
                body.ToString(), _stMessageGuid, false);
        }
    }
}
