/*
 * Represents a project folder whose children are exported straight into the parent's element. No
 * folder element is written, so the folder level is flattened in the output.
 */
using System.Xml.Linq;

namespace ELREVIA.IecXchange
{
    internal class FolderIecXchangeExportObject : AbstractIecXchangeExportObject
    {
        public FolderIecXchangeExportObject(IIecXchangeExportObject parent, ExportTTNode node)
            : base(parent, node)
        {
            // The folder counts as exported as soon as it is built, because it produces no output
            // of its own.
            HasBeenExported = true;
            Children = CreateChildObjects(node);
        }

        public override IecXchangeObjectType Type
        {
            get
            {
                return IecXchangeObjectType.Folder;
            }
        }

        internal override void Export(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter)
        {
            if (!MarkedForExport || Children == null || Children.Length == 0)
            {
                return;
            }

            // Each child writes into the same elem the folder received. Children that are not
            // AbstractIecXchangeExportObject are skipped.
            foreach (IIecXchangeExportObject ieo in Children)
            {
                AbstractIecXchangeExportObject ao = ieo as AbstractIecXchangeExportObject;
                ao?.Export(elem, settings, reporter);
            }
        }
    }
}
