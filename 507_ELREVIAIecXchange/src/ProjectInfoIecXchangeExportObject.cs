using PELTELOR.ElreVia.ProjectInfoObject;
using System;
using System.Xml.Linq;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Export object for project information
    /// </summary>
    internal class ProjectInfoIecXchangeExportObject : AbstractIecXchangeExportObject
    {
        internal readonly IProjectInfoObject _projectInfoObject;
        internal readonly string _stProjectInformation;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectInfoIecXchangeExportObject" /> class.
        /// </summary>
        /// <param name="parent">The parent export object.</param>
        /// <param name="node">The correlating export tool tree node</param>
        /// <param name="projectInfoObject">The project information object.</param>
        internal ProjectInfoIecXchangeExportObject(IIecXchangeExportObject parent, ExportTTNode node, IProjectInfoObject projectInfoObject)
            : base(parent, node)
        {
            _projectInfoObject = projectInfoObject;

            // There is no project information in IEC 61131-3. Therefor create a documentation object and add the information here.
            _stProjectInformation = "Project Information" + Environment.NewLine +
                "-------------------";

            // A missing or non-string value comes back as null, which concatenates as empty, so
            // the label line is still written, e.g. "Title: ".
            _stProjectInformation += Environment.NewLine + "Title: " + GetProjectInfoValue<string>(_projectInfoObject, "Title");
            _stProjectInformation += Environment.NewLine + "Version: " + GetProjectInfoValue<string>(_projectInfoObject, "Version");
            _stProjectInformation += Environment.NewLine + "Company: " + GetProjectInfoValue<string>(_projectInfoObject, "Company");
            _stProjectInformation += Environment.NewLine + "Author: " + GetProjectInfoValue<string>(_projectInfoObject, "Author");
            // The description goes on its own line below its label because it may span several
            // lines.
            _stProjectInformation += Environment.NewLine + "Description:" + Environment.NewLine + GetProjectInfoValue<string>(_projectInfoObject, "Description");
        }

        /// <summary>
        /// Gets the <see cref="IecXchangeObjectType">type</see> of this export object.
        /// </summary>
        /// <value>The type of this export object.</value>
        public override IecXchangeObjectType Type
        {
            get
            {
                return IecXchangeObjectType.ProjectInfo;
            }
        }

        internal override void Export(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter)
        {
            HasBeenExported = true;
            if (!MarkedForExport)
            {
                return;
            }

            // CDATA keeps the line breaks and any markup characters of the information text as
            // they are.
            XElement docuElem = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Documentation",
                new XAttribute(IecXchangeNamespaces.NS_XSI + "type", "SimpleText"),
                new XCData(_stProjectInformation));
            elem.Add(docuElem);
        }

        /// <summary>
        /// Safely return a value from the project information. Returns the default value if not existing or of another type.
        /// </summary>
        /// <typeparam name="T">The desired type.</typeparam>
        /// <param name="pio">The Project Info Object</param>
        /// <param name="key">The key</param>
        /// <returns>The value</returns>
        /// <exception cref="ArgumentNullException">
        /// pio
        /// or
        /// key
        /// </exception>
        private static T GetProjectInfoValue<T>(IProjectInfoObject pio, string key)
        {
            // A null project info object makes the constructor throw here rather than produce
            // partial text.
            if (pio == null)
            {
                throw new ArgumentNullException(nameof(pio));
            }

            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            // "is T" is false for a stored null, so a null value also yields default(T).
            if (pio.ContainsValue(key) && pio.GetValue(key) is T)
            {
                return (T)pio.GetValue(key);
            }

            return default;
        }
    }
}
