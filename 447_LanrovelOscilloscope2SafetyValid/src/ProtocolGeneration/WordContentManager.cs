/*
 * Fills placeholders in a Word package, covering the body and the footers. ProcessWordDocument
 * first strips all highlighting. It then gathers placeholder text that Word may have split across
 * several runs, merges each placeholder into a single Text node, and routes it by its "{Pn" prefix
 * to a lazily created tag processor. Finally it sets every table to autofit layout. All processors
 * share this instance's arguments and additionalInputs dictionary, so inputs added to that
 * dictionary are visible to every processor.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Lanrovel.Oscilloscope2.SafetyValidation.ProtocolGeneration.PlaceholderTagProcessors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Text = DocumentFormat.OpenXml.Wordprocessing.Text;

namespace Lanrovel.Oscilloscope2.SafetyValidation.ProtocolGeneration
{
    internal class WordContentManager
    {
        private ProtocolGenerationArguments _protocolGenerationArguments;

        protected Dictionary<string, string> additionalInputs;

        private TagProcessor p1TagProcessor;

        /// <summary>
        /// Each processor is created on first use and reused for every later placeholder within
        /// this manager.
        /// </summary>
        private Lanrovel.Oscilloscope2.SafetyValidation.ProtocolGeneration.PlaceholderTagProcessors.TagProcessor P1TagProcessor
        {
            get
            {
                if (p1TagProcessor == null)
                {
                    p1TagProcessor = new P1TagProcessor(_protocolGenerationArguments, additionalInputs);
                }
                return p1TagProcessor;
            }
        }

        private TagProcessor p3TagProcessor;

        private Lanrovel.Oscilloscope2.SafetyValidation.ProtocolGeneration.PlaceholderTagProcessors.TagProcessor P3TagProcessor
        {
            get
            {
                if (p3TagProcessor == null)
                {
                    p3TagProcessor = new P3TagProcessor(_protocolGenerationArguments, additionalInputs);
                }
                return p3TagProcessor;
            }
        }

        private TagProcessor p4TagProcessor;

        private Lanrovel.Oscilloscope2.SafetyValidation.ProtocolGeneration.PlaceholderTagProcessors.TagProcessor P4TagProcessor
        {
            get
            {
                if (p4TagProcessor == null)
                {
                    p4TagProcessor = new P4TagProcessor(_protocolGenerationArguments, additionalInputs);
                }
                return p4TagProcessor;
            }
        }

        private TagProcessor p5TagProcessor;

        private Lanrovel.Oscilloscope2.SafetyValidation.ProtocolGeneration.PlaceholderTagProcessors.TagProcessor P5TagProcessor
        {
            get
            {
                if (p5TagProcessor == null)
                {
                    p5TagProcessor = new P5TagProcessor(_protocolGenerationArguments, additionalInputs);
                }
                return p5TagProcessor;
            }
        }

        private TagProcessor p6TagProcessor;

        private Lanrovel.Oscilloscope2.SafetyValidation.ProtocolGeneration.PlaceholderTagProcessors.TagProcessor P6TagProcessor
        {
            get
            {
                if (p6TagProcessor == null)
                {
                    p6TagProcessor = new P6TagProcessor(_protocolGenerationArguments, additionalInputs);
                }
                return p6TagProcessor;
            }
        }

        private TagProcessor p7TagProcessor;

        private Lanrovel.Oscilloscope2.SafetyValidation.ProtocolGeneration.PlaceholderTagProcessors.TagProcessor P7TagProcessor
        {
            get
            {
                if (p7TagProcessor == null)
                {
                    p7TagProcessor = new P7TagProcessor(_protocolGenerationArguments, additionalInputs);
                }
                return p7TagProcessor;
            }
        }

        /// <summary>
        /// The non-greedy group stops at the first closing brace, so "{P1;A}{P1;B}" gives two
        /// matches, not one.
        /// </summary>
        private const string P1RegexString = @"{P1;(.*?)}";

        public WordContentManager(ProtocolGenerationArguments protocolGenerationArguments, Dictionary<string, string> additionalInputs)
        {
            _protocolGenerationArguments = protocolGenerationArguments;
            this.additionalInputs = additionalInputs;
        }

        /// <summary>
        /// Placeholders are replaced before tables are formatted, so table layout is applied to the
        /// final text.
        /// </summary>
        internal void ProcessWordDocument(WordprocessingDocument wordProcessingDocument)
        {
            RemoveHighlights(wordProcessingDocument);
            ReplacePlaceholders(wordProcessingDocument);
            FormatTables(wordProcessingDocument);
        }

        private void FormatTables(WordprocessingDocument wordProcessingDocument)
        {
            IEnumerable<Table> tableList = wordProcessingDocument.MainDocumentPart?.Document?.Body?.Descendants<Table>();
            if (tableList == null) return;

            foreach (Table oTable in tableList)
            {
                TableProperties prop = oTable.GetFirstChild<TableProperties>();
                if (prop != null)
                {
                    TableProperties tableProperties = prop;
                    // Any existing layout setting is overwritten with autofit. Tables without
                    // properties get a new properties element as their first child.
                    TableLayout tableLayout = new TableLayout() { Type = TableLayoutValues.Autofit };
                    tableProperties.TableLayout = tableLayout;
                }
                else
                {
                    prop = new TableProperties(new TableLayout() { Type = TableLayoutValues.Autofit });
                    oTable.PrependChild(prop);
                }
            }
        }

        private void RemoveHighlights(WordprocessingDocument wordProcessingDocument)
        {
            if (wordProcessingDocument?.MainDocumentPart?.Document?.Body != null)
            {
                // ToList copies the matches first, because removing elements while enumerating
                // Descendants would change the tree under the enumerator.
                foreach (var highlight in wordProcessingDocument.MainDocumentPart.Document.Body.Descendants<Highlight>().ToList())
                    highlight.Remove();
            }

            if (wordProcessingDocument?.MainDocumentPart?.FooterParts != null)
            {
                foreach (var footerPart in wordProcessingDocument.MainDocumentPart.FooterParts)
                {
                    foreach (var highlight in footerPart.Footer.Descendants<Highlight>().ToList())
                        highlight.Remove();
                }
            }
        }

        private void ReplacePlaceholders(WordprocessingDocument wordProcessingDocument)
        {
            // Nodes beginning with "{P1" are handled whole and skip the rest. Every other node
            // first gets its inline P1 values substituted, then is checked against P3 to P7. Those
            // checks are separate ifs rather than else-ifs, so each later check sees whatever text
            // the previous processor left behind.
            this.GetPlaceholderNodes(wordProcessingDocument).ForEach(placeholder =>
            {
                if (placeholder.Text.StartsWith("{P1"))
                {
                    P1TagProcessor.ProcessTag(placeholder, wordProcessingDocument);
                    return;
                }
                var textAfterP1 = this.GetStringWithoutP1Placeholder(placeholder.Text);
                placeholder.Text = textAfterP1;
                if (placeholder.Text.StartsWith("{P3"))
                {
                    P3TagProcessor.ProcessTag(placeholder, wordProcessingDocument);
                }

                if (placeholder.Text.StartsWith("{P4"))
                {
                    P4TagProcessor.ProcessTag(placeholder, wordProcessingDocument);
                }

                if (placeholder.Text.StartsWith("{P5"))
                {
                    P5TagProcessor.ProcessTag(placeholder, wordProcessingDocument);
                }

                if (placeholder.Text.StartsWith("{P6"))
                {
                    P6TagProcessor.ProcessTag(placeholder, wordProcessingDocument);
                }

                if (placeholder.Text.StartsWith("{P7"))
                {
                    P7TagProcessor.ProcessTag(placeholder, wordProcessingDocument);
                }
            });
        }

        /// <summary>
        /// Example: with additionalInputs["Name"] = "Bob", "{P3;x {P1;Name}}" becomes "{P3;x Bob}".
        /// A match with no input is skipped through NextMatch. After any replacement the search
        /// restarts from the beginning of the string, so earlier skipped matches are found and
        /// skipped again.
        /// </summary>
        private string GetStringWithoutP1Placeholder(string placeholderTag)
        {
            Match match = System.Text.RegularExpressions.Regex.Match(placeholderTag, P1RegexString);
            while (match.Success)
            {
                var newValue = P1TagProcessor.GetReplacementValue(match.Value);
                if (newValue == match.Value)
                {
                    match = match.NextMatch();
                    continue;
                }
                placeholderTag = placeholderTag.Replace(match.Value, newValue);
                match = Regex.Match(placeholderTag, P1RegexString);
            }
            return placeholderTag;
        }

        /// <summary>
        /// Word often splits typed text across runs. Example: the runs "{P1;Dev", "iceData.Na" and
        /// "me}" are queued until braces balance. The first node then receives
        /// "{P1;DeviceData.Name}", and the other nodes are removed. The merged first nodes are
        /// returned in document order.
        /// </summary>
        private List<Text> GetPlaceholderNodes(WordprocessingDocument wordProcessingDocument)
        {
            var nodesWithPlaceholders = new List<Text>();

            var allNodes = GetAllTextNodesAvailableInDocument(wordProcessingDocument);

            var textNodesToBeProcessed = new Queue<Text>();

            string totalText = string.Empty;
            foreach (var text in allNodes)
            {
                if (!String.IsNullOrEmpty(text.Text))
                {
                    // Nodes before any opening brace are ignored. Once a node containing "{" is
                    // queued, every following non-empty node is collected until the brace counts
                    // balance.
                    if (textNodesToBeProcessed.Count == 0 && !text.Text.Contains("{")) continue;
                    if (text.Text.Contains("{"))
                    {
                        textNodesToBeProcessed.Enqueue(text);
                        totalText += text.Text;
                    }
                    else if (textNodesToBeProcessed.Count > 0)
                    {
                        textNodesToBeProcessed.Enqueue(text);
                        totalText += text.Text;
                    }

                    // A single node such as "Value {P1;X}" balances at once and is returned as a
                    // whole. Its P1 part is then handled by the inline substitution, because the
                    // node does not start with "{P1".
                    if (IsOpeningAndCLosingCountMatch(totalText))
                    {
                        var firstNode = textNodesToBeProcessed.Dequeue();
                        firstNode.Text = totalText;
                        while (textNodesToBeProcessed.Count > 0)
                        {
                            var nextTextNode = textNodesToBeProcessed.Dequeue();

                            // The whole parent element, normally the run, is removed along with
                            // the node, so any other content of that run is dropped as well.
                            if (nextTextNode.Parent != null)
                            {
                                nextTextNode.Parent.Remove();
                                continue;
                            }

                            nextTextNode.Remove();
                        }
                        nodesWithPlaceholders.Add(firstNode);
                        totalText = string.Empty;
                    }
                }
            }

            return nodesWithPlaceholders;
        }

        /// <summary>
        /// Only counts are compared, not order, so "}{" counts as balanced and so does text with no
        /// braces at all.
        /// </summary>
        private bool IsOpeningAndCLosingCountMatch(string text)
        {
            var openingBraceCount = text.Count(c => c == '{');

            var closingBraceCount = text.Count(c => c == '}');

            return openingBraceCount == closingBraceCount;
        }

        /// <summary>
        /// Body nodes come first, then each footer part in turn. Headers are not included.
        /// </summary>
        private List<Text> GetAllTextNodesAvailableInDocument(WordprocessingDocument wordProcessingDocument)
        {
            var allTextNodes = new List<Text>();

            if (wordProcessingDocument?.MainDocumentPart?.Document?.Body != null)
            {
                allTextNodes.AddRange(wordProcessingDocument.MainDocumentPart.Document.Body.Descendants<Text>().ToList());
            }

            var footerParts = wordProcessingDocument?.MainDocumentPart?.FooterParts?.ToList();
            if (footerParts != null)
            {
                foreach (var footerPart in footerParts)
                {
                    allTextNodes.AddRange(footerPart.Footer.Descendants<Text>().ToList());
                }
            }

            return allTextNodes;
        }
    }
}
