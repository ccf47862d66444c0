// VisualizationStartupCallbackGenerator.cs

using System;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using C = PELTELOR.ElreVia.Core;
using LM = PELTELOR.ElreVia.Core.LanguageModel;
using CC = PELTELOR.ElreVia.Core.LanguageModel.CompileAttributes;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Utilities;
using CORE = PELTELOR.ElreVia.Core;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// This purpose of this class is to extend the current program visualization 
    /// generated LM code by the necessary code to generate a
    /// visualization initialization callback fb. The fb registers itself
    /// at the init-on-startup instance and calls the visualization
    /// initialization code in its Init method.
    /// </summary>
    sealed class VisualizationStartupCallbackGenerator
    {

        /// <summary>
        /// Used both as the POU name and as the seed of the POU's GUID, so renaming it also changes
        /// the generated GUID.
        /// </summary>
        internal const string FB_NAME = "Visu__VisualManager__VisualizationInitialization_Callback";
        private const string METHOD_INIT = "Init";
        private const string METHOD_FB_INIT = "FB_Init";

        private VisualManagerObject _vmo;
        private ILibraryIdentifiers _libraryIdentifiers;

        internal VisualizationStartupCallbackGenerator(VisualManagerObject vmo, ILibraryIdentifiers libraryIdentifiers)
        {
            _vmo = vmo;
            _libraryIdentifiers = libraryIdentifiers;
        }

        /// <summary>
        /// Read once from the executing assembly's plug-in GUID attribute. It serves as the
        /// namespace for the name-based GUIDs in GetLMGuid.
        /// </summary>
        static readonly Guid PLUGIN_GUID = CORE.Components.PlugInGuidAttribute.FromAssembly(System.Reflection.Assembly.GetExecutingAssembly()).Guid;

        #region private methods

        private string FbDeclaration
        {
            get
            {
                return
                    $@"{{implicit on}}
{_vmo.MessageGuidPragma}FUNCTION_BLOCK {FB_NAME} IMPLEMENTS {_libraryIdentifiers.ICallOnInitialize}
{{implicit off}}
";
            }
        }

        private string FbImplementation
        {
            get
            {
                return
                    $"{_vmo.MessageGuidPragma};\n";
            }
        }

        private string MethodInitDeclaration
        {
            get
            {
                return
                    $@"{_vmo.MessageGuidPragma}METHOD {METHOD_INIT} : BOOL
";
            }
        }

        private string MethodInitImplementation
        {
            get
            {
                VisualSourcePosition visualPosition = new VisualSourcePosition();
                visualPosition.IsVisuManagerGeneralPosition = true;
                visualPosition.VisuManagerGeneralPosition = (ushort)VisuManagerGeneralPositionEntry.InitialisationCode;

                LStringBuilder b = new LStringBuilder();
                b.AppendLine(_vmo.MessageGuidPragma);
                b.Append(visualPosition.PositionPragma);

                string initScript = _vmo.VisuInitializationCode;
                b.Append(initScript);
                if (!initScript.EndsWith("();"))
                {
                    b.Append("();");
                }

                b.AppendLine();
                return b.ToString();
            }
        }

        /// <summary>
        /// The declaration ends at END_VAR and has no further text.
        /// </summary>
        private string MethodFB_InitDeclaration
        {
            get
            {
                return
                    $@"{_vmo.MessageGuidPragma}METHOD {METHOD_FB_INIT} : BOOL
VAR_INPUT
	bInitRetains    : BOOL;
	bInCopyCode     : BOOL;
END_VAR";
            }
        }

        /// <summary>
        /// Passing THIS^ registers this FB instance with the init-on-startup instance; FB_Init runs
        /// when the instance is initialised.
        /// </summary>
        private string MethodFB_InitImplementation
        {
            get
            {
                return
                    $@"{_vmo.MessageGuidPragma}{_libraryIdentifiers.InitOnStartupInstance}.Register(THIS^);";
            }
        }

        /// <summary>
        /// Generate GUIDs generated from this project's VisualManager guid and context as string
        /// </summary>
        /// <param name="stForWhichObject">Context-guid</param>
        /// <returns>guid generated from the arguments</returns>
        private Guid GetLMGuid(string stForWhichObject)
        {
            Guid result;
            // A version 5 name-based GUID built from the plug-in GUID, the visual manager object's
            // GUID and the given name. The same inputs always give the same GUID, so ids stay
            // stable across generations, while each visual manager object gets its own.
            result = GuidHelper.CreateNameBasedGuid(PLUGIN_GUID, _vmo.MetaObject.ObjectGuid, stForWhichObject, GuidHelper.UUIDVersion.Version5);

            return result;
        }

        #endregion

        /// <summary>
        /// Convert everything to string, created XML stream will then be included in the code generation
        /// </summary>
        /// <returns>the LM code as string to include in the compiled visualization code</returns>
        [
        SuppressMessage("Microsoft.Security", "CA5362:PotentialReferenceCycleInXmlDocument"),
        SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")
        ]
        internal string GenerateCode()
        {
            // Writes a pou element, then an FB_Init method and an Init method at the same level.
            // Each method refers back to the FB through pou-id.
            StringWriter sw = null;
            XmlTextWriter w = null;
            try
            {
                sw = new System.IO.StringWriter();
                w = new System.Xml.XmlTextWriter(sw);

                string fbGuid = GetLMGuid(FB_NAME).ToString();

                w.WriteStartElement("pou"); //type of object
                w.WriteAttributeString("id", fbGuid); //guid
                w.WriteAttributeString("name", FB_NAME); //obj name

                w.WriteStartElement("interface");

                // no precompile checks for the callback fb
                w.WriteString($@"{{attribute '{CC.ATTRIBUTE_NO_PRECOMPILE_CHECKS}'}}");
                w.WriteRaw(FbDeclaration);

                w.WriteEndElement();

                w.WriteStartElement("body");
                w.WriteRaw(FbImplementation);

                w.WriteEndElement();
                w.WriteEndElement(); //pou

                // FB_Init is written before Init; both get GUIDs derived from their method names.
                w.WriteStartElement("method"); //type of object
                w.WriteAttributeString("id", GetLMGuid(METHOD_FB_INIT).ToString());
                w.WriteAttributeString("pou-id", fbGuid);
                w.WriteAttributeString("name", METHOD_FB_INIT); //obj name

                w.WriteStartElement("interface");

                w.WriteRaw(MethodFB_InitDeclaration);
                w.WriteEndElement();

                w.WriteStartElement("body");
                w.WriteRaw(MethodFB_InitImplementation);
                w.WriteEndElement(); //body 

                w.WriteEndElement(); //method

                w.WriteStartElement("method"); //type of object
                w.WriteAttributeString("id", GetLMGuid(METHOD_INIT).ToString());
                w.WriteAttributeString("pou-id", fbGuid);
                w.WriteAttributeString("name", METHOD_INIT); //obj name

                w.WriteStartElement("interface");

                w.WriteRaw(MethodInitDeclaration);
                w.WriteEndElement();

                w.WriteStartElement("body");
                w.WriteRaw(MethodInitImplementation);
                w.WriteEndElement(); //body 

                w.WriteEndElement(); //method
            }
            finally
            {
                // Closing the XmlTextWriter first flushes its pending output into the
                // StringWriter.
                if (w != null) w.Close();
                if (sw != null) sw.Close();
            }

            // StringWriter keeps its text after closing, so it can be read here.
            return sw.ToString();
        }

    }

}
