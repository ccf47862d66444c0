using System;
using System.Xml.Linq;
using System.Linq;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Represents a types global namespace IecXchange export object.
    /// </summary>
    class TypesGlobalNamespaceIecXchangeExportObject : AbstractIecXchangeExportObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TypesGlobalNamespaceIecXchangeExportObject"/> class.
        /// </summary>
        /// <param name="parent">Parent object.</param>
        /// <param name="node">Export tree node.</param>
        public TypesGlobalNamespaceIecXchangeExportObject(IIecXchangeExportObject parent, ExportTTNode node)
            : base(parent, node)
        {
        }
    
        /// <see cref="AbstractIecXchangeExportObject.Type"/>
        public override IecXchangeObjectType Type => IecXchangeObjectType.TypesGlobalNamespace;

        /// <see cref="AbstractIecXchangeExportObject.Export"/>
        internal override void Export(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter)
        {
            // Set first, so the object counts as exported even when it has no children.
            HasBeenExported = true;
            var types = new XElement(IecXchangeNamespaces.NS_DEFAULT + "Types");
            elem.Add(types);
            var global = new XElement(IecXchangeNamespaces.NS_DEFAULT + "GlobalNamespace");
            types.Add(global);

            // With no children, the empty Types/GlobalNamespace pair still stays in the output.
            if (Children == null)
            {
                return;
            }

            // Only children that are AbstractIecXchangeExportObject instances are exported; any
            // others are skipped without a report. Each child writes into GlobalNamespace in
            // enumeration order.
            foreach (var child in StripFolderFromChildren(Children).OfType<AbstractIecXchangeExportObject>())
            {
                child.Export(global, settings, reporter);
            }
        }
    }
}
