/*
 * Reads the file named by the first of three arguments, strips two-space indentation after CRLF
 * breaks, and hands the text to the native Scheduling routine. The two returned ANSI buffers are
 * copied into managed strings before irtp_cleanup releases them. The first is trimmed after its
 * closing IRT_PlanningOutput tag and saved as XML to the second path, and the second is saved to
 * the third path. The scheduling result becomes the process exit code.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using PELTELOR.ElreVia.Utilities;

namespace ProfinetIRTProxy
{
    class Program
    {
        /// <summary>
        /// Scheduling returns these values, and Main casts them to int as the exit code, so zero is
        /// ALL_OK and any error is negative.
        /// </summary>
        private enum IrtPlanningResult
        {
            ALL_OK = 0,
            SYNTAX_ERROR = -1,
            SEMANTICAL_ERROR = -2,
            FEASIBILITY_ERROR = -3,
            RESOURCE_ERROR = -4,
            INTERNAL_ERROR = -5,
            MISCELLANEOUS_ERROR = -6,
            WARNINGS_ISSUED = -7
        }

        /// <summary>
        /// The two pointer outputs refer to memory on the native side, which is why Main copies
        /// them before calling irtp_cleanup.
        /// </summary>
        [DllImport("s7hlautx.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private static extern IrtPlanningResult Scheduling([MarshalAs(UnmanagedType.LPStr)]string a_inBuf, int a_InLen, ref IntPtr a_outBuf, ref int a_pOutLen, ref IntPtr a_errBuf, ref int a_pErrLen);


        [DllImport(@"s7hlautx.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        static extern void irtp_cleanup();

        /// <summary>
        /// Parsing through XmlDocument rejects text that isn't well-formed XML. Any parse or write
        /// failure is swallowed, so no file is written and the exit code is unchanged.
        /// </summary>
        private static void CreateXMLFile(string path, string xmlText)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xmlText);
                using (AuthFileStream outputFile = AuthFile.OpenWrite(path))
                    doc.Save(outputFile);
            }
            catch { }
        }

        static void Main(string[] args)
        {
            // This value stays as the exit code when the argument count isn't exactly three.
            IrtPlanningResult result = IrtPlanningResult.SYNTAX_ERROR;
            if (args.Length == 3)
            {
                try
                {
                    string outputErrorMessage = string.Empty;
                    string outputErrorXml = string.Empty;
                    int outputLen = 0;
                    int errLen = 0;
                    string fileContent = null;
                    using (AuthFileStream fileStream = AuthFile.OpenRead(args[0]))
                    {
                        StreamReader reader = new StreamReader(fileStream);
                        fileContent = reader.ReadToEnd();
                        reader.Dispose();
                    }

                    //Remove indentation characters after new lines
                    fileContent = fileContent.Replace("\r\n  ","\r\n");

                    try
                    {
                        IntPtr outputErrorMessageBuffer = IntPtr.Zero;
                        IntPtr outputErrorXmlBuffer = IntPtr.Zero;
                        result = Scheduling(fileContent, fileContent.Length, ref outputErrorMessageBuffer, ref outputLen, ref outputErrorXmlBuffer, ref errLen);

                        if (outputErrorMessageBuffer != IntPtr.Zero)
                            outputErrorMessage = Marshal.PtrToStringAnsi(outputErrorMessageBuffer, outputLen);
                        if (outputErrorXmlBuffer != IntPtr.Zero)
                            outputErrorXml = Marshal.PtrToStringAnsi(outputErrorXmlBuffer, errLen);
                    }
                    finally
                    {
                        // Free the unmanaged memory.
                        irtp_cleanup();
                    }

                    if (!string.IsNullOrEmpty(outputErrorMessage))
                    {
                        // Drops text after the closing tag, e.g. a tag ending at index 500 in a
                        // 520-character string loses its last 20 characters. If the tag is absent,
                        // IndexOf gives -1, so idx is 20 and only the first 20 characters remain.
                        int idx = outputErrorMessage.IndexOf(@"</IRT_PlanningOutput>") + (@"</IRT_PlanningOutput>").Length;
                        if (idx < outputErrorMessage.Length)
                            outputErrorMessage = outputErrorMessage.Remove(idx);
                        CreateXMLFile(args[1], outputErrorMessage);
                    }

                    if (!string.IsNullOrEmpty(outputErrorXml))
                    {
                        CreateXMLFile(args[2], outputErrorXml);
                    }
                }
                catch
                {
                    // An exception while reading the input or scheduling yields -6, after the
                    // finally block has already called cleanup.
                    result = IrtPlanningResult.MISCELLANEOUS_ERROR;
                }
            }
            //Return the result of scheduling
            Environment.ExitCode = (int)result;
        }
    }
}
