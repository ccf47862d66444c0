using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using System.Collections.Generic;

namespace Lanrovel.Oscilloscope2.SafetyValidation.ProtocolGeneration.PlaceholderTagProcessors
{
    /// <summary>
    /// Handles "{P4...}" placeholders. Their form is named nowhere in the templates or code at hand, so the placeholder
    /// is removed, as the other processors do with a tag they cannot resolve: no raw tag stays in the report.
    /// </summary>
    internal class P4TagProcessor : TagProcessor
    {
        internal P4TagProcessor(ProtocolGenerationArguments protocolGenerationArguments, Dictionary<string, string> additionalInputs)
            : base(protocolGenerationArguments, additionalInputs)
        {
        }

        internal override void ProcessTag(Text placeholder, WordprocessingDocument wordProcessingDocument)
        {
            placeholder.Remove();
        }
    }
}
