using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.Safety.NWLObject;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    /// <summary>
    /// An instance of IItemProcessor that can be passed to <see cref="M:AddInitialIds()" />
    /// and which inserts an incrementing unique id into each processed INWLItem instance.
    /// </summary>
    internal class NWLItemIdSetter : AbstractItemProcessor
    {
        /// <summary>
        /// Each processed item takes a fresh id from this generator.
        /// </summary>
        private IUniqueIdGenerator _idGenerator;

        /// <summary>
        /// Constructs an NWLItemIdSetter instance. As all IItemProcessor of ElreVia, this code
        /// relies on a transactional sync with the editor. Do not reuse an instance of this class
        /// after the transaction is finished.
        /// </summary>
        /// <param name="idGenerator">a IUniqueIdGenerator</param>
        public NWLItemIdSetter(IUniqueIdGenerator idGenerator)
        {
            _idGenerator = idGenerator;
        }

        #region Implement IItemProcessor
        [SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Parameters called be accepted also as null pointers" )]
        public override void Process(INWLItem inwlItem)
        {
            if (inwlItem != null)
            {
                // Every non-null item is overwritten, even one that already has an id. Snippets go
                // through Process by default, so they are numbered too.
                inwlItem.Id = _idGenerator.GetNext(true);
            }
        }
        #endregion
    }
}
