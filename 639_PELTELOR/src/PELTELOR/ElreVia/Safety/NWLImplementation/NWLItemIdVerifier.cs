using System;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    /// <summary>
    /// An instance of IItemProcessor that can be passed to <see cref="M:VerifyIdsUsed()" />
    /// and which resets duplicate ids and reports that ids were corrupted.
    /// </summary>
    internal class NWLItemIdVerifier : AbstractItemProcessor
    {
        /// <summary>
        /// Ids seen so far in this traversal. Only the first item that carries a given id keeps it.
        /// </summary>
        private LHashSet<long> _ids = new LHashSet<long>();
        private bool _bCorrupted = false;

        /// <summary>
        /// Constructs an NWLItemIdVerifier instance. As all IItemProcessor of ElreVia, this code
        /// relies on a transactional sync with the editor. Do not reuse an instance of this class
        /// after the transaction is finished.
        /// </summary>
        public NWLItemIdVerifier()
        {
        }

        public bool Corrupted
        {
            get { return _bCorrupted; }
        }

        #region Implement IItemProcessor
        [SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Parameters called be accepted also as null pointers" )]
        public override void Process(INWLItem inwlItem)
        {
            if (inwlItem != null)
            {
                if (_ids.Contains(inwlItem.Id))
                {
                    // A duplicate is reset to -1 so that NWLItemIdAdder can give it a new id. A
                    // later -1 is also treated as a duplicate of an earlier -1.
                    inwlItem.Id = -1;
                    _bCorrupted = true;
                }
                else
                {
                    // The id is recorded the first time it is seen, including -1.
                    _ids.Add(inwlItem.Id);
                }
            }
        }
        #endregion
    }
}
