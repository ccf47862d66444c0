/*
 * Builds a tree-table of import entries for showing contents. Every top-level entry becomes a root
 * node, the roots are sorted with the shared comparer, and each node's children are fetched from
 * its own entry.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

using AlleTro.Properties;

namespace AlleTro.Import_Export_MM
{
    // Used with show contents
    class ShowContentsTreeTableModel : AbstractImportObjectsModel
    {
        internal ShowContentsTreeTableModel(int projectHandle, IEnumerable<CopyObject> entries)
            : base(projectHandle, entries, false)
        {
            foreach (var entry in GetAllChildEntries(null))
            {
                ImportObjectNode node = new ImportObjectNode(null, entry, this);
                UnderlyingModel.AddRootNode(node);
            }

            // Sort base entries
            this.Sort(null, true, AbstractImportObjectsModel.Comparer.Singleton);
        }

        /// <summary>
        /// The selected meta object is ignored; children depend only on the node's entry.
        /// </summary>
        internal override IEnumerable<CopyObject> GetChildEntries(ImportObjectNode node, IMetaObject selectedMetaObject)
        {
            return GetAllChildEntries(node.Entry);
        }
    }
}
