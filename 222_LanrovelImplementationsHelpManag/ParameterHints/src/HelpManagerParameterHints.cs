/*
 * Looks up the hint text of a parameter and either returns it, as plain or RTF text, or hands it
 * to the hint views through the show and update events. A lookup finds the parameter's device and
 * asks that device's hints strategy for the product line, the device type and the module offset.
 * It then shifts the parameter id by the offset and matches it against the family's hints. Hints
 * are read from the installed packages once per family and language and are kept in hintsByFamily
 * for the life of the object.
 */
namespace Lanrovel.Implementations.HelpManager.ParameterHints
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml;

    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Engineering.HelpManager.Contracts.Services.ParameterHints;
    using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities.Strategies;
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.Engineering.PackageManagement.Contracts.Services;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Services;
    using Lanrovel.Implementations.HelpManager.Utilities;
    using Lanrovel.Model.Device;

    /// <summary>
    /// Gives the hint of a parameter from the installed parameter hints packages (content "Help",
    /// property HelpType "ParameterHints", one per ProductFamily) and tells the hint views to show,
    /// update or close it. A hint file is
    /// &lt;ParameterHints&gt;&lt;FileIdentification ProductFamily="9400" Version="1" Language="en-US"/&gt;
    /// &lt;Hint Id="C00011:000" DeviceType="HighLine"&gt;text&lt;/Hint&gt;...&lt;/ParameterHints&gt;
    /// (or a codelist root with FileInfo, as the import accepts); a hint without DeviceType is for
    /// every device type of the family. The device's hints strategy gives the family (product
    /// line), the device type and the module offset that module parameters are shifted by.
    /// </summary>
    [Component]
    public class HelpManagerParameterHints : IHelpManagerParameterHints
    {
        /// <summary>
        /// Only packages of this content are searched for hint files.
        /// </summary>
        private const string HelpContentType = "Help";

        private readonly ITracing tracing;

        /// <summary>The hints of each product family and help language.</summary>
        private readonly Dictionary<string, List<Hint>> hintsByFamily = new Dictionary<string, List<Hint>>();

        public HelpManagerParameterHints()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Raised by ShowParameterHintHelp even when no hint exists; the event data's first value
        /// is then false and both texts are null.
        /// </summary>
        public event EventHandler<HelpParmeterEventArgs> ShowParameterHelp;

        public event EventHandler<HelpParmeterEventArgs> UpdateParameterHelp;

        public event EventHandler<EventArgs> CloseParameterHelp;

        /// <summary>The hint text, or null when the parameter has none.</summary>
        public string GetText(IParameter parameter)
        {
            // The private overload dereferences the parameter, so null is rejected here.
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }

            return this.GetText(parameter, SystemManager.GetService<IParameterManager>().GetDevice(parameter));
        }

        public string GetRtfText(IParameter parameter)
        {
            // A parameter without a hint gives null, and ToRtf passes null through.
            return ToRtf(this.GetText(parameter));
        }

        public void ShowParameterHintHelp(IParameter parameter)
        {
            this.Raise(this.ShowParameterHelp, parameter);
        }

        public void UpdateParameterHintHelp(IParameter parameter)
        {
            this.Raise(this.UpdateParameterHelp, parameter);
        }

        public void CloseParameterHintHelp()
        {
            // This needs no parameter or text, so it bypasses Raise.
            this.CloseParameterHelp?.Invoke(this, EventArgs.Empty);
        }

        private void Raise(EventHandler<HelpParmeterEventArgs> handler, IParameter parameter)
        {
            this.tracing.EnterService(parameter);
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }

            IDevice device = SystemManager.GetService<IParameterManager>().GetDevice(parameter);
            string text = this.GetText(parameter, device);
            // Handlers get both the RTF and the plain form of the same text, plus the device it
            // was looked up for.
            handler?.Invoke(this, new HelpParmeterEventArgs(text != null, parameter, ToRtf(text), text, device));
            // The trace records whether a hint was found.
            this.tracing.LeaveService(text != null);
        }

        private string GetText(IParameter parameter, IDevice device)
        {
            // Without a device or an id there is nothing to match, so the lookup gives null
            // instead of throwing.
            if (device == null || parameter.Id == null)
            {
                return null;
            }

            // The encoded type selects the strategy and, through it, the product line whose hints
            // are searched.
            string deviceType = SystemManager.GetService<IDescriptionManager>().GetDescription(device).Identity.EncodedType;
            IDeviceHintsStrategy strategy = HelpManagerStrategyProvider.DeviceHintsStrategy(deviceType);
            // A device type that has no hints strategy has no hints.
            if (strategy == null)
            {
                return null;
            }

            // The device type compared with a hint's DeviceType attribute is derived by the
            // strategy in two steps from the device and the parameter.
            string tdDeviceType = strategy.GetTDInfoDeviceType(strategy.GetEncodedTypeForHint(device, parameter));
            ParameterId id = Shift(parameter.Id, strategy.GetModuleOffset(device, parameter));
            // The first hint with an equal id whose DeviceType is empty or equal ignoring case
            // wins. Hints keep file order, so an earlier general hint shadows a later specific
            // one.
            Hint hint = this.GetHints(strategy.GetProductLine(deviceType)).FirstOrDefault(h =>
                id.Equals(h.Id) && (string.IsNullOrEmpty(h.DeviceType) || string.Equals(h.DeviceType, tdDeviceType, StringComparison.OrdinalIgnoreCase)));
            return hint?.Text;
        }

        /// <summary>A parameter of a module in a slot has the module's own id moved by the slot's offset.</summary>
        private static ParameterId Shift(ParameterId id, int offset)
        {
            // A zero offset returns the same instance untouched.
            if (offset == 0)
            {
                return id;
            }

            var codeId = id as CodeId;
            if (codeId != null)
            {
                // The offset is subtracted from the code, and the subcode is kept; for example,
                // code 11050 with offset 1000 becomes 10050.
                return new CodeId(codeId.Code - offset, codeId.SubCode);
            }

            var indexId = id as IndexId;
            // An id of any other kind is returned unchanged.
            return indexId != null ? new IndexId(indexId.Index - offset, indexId.SubIndex) : id;
        }

        /// <summary>The family's hints in the help language (the current language, else English).</summary>
        private List<Hint> GetHints(string productFamily)
        {
            // The key joins the family and the current language name, for example 9400|de-DE, so a
            // language switch loads and caches a separate list.
            string key = productFamily + "|" + CultureSettings.Language.Name;
            List<Hint> hints;
            if (!this.hintsByFamily.TryGetValue(key, out hints))
            {
                var files = new List<KeyValuePair<string, XmlElement>>();
                // Only .xml module files of Help packages whose HelpType and ProductFamily match
                // are read.
                foreach (FileInfo file in SystemManager.GetService<IModuleRepositoryAccess>().GetModules(".xml", HelpContentType, manifest => IsHintsPackage(manifest, productFamily)))
                {
                    // Files that fail to load, or that lack an identification node, are left out.
                    XmlElement identification = this.Read(file);
                    if (identification != null)
                    {
                        files.Add(new KeyValuePair<string, XmlElement>(identification.GetAttribute("Language"), identification));
                    }
                }

                // Files in the current language win. English is used only when there are none, and
                // with neither the family gets an empty list.
                var selected = SelectLanguage(files, CultureSettings.Language) ?? SelectLanguage(files, new CultureInfo("en-US")) ?? Enumerable.Empty<XmlElement>();
                // The hints of all selected files are merged. Each identification node's parent is
                // the root, so its Hint children are read under either root layout.
                hints = selected.SelectMany(identification => identification.ParentNode.SelectNodes("Hint").OfType<XmlElement>())
                    .Select(node => new Hint { Id = ParameterId.FromIdString(node.GetAttribute("Id")), DeviceType = node.GetAttribute("DeviceType"), Text = node.InnerText.Trim() })
                    .ToList();
                // The list is cached even when empty, so a family without hint files is not
                // searched again.
                this.hintsByFamily[key] = hints;
            }

            return hints;
        }

        private static bool IsHintsPackage(PackageManifest packageManifest, string productFamily)
        {
            // HelpType must equal ParameterHints exactly, while ProductFamily is compared ignoring
            // case.
            return packageManifest.Properties.Contains("HelpType") && packageManifest.Properties["HelpType"] == "ParameterHints"
                && packageManifest.Properties.Contains("ProductFamily") && string.Equals(packageManifest.Properties["ProductFamily"], productFamily, StringComparison.OrdinalIgnoreCase);
        }

        private static IEnumerable<XmlElement> SelectLanguage(List<KeyValuePair<string, XmlElement>> files, CultureInfo culture)
        {
            // Only the language part counts, so files marked en-GB and en-US are both taken for
            // any English culture.
            var selected = files.Where(file => string.Equals(file.Key.Split('-')[0], culture.TwoLetterISOLanguageName, StringComparison.OrdinalIgnoreCase)).Select(file => file.Value).ToList();
            // Returning null rather than an empty list lets the caller fall back with ??.
            return selected.Count > 0 ? selected : null;
        }

        /// <summary>The file's identification node; a file that does not read as parameter hints is traced and skipped.</summary>
        private XmlElement Read(FileInfo file)
        {
            try
            {
                var document = new XmlDocument();
                document.Load(file.FullName);
                // The ParameterHints layout is tried first, then the codelist one; a file with
                // neither gives null.
                return (document.SelectSingleNode("ParameterHints/FileIdentification") ?? document.SelectSingleNode("codelist/FileInfo")) as XmlElement;
            }
            catch (Exception ex)
            {
                // A load or parse error skips only this file, so one broken file does not stop the
                // others.
                this.tracing.Exception(ex);
                return null;
            }
        }

        /// <summary>The text as a plain RTF document; null stays null.</summary>
        private static string ToRtf(string text)
        {
            if (text == null)
            {
                return null;
            }

            var rtf = new StringBuilder(@"{\rtf1\ansi ");
            // CRLF is folded to LF first, so each line break yields exactly one \par.
            foreach (char character in text.Replace("\r\n", "\n"))
            {
                // Backslash and braces are RTF control characters and are escaped with a
                // backslash.
                if (character == '\\' || character == '{' || character == '}')
                {
                    rtf.Append('\\').Append(character);
                }
                else if (character == '\n')
                {
                    rtf.Append(@"\par ");
                }
                else if (character > 127)
                {
                    rtf.Append(@"\u").Append(((short)character).ToString(CultureInfo.InvariantCulture)).Append('?');
                }
                else
                {
                    rtf.Append(character);
                }
            }

            return rtf.Append('}').ToString();
        }

        /// <summary>
        /// One Hint element's id, device type and trimmed text; DeviceType is empty when the
        /// attribute is absent, which makes the hint match every device type.
        /// </summary>
        private class Hint
        {
            public ParameterId Id { get; set; }

            public string DeviceType { get; set; }

            public string Text { get; set; }
        }
    }
}
