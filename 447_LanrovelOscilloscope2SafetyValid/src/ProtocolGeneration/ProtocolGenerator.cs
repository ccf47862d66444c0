/*
 * Produces the protocol document. It picks the embedded Word template for the current UI language,
 * fills it through WordContentManager with an empty additional-input dictionary, stamps the
 * modification time and saves it under the output file name.
 */
using DocumentFormat.OpenXml.Packaging;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Lanrovel.Oscilloscope2.SafetyValidation.ProtocolGeneration
{
    internal class ProtocolGenerator
    {
        internal static void Generate(ProtocolGenerationArguments protocolGenerationArguments)
        {
            var twoLetterISOLanguageName = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            // For an English UI this looks for a resource name ending in "en.Protocol.docx". If no
            // template exists for the language, nothing is generated and no error is raised.
            var wordDocumentName = twoLetterISOLanguageName + ".Protocol.docx";

            var assembly = Assembly.GetExecutingAssembly();
            var wordDocumentResourceName = assembly.GetManifestResourceNames().FirstOrDefault(str => str.EndsWith(wordDocumentName));

            if (string.IsNullOrEmpty(wordDocumentResourceName))
            {
                return;
            }

            using (var resourceStream = assembly.GetManifestResourceStream(wordDocumentResourceName))
            {
                if (resourceStream != null)
                {
                    // The template is copied into a MemoryStream so it can be opened editable and
                    // changed without touching the embedded resource itself.
                    using (var inMemoryStream = new MemoryStream())
                    {
                        resourceStream.CopyTo(inMemoryStream);
                        WordprocessingDocument wordDocument = WordprocessingDocument.Open(inMemoryStream, true);

                        WordContentManager wordProcessor = new WordContentManager(protocolGenerationArguments, new System.Collections.Generic.Dictionary<string, string>());
                        wordProcessor.ProcessWordDocument(wordDocument);
                        wordDocument.Package.PackageProperties.Modified = DateTime.Now;
                        // SaveAs writes a new package at the output path and returns a second
                        // document object, which is disposed at once. The in-memory copy is then
                        // closed separately.
                        wordDocument.SaveAs(protocolGenerationArguments.OutputFileName).Dispose();
                        wordDocument.Close();
                        wordDocument.Dispose();
                    }
                }
            }
        }
    }
}
