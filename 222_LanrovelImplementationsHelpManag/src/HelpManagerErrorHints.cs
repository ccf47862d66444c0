namespace Lanrovel.Implementations.HelpManager.ErrorHints
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Xml.Serialization;

    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Engineering.HelpManager.Contracts.Services.ErrorHints;
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.Engineering.PackageManagement.Contracts.Services;
    using Lanrovel.Implementations.HelpManager.ErrorHints.Datastore;
    using Lanrovel.Model.Device;

    /// <summary>
    /// Loads the error hints of a device from the installed error hints packages (content "Help",
    /// property HelpType "ErrorHints"): the hint files whose device encoded type pattern matches the
    /// device's encoded type, in the help language (the current language, else English).
    /// </summary>
    [Component]
    public class HelpManagerErrorHints : IHelpManagerErrorHints
    {
        private const string HelpContentType = "Help";

        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(ErroHintsModel));

        private readonly ITracing tracing;

        /// <summary>The hints of each loaded device by error number, keyed by device Id.</summary>
        private readonly Dictionary<string, Dictionary<int, IErrorHint>> errorHints = new Dictionary<string, Dictionary<int, IErrorHint>>();

        public HelpManagerErrorHints()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        public void LoadErrorHints(IDevice device)
        {
            this.tracing.EnterService(device);
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            string encodedType = SystemManager.GetService<IDescriptionManager>().GetDescription(device).Identity.EncodedType;
            var models = new List<ErroHintsModel>();
            foreach (FileInfo file in SystemManager.GetService<IModuleRepositoryAccess>().GetModules(".xml", HelpContentType, IsErrorHintsPackage))
            {
                ErroHintsModel model = this.Read(file);
                if (model != null && model.ErrorHints != null && Matches(encodedType, model.DeviceEncodedTypePattern))
                {
                    models.Add(model);
                }
            }

            var hints = new Dictionary<int, IErrorHint>();
            foreach (ErroHintsModel model in SelectLanguage(models, CultureSettings.Language) ?? SelectLanguage(models, new CultureInfo("en-US")) ?? new List<ErroHintsModel>())
            {
                foreach (ErrorHint hint in model.ErrorHints)
                {
                    hints[hint.ErrorNumber] = hint;
                }
            }

            this.errorHints[device.Id] = hints;
            this.tracing.LeaveService(hints.Count);
        }

        /// <summary>
        /// Returns the hint for the error number, or null when the device's hints hold none or were
        /// not loaded.
        /// </summary>
        public IErrorHint GetErrorHintData(IDevice device, int errorNumber)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            Dictionary<int, IErrorHint> hints;
            IErrorHint hint;
            return this.errorHints.TryGetValue(device.Id, out hints) && hints.TryGetValue(errorNumber, out hint) ? hint : null;
        }

        private static bool IsErrorHintsPackage(PackageManifest packageManifest)
        {
            return packageManifest.Properties.Contains("HelpType") && packageManifest.Properties["HelpType"] == "ErrorHints";
        }

        /// <summary>A pattern holds '*' for any characters and '?' for one, e.g. "E84AVSC*".</summary>
        private static bool Matches(string encodedType, string pattern)
        {
            if (string.IsNullOrEmpty(encodedType) || string.IsNullOrEmpty(pattern))
            {
                return false;
            }

            string expression = "^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
            return Regex.IsMatch(encodedType, expression, RegexOptions.IgnoreCase);
        }

        /// <summary>The models in the culture's language, or null when there are none.</summary>
        private static List<ErroHintsModel> SelectLanguage(List<ErroHintsModel> models, CultureInfo culture)
        {
            var selected = models.Where(model => model.Culture != null && string.Equals(model.Culture.Split('-')[0], culture.TwoLetterISOLanguageName, StringComparison.OrdinalIgnoreCase)).ToList();
            return selected.Count > 0 ? selected : null;
        }

        /// <summary>A file that does not read as error hints is traced and skipped.</summary>
        private ErroHintsModel Read(FileInfo file)
        {
            try
            {
                using (var stream = file.OpenRead())
                {
                    return (ErroHintsModel)Serializer.Deserialize(stream);
                }
            }
            catch (Exception ex)
            {
                this.tracing.Exception(ex);
                return null;
            }
        }
    }
}
