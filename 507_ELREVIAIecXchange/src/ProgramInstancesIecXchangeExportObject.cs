using PELTELOR.ElreVia.TaskConfig;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// IecXchange export object for of ProgramInstance 
    /// </summary>
    internal class ProgramInstancesIecXchangeExportObject : AbstractIecXchangeExportObject
    {
        private readonly ITaskObject _taskObject;

        /// <summary>
        /// set where the key is the POU name, and the value whether export this task or not
        /// </summary>
        private readonly Dictionary<string, bool> dictPouNamesVisibility = new Dictionary<string, bool>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgramInstancesIecXchangeExportObject"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="node">The correlating tool tree node</param>
        /// <param name="taskObject">The task object.</param>
        internal ProgramInstancesIecXchangeExportObject(IIecXchangeExportObject parent, ExportTTNode node, ITaskObject taskObject)
            : base(parent, node)
        {
            _taskObject = taskObject;

            // The POU names and checked states are captured once here, so later changes to the
            // tree do not reach Export. Add throws on two children with the same name.
            foreach (ExportTTNode childNode in node.Children)
            {
                dictPouNamesVisibility.Add(childNode.Name, childNode.Checked);
            }
        }

        /// <summary>
        /// Gets the <see cref="IecXchangeObjectType">type</see> of this IecXchange export object.
        /// </summary>
        /// <value>The type of this export object.</value>
        public override IecXchangeObjectType Type
        {
            get
            {
                return IecXchangeObjectType.ProgramInstances;
            }
        }

        internal override void Export(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter)
        {
            HasBeenExported = true;
            if (!MarkedForExport)
                return;

            foreach (var pair in dictPouNamesVisibility)
            {
                if (pair.Value) // export this value?
                {
                    // The instance name is the task name, "_", then the POU name; e.g. task
                    // "MainTask" with POU "PLC_PRG" gives "MainTask_PLC_PRG". typeName is the POU
                    // name alone.
                    XElement progRefElem = new XElement(IecXchangeNamespaces.NS_DEFAULT + "ProgramInstance",
                        new XAttribute("name", _taskObject.Name + "_" + pair.Key),
                        new XAttribute("typeName", pair.Key),
                        new XAttribute("associatedTaskName", _taskObject.Name));
                    elem.Add(progRefElem);
                }
            }
        }
    }
}
