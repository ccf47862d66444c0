using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Implementation of <see cref="IBoxTreeMux"/>.
	/// </summary>
    [TypeGuid("{B8388F1E-AD41-4a8e-B259-44C35321E2E5}")]
    [StorageVersion("3.4.1.0")]
    internal class BoxTreeMux : AbstractNWLItem, IBoxTreeMux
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
        /// Input Index.
        /// </summary>
        [DefaultSerialization("InputIndex")]
        [StorageVersion("3.4.1.0")]
        [DefaultDuplication(DuplicationMethod.Content)]
        private int _iInputIndex;

        /// <summary>
        /// Merger box.
        /// </summary>
        [DefaultSerialization("Merger")]
        [StorageVersion("3.4.1.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private IBoxTreeBox _ibtbMerger;

        #endregion

        #region Accessing members

        /// <summary>
        /// Query variable number
        /// </summary>
        public int VarId
        {
            // Stored without checks and copied by value when the object is duplicated.
            get { return _varId; }
            set { _varId = value; }
        }

        /// <summary>
        /// Query merger box.
        /// </summary>
        public IBoxTreeBox Merger
        {
            // The merger is held by reference, so duplicating a mux shares the same box rather
            // than copying it.
            get { return _ibtbMerger; }
        }

        /// <summary>
        /// Query input index.
        /// </summary>
        public int InputIndex
        {
            // -1 when no merger is set, as SetInputTree resets it together with the merger.
            get { return _iInputIndex; }
        }
        #endregion
        #region Interface IBoxTree

        /// <summary>
        /// Implementation of <see cref="IBoxTree.Visit"/>.
        /// </summary>
        public void Visit(IBoxTreeVisitor ibtv)
        {
            (ibtv as IBoxTreeVisitor2).VisitMux(this);
        }

        /// <summary>
        /// Implementation of <see cref="IBoxTree.IsOperand"/>.
        /// </summary>
        public bool IsOperand()
        {
            // A mux is never treated as an operand.
            return false;
        }

        /// <summary>
        /// Implementation of <see cref="IBoxTree.Flags"/>.
        /// </summary>
        public IFlags Flags
        {
            // Always a new default Flags, so modifier changes here are not kept.
            get { return new Flags(); }
        }

        /// <summary>
        /// Implementation of <see cref="IBoxTree.ClearID"/>.
        /// </summary>
        public void ClearID()
        {
            // Goes through Visit, which needs a visitor implementing IBoxTreeVisitor2.
            this.Visit(new NWLItemVisitor(new NWLItemIdClearer()));
        }

        /// <summary>
        /// Sets the merger box and the input index.
        /// </summary>
        /// <param name="iIndex"></param>
        /// <param name="ibtTree"></param>
        public void SetInputTree(int iIndex, IBoxTree ibtTree)
        {
            //set input of merger box
            if (ibtTree == null || iIndex == -1)
            {
                // A null tree or index -1 both detach the mux: merger and index are reset together
                // so neither is left stale.
                this._ibtbMerger = null;
                this._iInputIndex = -1;

                return;
            }

            // Only boxes can act as merger; any other tree kind is rejected before any field
            // changes.
            if (!(ibtTree is IBoxTreeBox))
                throw new ArgumentException("ibtTree");

            // Merger and index are set together, so both always describe the same input slot.
            this._ibtbMerger = ibtTree as IBoxTreeBox;
            this._iInputIndex = iIndex;
        }
        #endregion
    }
}
