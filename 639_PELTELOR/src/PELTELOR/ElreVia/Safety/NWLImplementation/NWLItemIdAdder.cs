using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.Safety.NWLObject;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    /// <summary>
    /// This implementor of IItemProcessor adds a unique id to each processed item which has none yet.
    /// </summary>
    internal class NWLItemIdAdder : AbstractItemProcessor
    {
        /// <summary>
        /// Ids are drawn from this generator only for items that still lack one.
        /// </summary>
        private IUniqueIdGenerator _idGenerator;

        /// <summary>
        /// Constructs an NWLItemIdAdder instance. As all IItemProcessor of ElreVia, this code
        /// relies on a transactional sync with the editor. Do not reuse an instance of this class
        /// after the transaction is finished.
        /// </summary>
        /// <param name="idGenerator">a IUniqueIdGenerator</param>
        public NWLItemIdAdder(IUniqueIdGenerator idGenerator)
        {
            _idGenerator = idGenerator;
        }

        #region Implement IItemProcessor
        [SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Parameters called be accepted also as null pointers" )]
        public override void Process(INWLItem inwlItem)
        {
			// Without FB basic instances, it should be sufficient to have unique ids in the networks.
            if (inwlItem != null && inwlItem.Id == -1)
            {
                // Only items with -1 get an id, so existing ids stay stable.
                inwlItem.Id = _idGenerator.GetNext(true);
            }
        }
        #endregion

        #region Implement IItemProcessor2 (AbstractItemProcessor overriding)
        /// <summary>
        /// This empty override skips snippets entirely, instead of routing them into Process as the
        /// base class does.
        /// </summary>
        public override void ProcessSnippet(ISTSnippet snippet)
        {
        }
        #endregion
    }
}
