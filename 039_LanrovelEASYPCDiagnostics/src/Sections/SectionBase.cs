/*
 * Base for every diagnostics section that the composition container discovers. A section gathers
 * its data into the shared report, can reload that data from a saved report, and supplies a
 * control to show it. The report object is injected by the container after construction, so it is
 * not yet set inside a derived constructor. Derived sections use the static helpers to build
 * report XML and read it back, and to find a machine-wide software registry key under either
 * registry view.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Forms;
using System.Xml;

namespace Lanrovel.EASYPCDiagnostics.Sections
{
	using System.Diagnostics.CodeAnalysis;
	using System.Globalization;
	using JetBrains.Annotations;
	using Lanrovel.EASYPCDiagnostics.HelperClasses;
	using Microsoft.Win32;

	[UsedImplicitly]
    public abstract class SectionBase
    {
        /// <summary>
        /// Set by the container through the import; the private setter means sections only read it.
        /// </summary>
        [Import]
        protected Lanrovel.EASYPCDiagnostics.Report.DiagnosticsReport DiagnosticsReport { get; private set; }

        public abstract string DisplayName { get; }

        public abstract string ReportSectionName { get; }

        /// <summary>
        /// Sort key; the sections manager runs sections in ascending Index order.
        /// </summary>
        public abstract int Index { get; }

        /// <summary>
        /// Collects live data and adds it to the report; the callback takes progress within this
        /// section (0 to 100) and a name shown in the progress text.
        /// </summary>
        public abstract void RetrieveSectionData(Action<int, string> setProgressAction);

        public abstract void LoadSectionData();

        public abstract Control SectionControl { get; }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Will be used in the future by Sections that have other sections as a dependency")]
        protected static RegistryKey GetSoftwareRegistryKey(string path)
        {
            // Tries the native view first, then the 32-bit redirection node; returns null if
            // neither exists, and the caller owns any key returned and should dispose it.
            string searchPath = string.Format(CultureInfo.InvariantCulture, "Software\\{0}", path);

            RegistryKey rk = Registry.LocalMachine.OpenSubKey(searchPath);
            if (rk == null)
            {
                searchPath = string.Format(CultureInfo.InvariantCulture, "Software\\Wow6432Node\\{0}", path);
                rk = Registry.LocalMachine.OpenSubKey(searchPath);
            }

            return rk;
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Will be used in the future by Sections that have other sections as a dependency")]
        protected static XmlElement AppendElement(XmlElement parent, string name, string value)
        {
            var doc = parent.OwnerDocument;

            if (doc == null)
            {
                return null;
            }

            // The element is created by the parent's owner document, so the parent need not itself
            // be attached to that document.
            var appendElement = doc.CreateElement(name);
            appendElement.InnerText = value;
            parent.AppendChild(appendElement);

            return appendElement;
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Will be used in the future by Sections that have other sections as a dependency")]
        protected static string GetValue(XmlElement parent, string name)
        {
            try
            {
                // The indexer gives the first child element with this name, or null; a null parent
                // throws, which is logged, and the caller gets null.
                var element = parent[name];

                return element?.InnerText;
            }
            catch (Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
                return null;
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Will be used in the future by Sections that have other sections as a dependency")]
        protected static string GetNodeValue(XmlNode parent, string name)
        {
            try
            {
                var element = parent[name];

                return element?.InnerText;
            }
            catch (Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
                return null;
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Will be used in the future by Sections that have other sections as a dependency")]
        protected static bool GetBooleanValue(XmlElement parent, string name)
        {
            var value = GetValue(parent, name);

            // Missing or unparsable values give false; only text that bool.TryParse accepts, such
            // as "True" or "false", is used, so "1" yields false.
            if (value != null && bool.TryParse(value, out var result))
            {
                return result;
            }

            return false;
        }
    }
}
