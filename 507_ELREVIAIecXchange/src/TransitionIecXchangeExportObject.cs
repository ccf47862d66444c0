using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TransitionObject;
using System;
using System.Linq;
using System.Xml.Linq;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// IecXchange export object of a transition of an SFC POU
    /// </summary>
    internal class TransitionIecXchangeExportObject : AbstractIecXchangeExportObject
    {
        private readonly ITransitionObject _transitionObject;

        /// <summary>
        /// Initializes a new instance of the <see cref="TransitionIecXchangeExportObject" /> class.
        /// </summary>
        /// <param name="parent">The parent export object.</param>
        /// <param name="node">The correlating export tool tree node</param>
        /// <param name="transitionObject">The <see cref="ITransitionObject"/> this export object is related to.</param>
        internal TransitionIecXchangeExportObject(IIecXchangeExportObject parent, ExportTTNode node, ITransitionObject transitionObject)
            : base(parent, node)
        {
            _transitionObject = transitionObject;
        }

        /// <summary>
        /// Gets the <see cref="IecXchangeObjectType">type</see> of this IecXchange export object.
        /// </summary>
        /// <value>The type of this export object.</value>
        public override IecXchangeObjectType Type
        {
            get
            {
                return IecXchangeObjectType.Transition;
            }
        }

        /// <summary>
        /// Exports the object.
        /// </summary>
        /// <param name="elem">The element to add this object to in an XML file.</param>
        /// <param name="settings">The export settings.</param>
        /// <param name="reporter">The <see cref="IIecXchangeReporter" /> instance used to report warnings and errors</param>
        internal override void Export(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter)
        {
            HasBeenExported = true;
            if (!MarkedForExport)
            {
                return;
            }

            // The nesting Transition, Condition, PredicateContent is fixed, and the body always
            // goes into PredicateContent.
            XElement transElem = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Transition", new XAttribute("name", Name));
            elem.Add(transElem);

            XElement conditionElem = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Condition");
            transElem.Add(conditionElem);

            XElement bodyElem = new XElement(IecXchangeNamespaces.NS_DEFAULT + "PredicateContent");
            conditionElem.Add(bodyElem);

            // The first registered exporter that accepts the implementation is used. With no
            // exporters registered, exporter is null.
            IIecXchangeBodyExporter exporter = APEnvironment.BodyExporters?.FirstOrDefault(exp => exp.CanExportBody(ProjectHandle, ObjectGuid, _transitionObject.Implementation));
            // "is not true" covers both a missing exporter (null) and an exporter returning false.
            // Either way an empty ST body and a warning are written.
            if (exporter?.ExportBody(bodyElem, ProjectHandle, ObjectGuid, _transitionObject.Implementation, reporter) is not true)
            {
                AbstractIecXchangeExportObject.ExportEmptySTBody(bodyElem);
                reporter.ReportWarning(ProjectHandle, ObjectGuid, Resources.ExportWarning_ImplementationLanguageNotSupported);
            }
        }

        // The duplication mode has to be specified on the duplication mode subobject of a transition.
        protected override Guid DuplicationModeProperty
        {
            get
            {
                return GUID_TRANSITION_DUPLICATION_MODE_PROPERTY;
            }
        }

        protected static readonly Guid GUID_TRANSITION_DUPLICATION_MODE_PROPERTY = new Guid("{B692D244-1E38-4327-8158-14155DCD4996}");
    }
}
