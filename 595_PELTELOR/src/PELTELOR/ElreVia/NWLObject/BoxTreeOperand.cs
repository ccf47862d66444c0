/*
 * Wraps a single Operand as a leaf of a box tree, so tree walkers, visitors and type checks can
 * treat a plain operand like any other node. Flags and the operand itself are read through to the
 * wrapped object, and the operand is marked to be cloned rather than shared when the leaf is
 * duplicated.
 */
using System;

using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
    [TypeGuid("{9DE7F100-1B87-424c-A62E-45B0CFC85ED2}")]
    [StorageVersion("3.3.0.0")]
    [DebuggerDisplay("{ToString(),nq}")]
    public class BoxTreeOperand: AbstractNWLItem, IBoxTreeOperand
    {
        [DefaultSerialization("Operand")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private Operand _operand = new Operand();

        public BoxTreeOperand()
        {
        }

        public BoxTreeOperand(Operand operand)
        {
            _operand = operand;
        }

        #region IBoxTree Members
        public IOperand Operand
        {
            get
            {
                return _operand;
            }
        }

        public IFlags Flags
        {
            get
            {
                return _operand.Flags;
            }
        }

        public bool IsOperand()
        {
            return true;
        }

        public void Visit(IBoxTreeVisitor ibtv)
        {
            ibtv.VisitOperand(this);
        }
        #endregion
        #region INWLItem Members
        /// <summary>
        /// Resets both this leaf's Id and the wrapped operand's Id to -1, the same value a new item
        /// starts with.
        /// </summary>
        public void ClearID()
        {
            Id = -1;
            Operand.Id = -1;
        }
        #endregion
        #region IBoxTreeOperand Members

        [SuppressMessage("AP.Usage", "AvoidUnusedParams", Justification = "Required by interface")]
        public void SetInputTree(int iIndex, IBoxTree ibtTree)
        {
           
        }
        #endregion
        /// <summary>
        /// Boolean operands render between bars, e.g. |xStart|; all others get a leading question
        /// mark, e.g. ?iCount.
        /// </summary>
        public override string ToString()
        {
            if (_operand.Boolean)
            {
                return string.Format("|{0}|", _operand);                
            }            
            return string.Format("?{0}", _operand);
        }
    }
}
