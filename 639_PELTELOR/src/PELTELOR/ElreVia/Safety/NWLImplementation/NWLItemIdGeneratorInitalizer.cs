using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.Safety.NWLObject;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    /// <summary>
    /// An instance of IItemProcessor that can be passed to GetItems and which tells an IUniqueIdGenerator
    /// not to reused the ids of items passed to it.
    /// </summary>
    internal class NWLItemIdGeneratorInitalizer : AbstractItemProcessor
    {
        /// <summary>
        /// The generator is told which ids are already taken, so it will not hand them out again.
        /// </summary>
        private IUniqueIdGenerator _idGenerator;

        /// <summary>
        /// Constructs an NWLItemIdGeneratorInitalizer instance. As all IItemProcessor of ElreVia, this code
        /// relies on a transactional sync with the editor. Do not reuse an instance of this class
        /// after the transaction is finished.
        /// </summary>
        /// <param name="idGenerator">a IUniqueIdGenerator</param>
        public NWLItemIdGeneratorInitalizer(IUniqueIdGenerator idGenerator)
        {
            _idGenerator = idGenerator;
        }

        #region Implement IItemProcessor
        [SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Parameters called be accepted also as null pointers" )]
        public override void Process(INWLItem inwlItem)
        {
			// Without FB basic instances, it should be sufficient to have unique ids in the networks.
            if (inwlItem != null && inwlItem.Id != -1)
            {
                // Each existing id is reserved. Items with -1 are left for the id adder.
                _idGenerator.Use(inwlItem.Id);
            }
        }
        #endregion

        #region Implement IItemProcessor2 (IItemProcessor overriding)
        /// <summary>
        /// Snippets are skipped, so their ids are not reserved.
        /// </summary>
        public override void ProcessSnippet(ISTSnippet snippet)
        {
        }
        #endregion
    }
}
