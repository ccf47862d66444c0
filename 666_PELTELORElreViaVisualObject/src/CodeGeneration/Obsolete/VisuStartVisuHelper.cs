using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.VisualObject.CodeGenerationAlarmTableDefinition;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
    internal class VisuStartVisuHelper
    {
        /// <summary>
        /// Each name becomes a public STRING variable sized to the name and initialised with the
        /// quoted name, and its address is assigned into the per-type array. The counter i is
        /// shared by reference across calls so variable names stay unique over all client types,
        /// while arrayCount restarts at 0 per type. Example: two target visus starting at i=0 give
        /// _sStartVisu_0 and _sStartVisu_1 in _apsTargetVisuStartVisus[0] and [1], an ARRAY[0..1]
        /// declaration and a count of 2; the first web visu then becomes _sStartVisu_2.
        /// </summary>
        private static void GenerateStartVisuInitializationLoop(IEnumerable<String> startVisus, string type, ref int i, StringBuilder sb, FbHelper fb)
        {
            int arrayCount = 0;
            string name = String.Format("_aps{0}StartVisus", type);
            foreach(String startVisu in startVisus)
            {
                var varName = string.Format("_sStartVisu_{0}", i++);
                fb.Declaration.AddVariable(Operator.Public, String.Format("STRING({0})", startVisu.Length), varName, String.Format("'{0}'", startVisu));
                sb.AppendFormat("{0}[{1}] := ADR({2});", name, arrayCount, varName);
                arrayCount++;
            }
            // A type with no start visus is skipped entirely, so no ARRAY[0..-1] is declared and
            // that type's manager pointer and count are not assigned.
            if (arrayCount > 0)
            {
                fb.Declaration.AddVariable(Operator.Public, String.Format("ARRAY[0..{0}] OF POINTER TO STRING", arrayCount - 1), name);
                sb.AppendFormat("VisuElems.g_ClientStartVisuMgr_Inst._p{0}StartVisus := ADR({1});", type, name);
                sb.AppendFormat(" VisuElems.g_ClientStartVisuMgr_Inst._i{0}StartVisusCount := {1};", type, arrayCount);
            }
        }

        /// <summary>
        /// Runs the loop for target, web and remote target clients in that order, dropping clients
        /// whose StartVisu is null or empty. The one counter i is passed to all three calls.
        /// </summary>
        private static void GenerateStartVisuInitialization(ClientsCollection clients, StringBuilder sb, FbHelper fb)
        {
            int i = 0;
            var targetVisus = clients.GetTargetVisus();
            var webVisus = clients.GetWebVisus();
            var remoteTargetVisus = clients.GetRemoteTargetVisus();
            GenerateStartVisuInitializationLoop(
                targetVisus.Where(entry => !String.IsNullOrEmpty(entry.ViewSettings.StartVisu)).Select(targetVisuClient => targetVisuClient.ViewSettings.StartVisu),
                "TargetVisu",
                ref i,
                sb,
                fb
                );
            GenerateStartVisuInitializationLoop(
                 webVisus.Where(entry => !String.IsNullOrEmpty(entry.ViewSettings.StartVisu)).Select(webVisuClient => webVisuClient.ViewSettings.StartVisu),
                "WebVisu",
                ref i,
                sb,
                fb
                );
            GenerateStartVisuInitializationLoop(
                  remoteTargetVisus.Where(entry => !String.IsNullOrEmpty(entry.ViewSettings.StartVisu)).Select(remoteTargetVisuClient => remoteTargetVisuClient.ViewSettings.StartVisu),
                "RemoteTargetVisu",
                ref i,
                sb,
                fb
                );
        }
        #region public methods

        public static string GenerateLanguageModelForErrorMessages(string startVisu, string msgGuid, ILibraryIdentifiers idents, int projectHandle, Guid gdApplication)
        {
            return GenerateLanguageModelSnippet(startVisu, msgGuid, idents, projectHandle, gdApplication, true);
        }

        // FB implementing behaviour via code  for setting start visu
        public static string GenerateLanguageModelSnippet(
            GenericFbDescription fbDesc, string stPouName, 
            string stStartVisu, string stMessageGuid, ILibraryIdentifiers idents, 
            int nProjectHandle, Guid gdApplication, ClientsCollection clients, bool bGenerateStandardStartVisuCheck)
        {
            fbDesc.FbName = stPouName;

            FbHelper fb = new FbHelper(stPouName, " ", true);
            MethodHelper init = new MethodHelper("FB_Init", "BOOL");
            init.Declaration.AddVariable(Operator.Input, "BOOL", "bInitRetains");
            init.Declaration.AddVariable(Operator.Input, "BOOL", "bInCopyCode");

            // From compiler 3.5.6 on, FB_Init carries the signature flag attribute.
            if (CompilerVersions.GE_V35_6)
            {
                init.Attributes.Add(
                    CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG,
                    Superordinates.VISUAL_OBJECT_CODEGENERATION_METHOD_INIT_EXTENDABLE.ToString());
            }

            StatementList stmts = new StatementList();
            StringBuilder sb = new StringBuilder(300);

            // The same version test appears again below. The collected text is both produced and
            // added only when the two tests agree.
            if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 16, 0))
            {
                GenerateStartVisuInitialization(clients, sb, fb);
            }

            // Always built with the SetStartVisu call, but added only when non-null and the
            // standard check is requested. It goes before the start-visu array initialisation.
            string snippet = GenerateLanguageModelSnippet(stStartVisu, stMessageGuid, idents, nProjectHandle, gdApplication, false);

            if (snippet != null && bGenerateStandardStartVisuCheck)
            {
                stmts.AddStatement(snippet);
            }

            
            if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 16, 0))
            {
                stmts.AddStatement(sb.ToString());
            }

            init.Statements = stmts;
            fb.AddMethod(init);

            // generate code
            GenericFbGenerator.AdaptFbToDescription(fb, fbDesc);
            // The writer is closed in finally, flushing its output into sw before the text is read
            // on return.
            StringWriter sw = new StringWriter();
            XmlWriter lmWriter = null;
            try
            {
                lmWriter = new XmlTextWriter(sw);
                LanguageModelGenerator generator = new LanguageModelGenerator(lmWriter);
                fb.Generate(generator);
            }
            finally
            {
                if (lmWriter != null)
                {
                    lmWriter.Close();
                }
            }
            return sw.ToString();
        }

        /// <summary>
        /// The text after the last dot is the visu FB name; for example, "App.MainVisu" gives
        /// "MainVisu". An empty input or a trailing dot leaves an empty name and takes the
        /// warning/null branch at the end.
        /// </summary>
        private static string GenerateLanguageModelSnippet(string stStartVisu, string stMessageGuid, ILibraryIdentifiers idents, 
            int projectHandle, Guid gdApplication, bool onlyCompileMessages)
        {
            string[] visufbname = stStartVisu.Split('.');             
            string stFBName = visufbname[visufbname.Length - 1];

            VisualSourcePosition pos = new VisualSourcePosition();
            pos.IsVisuClientPosition = true;
            pos.VisuClientPosition = 0;

            if (stFBName.Length > 0)
            {
                StringBuilder sb = new StringBuilder(300);
                string stInstanceName;
                if (CompilerVersions.GE_V34)
                {
                    sb.AppendLine("{implicit on}");
                    stInstanceName = VisuInstanceNameBuilder.BuildInstanceNameWithPrefix(projectHandle, gdApplication, stStartVisu);
                }
                else
                {
                    // Before 3.4 the instance path is composed by hand; for example, "MainVisu"
                    // gives "__VisuInitInstanceMainVisu__vis.instMainVisu__vis".
                    stInstanceName = "__VisuInitInstance" + stFBName + "__vis" + ".inst" + visufbname[visufbname.Length - 1] + "__vis";
                }

                string statement;
                if (CompilerVersions.GE_V34)
                {                    
                    // From 3.5.17 on, a start visu whose usage type is Login gets an unconditional
                    // error, emitted before the existence checks.
                    if (CompilerVersions.GE_V35_17)
                    {
                        var visProps = Utilities.GetVisualizationProperties(projectHandle, stStartVisu);
                        if (visProps != null && visProps.UsageType == VisualUsageType.Login)
                        {
                            string message = String.Format(Strings.StartVisuIsLogin, stStartVisu);
                            sb.AppendFormat("\r\n{0}\r\n{{p {1}}}{{error '{2}' show_compile}}\r\n", stMessageGuid, pos.Position, message);
                        }
                    }
                    string msg = string.Format(Strings.StartVisuNotExistingPattern, stStartVisu);
                    // Opens an outer check that the visu POU exists. Its ELSE branch holds the
                    // instance check below and is closed by the second END_IF.
                    sb.AppendFormat("{{IF NOT defined(pou:{0})}}\r\n{1}{{p {2}}}{{error '{3}' show_compile}}\r\n{{ELSE}}",
                        Common.GetVisuTypename(stStartVisu), stMessageGuid, pos.Position, msg);
                }
                statement = String.Format(Strings.StartVisuNotInstantiated, stStartVisu);
                // Inner check that the instance variable exists. When it does and
                // onlyCompileMessages is false, the ELSE branch calls SetStartVisu on the manager
                // instance. The END_IF after it closes this inner check either way.
                sb.AppendFormat("{{IF NOT defined(variable:{0})}}\r\n{1}{{p {2}}}{{error '{3}' show_compile}}\r\n", stInstanceName, stMessageGuid, pos.Position, statement);
                if (!onlyCompileMessages)
                {
                    sb.AppendFormat("{{ELSE}}\r\n{{implicit on}}{1}.SetStartVisu({0});\r\n{{implicit off}}", stInstanceName, idents.VisuManagerInst);
                }
                sb.Append("{END_IF}\r\n");
                // Closes the outer POU check opened only for 3.4 and later.
                if (CompilerVersions.GE_V34)
                {
                    sb.Append("{END_IF}");
                }
                
                // Matches the {implicit on} emitted at the start for 3.4 and later.
                if (CompilerVersions.GE_V34)
                {
                    sb.AppendLine("{implicit off}");
                }
                return sb.ToString();
            }
            else if (CompilerVersions.GE_V35)
            {
                // From 3.5 on, an empty start visu name produces a compile warning instead of
                // checks.
                return string.Format("\r\n{0}\r\n{{p {1}}}{{warning '{2}' show_compile}}\r\n", stMessageGuid, pos.Position, Utilities.NoStartVisuDisplayArbitrary);
            }
            return null;
        }

        #endregion
    }
}
