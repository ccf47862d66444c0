using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using Lanrovel.Motion.Gui.GraphControl.Contracts;

namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
    internal partial class GraphControlView : UserControl, IGraphControl, IControl, IGraphControlState, IGraphControlEvents, ITappetControl
    {
        #region Events

        /// <summary>
        /// Occurs when the actual range is changed.
        /// </summary>
        public event EventHandler<ActualRangeChangedEventArgs> ActualRangeChanging
        {
            add { AddHandler(ref actualRangeChangingHandler, value); }
            remove { RemoveHandler(ref actualRangeChangingHandler, value); }
        }

        /// <summary>
        /// Occurs when the actual range changed.
        /// </summary>
        public event EventHandler<ActualRangeChangedEventArgs> ActualRangeChanged
        {
            add { AddHandler(ref actualRangeChangedHandler, value); }
            remove { RemoveHandler(ref actualRangeChangedHandler, value); }
        }

        /// <summary>
        /// Occurs when the range is changed.
        /// </summary>
        public event EventHandler<RangeChangedEventArgs> RangeChanged
        {
            add { AddHandler(ref rangeChangedHandler, value); }
            remove { RemoveHandler(ref rangeChangedHandler, value); }
        }

        /// <summary>
        /// Occurs when the a graphical object is selected or unselected.
        /// </summary>
        public event EventHandler<GraphicalObjectSelectionChangedEventArgs> GraphicalObjectSelectionChanged
        {
            add { AddHandler(ref graphicalObjectSelectionChangedHandler, value); }
            remove { RemoveHandler(ref graphicalObjectSelectionChangedHandler, value); }
        }

        /// <summary>
        /// Occurs when the x or y scale is moved using mouse.
        /// </summary>
        public event EventHandler<ScaleMovementEventArgs> ScaleMoved
        {
            add { AddHandler(ref scaleMovedHandler, value); }
            remove { RemoveHandler(ref scaleMovedHandler, value); }
        }

        /// <summary>
        /// Occurs when zooming is changed.
        /// </summary>
        public event EventHandler<SelectionRectangleChangedEventArgs> Zoomed
        {
            // Zoomed is backed by the same field that holds selection rectangle changes, so
            // handlers here fire whenever that field is invoked.
            add { AddHandler(ref selectionRectangleChanged, value); }
            remove { RemoveHandler(ref selectionRectangleChanged, value); }
        }

        /// <summary>
        /// Occurs when reference line's position was changed.
        /// </summary>
        public event EventHandler RulerPositionChanged
        {
            // RulerPositionChanged shares the generic change field; anything that invokes it
            // raises this event.
            add { AddHandler(ref genericChangeHandler, value); }
            remove { RemoveHandler(ref genericChangeHandler, value); }
        }

        /// <summary>
        /// Occurs when object is updating.
        /// </summary>
        public event EventHandler<GraphicalObjectsUpdatingEventArgs> GraphicalObjectsUpdating
        {
            add { AddHandler(ref graphicalObjectsUpdatingHandler, value); }
            remove { RemoveHandler(ref graphicalObjectsUpdatingHandler, value); }
        }

        /// <summary>
        /// Occurs when object is updated.
        /// </summary>
        public event EventHandler<GraphicalObjectsUpdatedEventArgs> GraphicalObjectsUpdated
        {
            add { AddHandler(ref graphicalObjectsUpdatedHandler, value); }
            remove { RemoveHandler(ref graphicalObjectsUpdatedHandler, value); }
        }

        /// <summary>
        /// Occurs when object is updating.
        /// </summary>
        public event EventHandler<GraphicalObjectsUpdatingEventArgs> SegmentObjectUpdating
        {
            // SegmentObjectUpdating uses a field separate from GraphicalObjectsUpdating, so
            // subscribers to one do not receive the other even though the argument type is the
            // same.
            add { AddHandler(ref graphicalObjectsUpdatingListeners, value); }
            remove { RemoveHandler(ref graphicalObjectsUpdatingListeners, value); }
        }

        /// <summary>
        /// Occurs when object is updated.
        /// </summary>
        public event EventHandler<GraphicalObjectsUpdatedEventArgs> SegmentObjectUpdated
        {
            // Separate from GraphicalObjectsUpdated for the same reason.
            add { AddHandler(ref graphicalObjectsUpdatedListeners, value); }
            remove { RemoveHandler(ref graphicalObjectsUpdatedListeners, value); }
        }

        /// <summary>
        /// Occurs when one or more scale properties are changed.
        /// </summary>
        public event EventHandler<ScalePropertiesChangedEventArgs> ScalePropertiesChanged
        {
            add { AddHandler(ref scalePropertiesChangedHandler, value); }
            remove { RemoveHandler(ref scalePropertiesChangedHandler, value); }
        }

        /// <summary>
        /// Occurs when the Control prepares a context menu to be shown.
        /// </summary>
        public event EventHandler<CancelEventArgs> ContextMenuOpenning
        {
            add { AddHandler(ref cancelHandler, value); }
            remove { RemoveHandler(ref cancelHandler, value); }
        }

        /// <summary>
        /// Occurs when a defined shortcut key was pressed.
        /// </summary>
        public event EventHandler<ActionNameEventArgs> ShortcutKeyPress
        {
            add { AddHandler(ref actionNameHandler, value); }
            remove { RemoveHandler(ref actionNameHandler, value); }
        }

        /// <summary>
        /// Occurs when X1 or X2 reference line was moved.
        /// </summary>
        public event EventHandler<ReferenceLinePositionEventArgs> ReferenceLinePositionChanged
        {
            add { AddHandler(ref referenceLinePositionChanged, value); }
            remove { RemoveHandler(ref referenceLinePositionChanged, value); }
        }

        #endregion

        #region Event helpers

        /// <summary>
        /// Lock-free add, same pattern as compiler-generated field events: build a new combined
        /// delegate from the value read, then publish it only if the field still holds that value.
        /// If another thread changed the field in between, CompareExchange returns the newer value
        /// and the loop retries with it, so no concurrent subscription is lost.
        /// </summary>
        private static void AddHandler<T>(ref T field, T value) where T : class
        {
            T current = field;
            T previous;
            do
            {
                previous = current;
                // Delegate.Combine never mutates its arguments; it returns a new invocation list,
                // so readers holding the old list are unaffected. Combining with a null field
                // yields just the new handler, and combining with a null value leaves the list
                // unchanged.
                T combined = (T)(object)Delegate.Combine((Delegate)(object)previous, (Delegate)(object)value);
                current = Interlocked.CompareExchange(ref field, combined, previous);
            }
            while (current != previous);
        }

        /// <summary>
        /// Mirror of AddHandler with the same retry loop. Removing a handler that is not subscribed
        /// leaves the list unchanged; removing the last handler sets the field to null, so raising
        /// code must check for null.
        /// </summary>
        private static void RemoveHandler<T>(ref T field, T value) where T : class
        {
            T current = field;
            T previous;
            do
            {
                previous = current;
                // Delegate.Remove takes out only the last occurrence of the value, so a handler
                // subscribed twice must be removed twice.
                T remaining = (T)(object)Delegate.Remove((Delegate)(object)previous, (Delegate)(object)value);
                current = Interlocked.CompareExchange(ref field, remaining, previous);
            }
            while (current != previous);
        }

        #endregion
    }
}
