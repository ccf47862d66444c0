/*
 * Writes an "Instances" element into the given parent element. It then fills that element by
 * exporting only the program-typed objects among the children returned by StripFolderFromChildren.
 * The object is flagged as exported first.
 */
using ELREVIA.IecXchange;
using System;
using System.CodeDom;
using System.Linq;
using System.Xml.Linq;

namespace ELREVIA.IecXchange
{
    class InstancesIecXchangeExportObject : AbstractIecXchangeExportObject
    {
        public InstancesIecXchangeExportObject(IIecXchangeExportObject parent, ExportTTNode node) : base(parent, node) { }

        public override IecXchangeObjectType Type=> IecXchangeObjectType.OT_Instances;

        internal override void Export(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter)
        {
            HasBeenExported = true;
            XElement instancesXElement = new XElement(IecXchangeNamespaces.NS_DEFAULT+ "Instances");
            // The element is attached before any children are checked, so an empty Instances
            // element is still written when Children is null.
            elem.Add(instancesXElement);
            if (Children == null)
            {
                return;
            }
            foreach (AbstractIecXchangeExportObject item in AbstractIecXchangeExportObject.StripFolderFromChildren(Children).OfType<AbstractIecXchangeExportObject>())
            {
                // Children of any other type are skipped silently. Each program writes itself into
                // the Instances element.
                if (item.Type == IecXchangeObjectType.OT_Program)
                {
                    item.Export(instancesXElement, settings, reporter);
                }
            }
        }
    }
}
