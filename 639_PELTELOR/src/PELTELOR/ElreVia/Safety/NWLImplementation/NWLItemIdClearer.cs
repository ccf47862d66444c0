using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.Safety.NWLObject;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    /// <summary>
    /// An instance of IItemProcessor that can be passed to <see cref="M:ClearIds()" />
    /// and which resets ids for network sharing.
    /// </summary>
    internal class NWLItemIdClearer : AbstractItemProcessor
    {
        /// <summary>
        /// Constructs an NWLItemIdClearer instance. As all IItemProcessor of ElreVia, this code
        /// relies on a transactional sync with the editor. Do not reuse an instance of this class
        /// after the transaction is finished.
        /// </summary>
        public NWLItemIdClearer()
        {
        }

        #region Implement IItemProcessor
        [SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Parameters called be accepted also as null pointers" )]
        public override void Process(INWLItem inwlItem)
        {
            if (inwlItem != null)
            {
                // -1 marks an item as having no id. NWLItemIdAdder later fills in exactly these
                // items.
                inwlItem.Id = -1;
            }
        }
        #endregion
    }
}
