/*
 * Expands a conditional placeholder into the body of a separate embedded Word template when the
 * condition in the placeholder holds for a safety function or safety test. IsConditionSatisfied
 * decides whether to expand, and it fills a private input map that WordContentManager then uses to
 * fill the nested template. GetWordDocumentName picks which embedded template to load. ProcessTag
 * copies the processed template's body, styles, images and numbering definitions into the host
 * document, in front of the placeholder's grandparent. The placeholder's paragraph or run is
 * removed at the end whether or not anything was inserted, except when the template cannot be
 * loaded.
 */
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Oscilloscope2.SafetyValidation.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using Text = DocumentFormat.OpenXml.Wordprocessing.Text;
using Paragraph = DocumentFormat.OpenXml.Wordprocessing.Paragraph;

namespace Lanrovel.Oscilloscope2.SafetyValidation.ProtocolGeneration.PlaceholderTagProcessors
{
    class P7TagProcessor : TagProcessor
    {
        //key: variable name in template word document.
        //value: value from SafetyTestArguments
        private Dictionary<string, string> _additionalInputs = new Dictionary<string, string>();

        internal P7TagProcessor(ProtocolGenerationArguments protocolGenerationArguments, Dictionary<string, string> additionalInputs) : base(protocolGenerationArguments, additionalInputs)
        {

        }

        internal override void ProcessTag(Text placeholder, WordprocessingDocument wordProcessingDocument)
        {
            // Clearing must come before IsConditionSatisfied, because that method only adds keys
            // that are not yet present.
            _additionalInputs.Clear();
            if (IsConditionSatisfied(placeholder.Text))
            {
                // The template is chosen by GetWordDocumentName, so '{X;
                // SafetyValidation.F1.Available; Sub\Doc}' selects 'Doc'.
                using (var templateContent = EmbeddedResourceManger.GetWordTemplateBasedOnUiCulture(GetWordDocumentName(placeholder.Text)))
                {
                    if (templateContent == null)
                    {
                        // Only the Text element is removed here before returning, so the
                        // surrounding run and paragraph stay in the host document.
                        placeholder.Remove();
                        return;
                    }

                    using (var originalStream = new System.IO.MemoryStream())
                    {
                        // The template is copied into a MemoryStream so it can be opened for
                        // editing and processed without writing to the embedded resource stream.
                        templateContent.CopyTo(originalStream);
                        WordprocessingDocument newWordprocessingDocument = WordprocessingDocument.Open(originalStream, true);

                        // Generate the word document
                        WordContentManager contentManager = new WordContentManager(protocolGenerationArguments, _additionalInputs);
                        // Nested placeholders in the template are resolved first, with
                        // _additionalInputs supplying Function and TestName, so the cloned content
                        // below already holds final values.
                        contentManager.ProcessWordDocument(newWordprocessingDocument);

                        var clonedBlips = new List<Blip>();
                        var bodyElements = newWordprocessingDocument?.MainDocumentPart?.Document?.Body?.ChildElements;
                        if (bodyElements != null)
                        {
                            foreach (var bodyElement in newWordprocessingDocument.MainDocumentPart.Document.Body.ChildElements)
                            {
                                // SectionProperties is skipped so the template's page setup does
                                // not end up as an extra section setting inside the host body.
                                if (bodyElement != null && !(bodyElement is SectionProperties))
                                {
                                    var clonedElement = bodyElement.Clone() as DocumentFormat.OpenXml.OpenXmlElement;
                                    if (clonedElement != null)
                                    {
                                        // Each clone is inserted before the placeholder's
                                        // grandparent, normally the paragraph holding its run, so
                                        // the elements keep their template order above the
                                        // placeholder. If there is no grandparent nothing is
                                        // inserted, but the blips are still collected.
                                        placeholder?.Parent?.Parent?.InsertBeforeSelf(clonedElement);
                                        clonedBlips.AddRange(clonedElement.Descendants<Blip>());
                                    }
                                }
                            }
                        }

                        var styles = newWordprocessingDocument?.MainDocumentPart?.StyleDefinitionsPart?.RootElement;
                        if (styles != null)
                        {
                            var descendants = styles.Descendants<DocumentFormat.OpenXml.Wordprocessing.Style>();
                            if (descendants != null)
                            {
                                foreach (var style in descendants)
                                {
                                    // Every template style is appended to the host style part as a
                                    // clone, without looking for an existing style with the same
                                    // id. Nothing is copied when the host has no style part.
                                    wordProcessingDocument?.MainDocumentPart?.StyleDefinitionsPart?.RootElement?.AppendChild(style.Clone() as DocumentFormat.OpenXml.Wordprocessing.Style);
                                }
                            }
                        }

                        if (newWordprocessingDocument?.MainDocumentPart?.ImageParts != null)
                        {
                            // This must run after the body elements are inserted, because the blip
                            // lookup searches the inserted template elements for the template's old
                            // relationship id.
                            newWordprocessingDocument?.MainDocumentPart?.ImageParts.ToList().ForEach(imagePart =>
                            {
                                string relIdInTempDoc = newWordprocessingDocument?.MainDocumentPart?.GetIdOfPart(imagePart);
                                // AddPart places the template image in the host main part under a
                                // host relationship id, which can differ from relIdInTempDoc.
                                ImagePart newImagePart
                                 = wordProcessingDocument?.MainDocumentPart?.AddPart(imagePart);
                                // Copies the image bytes from the template part's stream into the
                                // new host part.
                                newImagePart?.FeedData(imagePart.GetStream());
                                if (newImagePart != null)
                                {
                                    // Set new rel-Id to copied image
                                    string relationshipId = wordProcessingDocument?.MainDocumentPart?.GetIdOfPart(newImagePart);
                                    // Every inserted blip that still carries the old id is
                                    // repointed for each image.
                                    foreach (Blip blip in clonedBlips.Where(b => b.Embed == relIdInTempDoc).ToList())
                                    {
                                        blip.Embed = relationshipId;
                                        // Dropping repointed blips from the list stops a later
                                        // image from repointing them a second time when that
                                        // image's template id equals this image's new host id.
                                        clonedBlips.Remove(blip);
                                    }
                                }
                            });
                        }
                        // Both numbering lists are read from the template before merging. They
                        // stay null when the template has no numbering part, and then no copying
                        // happens.
                        var numberingInstanceList = newWordprocessingDocument?.MainDocumentPart?.NumberingDefinitionsPart?.RootElement?.Descendants<NumberingInstance>().ToList();
                        var abrstactNumList = newWordprocessingDocument?.MainDocumentPart?.NumberingDefinitionsPart?.RootElement?.Descendants<AbstractNum>().ToList();
                        if (abrstactNumList != null)
                        {
                            foreach (var id in abrstactNumList)
                            {
                                var elementlist = wordProcessingDocument?.MainDocumentPart?.NumberingDefinitionsPart?.RootElement?.Elements<AbstractNum>();
                                // An abstract definition is copied only when the host has none
                                // with the same AbstractNumberId, so an existing host definition
                                // is kept instead of the template's.
                                if (!(elementlist?.Any(x => x.AbstractNumberId == id.AbstractNumberId) ?? false))
                                {
                                    var firstNumberingInstance = wordProcessingDocument?.MainDocumentPart?.NumberingDefinitionsPart?.RootElement?.Elements<NumberingInstance>().FirstOrDefault();
                                    if (firstNumberingInstance != null)
                                    {
                                        // Abstract definitions go before the first numbering
                                        // instance because WordprocessingML requires all
                                        // abstractNum elements to precede num elements.
                                        firstNumberingInstance.InsertBeforeSelf(id.Clone() as AbstractNum);
                                    }
                                    else
                                    {
                                        // When the host has no numbering instances yet, appending
                                        // keeps that order.
                                        wordProcessingDocument?.MainDocumentPart?.NumberingDefinitionsPart?.RootElement?.AppendChild(id.Clone() as AbstractNum);
                                    }
                                }
                            }
                        }
                        if (numberingInstanceList != null)
                        {
                            foreach (var id in numberingInstanceList)
                            {
                                var elementlist = wordProcessingDocument?.MainDocumentPart?.NumberingDefinitionsPart?.RootElement?.Elements<NumberingInstance>();
                                // Instances are matched by NumberID only. A template instance
                                // whose id already exists in the host is not copied, so lists in
                                // the inserted content use the host instance with that id.
                                if (!(elementlist?.Any(x => x.NumberID == id.NumberID) ?? false))
                                {
                                    wordProcessingDocument?.MainDocumentPart?.NumberingDefinitionsPart?.RootElement?.AppendChild(id.Clone() as NumberingInstance);
                                }
                            }
                        }
                        // Closes the template document before its MemoryStream is disposed at the
                        // end of the using block.
                        newWordprocessingDocument.Close();
                    }
                }
            }

            // Sometimes Text and Paragraph structures are mixed, such as within the known issues text fields.
            if (placeholder?.Parent?.Parent is Paragraph)
            {
                //remove paragraph if the placeholder is located falsely at the paragraph
                placeholder?.Parent?.Parent?.Remove();
            }
            else
            {
                //remove if placeholder is located at table.
                placeholder?.Parent?.Remove();
            }
        }

        /// <summary>
        /// Strips all braces, splits on ';' and takes the third part, so '{X;
        /// SafetyValidation.F1.Available; Sub\Doc}' returns 'Doc'. When there is a backslash, only
        /// the text after the first one is kept up to the next: 'A\B\C' gives 'B' and 'Sub\' gives
        /// an empty string. Without a backslash, the trimmed third part is returned as is. Any
        /// count of parts other than three returns null.
        /// </summary>
        private string GetWordDocumentName(string placeholderText)
        {
            string[] arrText = placeholderText.Replace("{", string.Empty).Replace("}", string.Empty).Trim().Split(';');
            // Contains: "Condition; WordDocument; Placeholder-text"
            if (arrText.Length != 3)
            {
                return null;
            }
            string result = arrText[2].Trim();
            if (result.Contains(@"\"))
            {
                string[] parts = result.Split('\\');
                if (parts.Length > 1)
                {
                    return parts[1].Trim();
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// Reads the second ';'-separated part as 'SafetyValidation.Name.State', requiring exactly
        /// three dot parts, and does not check the first part. Safety functions are searched first,
        /// so once a name matches a function, a test with the same variable name is never
        /// considered.
        /// </summary>
        private bool IsConditionSatisfied(string placeholderText)
        {
            // Braces are not stripped here; with three parts they stay on the outer parts and
            // leave the middle one untouched.
            string[] arrOuterParts = placeholderText.Split(';');
            // Contains: "Condition; WordDocument; Placeholder-text"
            if (arrOuterParts.Length != 3)
            {
                return false;
            }

            string[] arrInnerParts = arrOuterParts[1].Trim().Split('.');
            // Contains: "SafetyValidation. [SafetyFunction / SafetyTest]. [Available / Selectable / Passed]"
            if (arrInnerParts.Length != 3)
            {
                return false;
            }

            string availableElementName = arrInnerParts[1].Trim();
            if (GetSafetyFunctionByName(availableElementName) != null)
            {
                // For a function only the state 'Available' passes, so
                // 'SafetyValidation.F1.Passed' returns false.
                if (!(arrInnerParts[2].Trim() == "Available"))
                {
                    return false;
                }

                //necesary for test detail
                if (!_additionalInputs.ContainsKey("Function"))
                {
                    // An existing key is kept, so the first value added during this call wins.
                    _additionalInputs.Add("Function", availableElementName);
                }
                return true;
            }

            ISafetyTest safetyTest = GetSafetyTestByName(availableElementName);
            if (safetyTest != null)
            {
                // 'Selectable' also needs IsTestSelectable. If the test is not selectable, control
                // falls through to the 'Passed' comparison, which then fails and leads to false.
                if (arrInnerParts[2].Trim() == "Selectable" && safetyTest.IsTestSelectable)
                {
                    if (!_additionalInputs.ContainsKey("TestName"))
                    {
                        _additionalInputs.Add("TestName", availableElementName);
                    }

                    if (!_additionalInputs.ContainsKey("Function"))
                    {
                        // Function comes from the test's own safety function, so the nested
                        // template gets both the test and the function it belongs to.
                        _additionalInputs.Add("Function", safetyTest.SafetyFunction.FunctionNameForVariable);
                    }
                    return true;
                }

                if (arrInnerParts[2].Trim() == "Passed")
                {
                    // 'Passed' adds no inputs and only compares the current TestStatus. Any other
                    // state, or a name matching neither list, ends in false.
                    return safetyTest.TestStatus == Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.TestStatus.Passed;
                }
            }
            return false;
        }
    }
}
