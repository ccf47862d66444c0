using System;
using System.IO;
using System.Xml;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
    internal class VisuMemManHelper
    {
        public static string GenerateLanguageModelSnippet(GenericFbDescription fbDesc,
            string stPouName, int iSizeInBytes, ILibraryIdentifiers idents)
        {
            Debug.Assert(idents != null);
            
            string stLinearMemMan = idents.LinearMemManInitForOnlineChange;
            // Set before AdaptFbToDescription, which copies desc.FbName onto the block, so the
            // block keeps stPouName.
            fbDesc.FbName = stPouName;
            FbHelper fb = new FbHelper(stPouName, string.Format(" EXTENDS {0} ", stLinearMemMan), true);            
            // ARRAY[0..n] holds n+1 DWORDs. Example: 100 bytes gives ARRAY[0..26], which is 27
            // DWORDs or 108 bytes, at least the requested size.
            fb.Declaration.AddVariable(Operator.VAR, string.Format("ARRAY[0..{0}] OF DWORD", iSizeInBytes / 4 + 1), "MemBuff");
           
            MethodHelper mh = new MethodHelper("FB_Init", "BOOL");
            mh.Declaration.AddVariable(Operator.VAR_INPUT, "BOOL", "bInitRetains");
            mh.Declaration.AddVariable(Operator.VAR_INPUT, "BOOL", "bInCopyCode");
            StatementList sl = new StatementList();
            // Both branches pass the byte count to Initialize through DINT_TO_DWORD. Only the
            // newer profile takes the instance name from the identifiers; the older one uses a
            // fixed global name.
            if (VisualizationProfileVersions.GE_V35_12)
            {
                sl.AddStatement(string.Format("{0}.Initialize(ADR(MemBuff), DINT_TO_DWORD({1}));",
                    idents.MemoryManagerInst, iSizeInBytes));
                sl.AddStatement(string.Format("{0} := {1};", idents.MemoryManagerItf, idents.MemoryManagerInst));
            }
            else
            {
                sl.AddStatement(string.Format("g_LinearMemMan.Initialize(ADR(MemBuff), DINT_TO_DWORD({0}));", iSizeInBytes));
                sl.AddStatement(string.Format("{0} := g_LinearMemMan;", idents.MemoryManagerItf));
            }

            string stError = string.Format(Strings.Error_LibVersionLessParam, "3.0.2.1");
            // The error shows at compile time only when the extended POU is not defined.
            string stPragma = string.Format("{{IF NOT defined(pou:{1})}}\r\n\t{{error '{0}' show_compile}}\r\n{{END_IF}}\r\n",
                stError, stLinearMemMan);
            sl.AddStatement(stPragma);
            
            mh.Statements = sl;
            fb.AddMethod(mh);
            GenericFbGenerator.AdaptFbToDescription(fb, fbDesc);

            StringWriter sw = new StringWriter();
            XmlWriter xw = null;
            try
            {
                xw = new XmlTextWriter(sw);
                LanguageModelGenerator gen = new LanguageModelGenerator(xw);
                fb.Generate(gen);
            }
            finally
            {
                if (xw != null)
                    xw.Close();
            }
            return sw.ToString();
        }
    }
}
