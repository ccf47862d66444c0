using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System.Diagnostics;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Implementation of <see cref="IBoxTreeDemux"/>.
    /// </summary>
    [TypeGuid("{B1D55618-017C-4bC5-990A-55C2F27D9D3A}")]
    [StorageVersion("3.4.1.0")]
    [DebuggerDisplay("BoxTreeDemux. IsSource = {_ibtInput == null}, VarId = {_varId}, Id = {_id}")]
    internal class BoxTreeDemux : AbstractNWLItem, IBoxTreeDemux
    {
        #region Serializable Members

        /// <summary>
        /// Id of variable.
        /// </summary>
        [DefaultSerialization("VarId")]
        [StorageVersion("3.4.1.0")]
        [DefaultDuplication(DuplicationMethod.Content)]
		private int _varId;

        /// <summary>
        /// Input tree.
        /// </summary>
        [DefaultSerialization("Input")]
        [StorageVersion("3.4.1.0")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		private IBoxTree _ibtInput;

        #endregion

        #region Interface ISerializableObject

        /// <summary>
        ///  (placeholder for) Stub for deserialization constructor
        /// </summary>
        public BoxTreeDemux()
        {
        }
        #endregion
        #region Accessing members

        /// <summary>
        /// Query variable number
        /// </summary>
        public int VarId
        {
            // Stored without checks; serialized and copied by value with the object.
            get { return _varId; }
            set { _varId = value; }
        }

        /// <summary>
        /// Query input tree
        /// </summary>
        public IBoxTree Input
        {
            // Null marks this demux as a source, which the debugger display shows as IsSource.
            get { return _ibtInput; }
        }
        #endregion
        #region Interface IBoxTree

        /// <summary>
        /// Implementation of <see cref="IBoxTree.Visit"/>.
        /// </summary>
        public void Visit(IBoxTreeVisitor ibtv)
        {
            (ibtv as IBoxTreeVisitor2).VisitDemux(this);
        }

        /// <summary>
        /// Implementation of <see cref="IBoxTree.IsOperand"/>.
        /// </summary>
        public bool IsOperand()
        {
            return false;
        }

        /// <summary>
        /// Implementation of <see cref="IBoxTree.Flags"/>.
        /// </summary>
        public IFlags Flags
        {
            // Always a new default Flags, so modifiers cannot be kept on a demux.
            get { return new Flags(); }
        }

        /// <summary>
        /// Implementation of <see cref="IBoxTree.ClearID"/>.
        /// </summary>
        public void ClearID()
        {
            // Goes through Visit, which casts to IBoxTreeVisitor2; the clearer visitor must
            // support demux visits for this to work.
            Visit(new NWLItemVisitor(new NWLItemIdClearer()));
        }

        /// <summary>
        /// Sets the input tree.
        /// </summary>
        /// <param name="iIndex"></param>
        /// <param name="ibtTree"></param>
        public void SetInputTree(int iIndex, IBoxTree ibtTree)
        {
            // The index is ignored; a demux has only one input.
            this._ibtInput = ibtTree;
        }
        #endregion
    }
}
