/*
 * A base class for undo actions that work on a single conversion. When the action is built, it
 * captures a reference to that conversion and its ConversionId, taken either from a
 * ConversionTableNode or from a conversion handed in directly. Both forms reject null. Subclasses
 * rebuild or find the conversion from the captured data. They may replace the stored ID through
 * the protected setter, as AddConversionUndoAction does after its first Redo.
 */
using System;
using PELTELOR.ElreVia.UnitConversionEditor.ConversionTable;
using PELTELOR.ElreVia.UnitConversionObject;

namespace PELTELOR.ElreVia.UnitConversionEditor
{
    public abstract class SingleConversionUndoAction : AbstractUndoAction
    {

        protected SingleConversionUndoAction(
            UnitConversionEditor editor,
            ConversionTableNode node):
                base(editor)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            _conversion = node.Conversion;
            // The ID is read once at construction. Later changes to the conversion's ID do not
            // reach _Id unless a subclass assigns ConversionId.
            _Id = node.Conversion.ConversionId;
        }

        protected SingleConversionUndoAction(
            UnitConversionEditor editor,
            IUnitConversionBase conversion) :
                base(editor)
        {
            if (conversion == null)
            {
                throw new ArgumentNullException("conversion");
            }
            _conversion = conversion;
            _Id = conversion.ConversionId;
        }

        /// <summary>
        /// Returns the same reference that was captured, not a copy, so any change made to that
        /// object elsewhere shows up here.
        /// </summary>
        protected IUnitConversionBase Conversion
        {
            get
            {
                return _conversion;
            }
        }

        protected int ConversionId
        {
            get
            {
                return _Id;
            }
            set
            {
                _Id = value;
            }
        }

        private IUnitConversionBase _conversion;
        private int _Id;
    }
}
