using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Motion.Gui.GraphControl.Contracts;

namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
    /// <summary>
    /// Basisimplementierung des Graphen
    /// </summary>
    internal partial class GraphControlView : UserControl, IGraphControl, IControl, IGraphControlState, IGraphControlEvents, ITappetControl
    {
        #region Event-Deklarationen

        /// <summary>
        /// Dieses Ereignis wird ausgelöst, wenn der Bearbeitungsstatus des Controls im
        /// Adaptermodus des Controls von XY-Kurve auf Tappet oder umgekehrt wechselt.
        /// </summary>
        public event EventHandler<ControlEditingEventArgs> EditingStatusChanged
        {
            add { controlEditingHandler += value; }
            remove { controlEditingHandler -= value; }
        }

        /// <summary>
        /// Wird ausgelöst wenn der Graph aktiviert wird, da der aufrufer den Focus an den Graphen
        /// gibt
        /// </summary>
        public event EventHandler GraphControlActivated
        {
            add { controlActivated += value; }
            remove { controlActivated -= value; }
        }

        /// <summary>
        /// Dieses Ereignis wird ausgelöst, wenn sich das aktuelle Profil einer Tappet in einem Track ändert.
        /// </summary>
        public event EventHandler<ProfileChangedEventArgs> ProfileChanged
        {
            add { profileChangedHandler += value; }
            remove { profileChangedHandler -= value; }
        }

        /// <summary>
        /// Occurs when mouse position has changed.
        /// </summary>
        public event EventHandler<MousePositionChangeEventArgs> MousePositionChange
        {
            add { mousePositionChanged += value; }
            remove { mousePositionChanged -= value; }
        }

        /// <summary>
        /// Occurs when mouse position has left area.
        /// </summary>
        public event EventHandler<EventArgs> MousePositionLeave
        {
            // MousePositionLeave is stored in the generic genericEventArgsHandler field, so
            // raising that field notifies these subscribers.
            add { genericEventArgsHandler += value; }
            remove { genericEventArgsHandler -= value; }
        }

        /// <summary>
        /// Dieses Ereignis wird ausgelöst, wenn der Benutzer die Auswahl eines Segment markiert bzw geändert hat wird.
        /// </summary>
        public event EventHandler<SegmentSelectionChangedEventArgs> SegmentSelected
        {
            add { segmentSelected += value; }
            remove { segmentSelected -= value; }
        }

        /// <summary>
        /// Tritt auf, wenn ein Segment gelöscht wird. Wird für die Tappetgraph verwendet, um synchron zu halten.
        /// </summary>
        public event EventHandler SegmentDeleted
        {
            // SegmentDeleted is stored in invalidatedHandler; anything raising invalidatedHandler
            // also raises this event.
            add { invalidatedHandler += value; }
            remove { invalidatedHandler -= value; }
        }

        /// <summary>
        /// Das Ereignis tritt auf, wenn sich das Seitenverhältnis des Diagramms ändert.
        /// </summary>
        public event EventHandler<AspectRatioChangeEventArgs> AspectRatioChanged
        {
            add { aspectRatioChanged += value; }
            remove { aspectRatioChanged -= value; }
        }

        /// <summary>
        /// Das Ereignis tritt auf, wenn sich die Skalierung des Diagramms ändert.
        /// </summary>
        public event EventHandler ScaleChanged
        {
            // ScaleChanged shares scrollHandler, so RaiseScaleChanged is what raises it.
            add { scrollHandler += value; }
            remove { scrollHandler -= value; }
        }

        /// <summary>
        /// Occurs when the tappet is about to be updated.
        /// </summary>
        public event EventHandler TappetUpdating
        {
            // TappetUpdating is stored in paintHandler; anything raising paintHandler also raises
            // this event.
            add { paintHandler += value; }
            remove { paintHandler -= value; }
        }

        /// <summary>
        /// Occurs when the tappet has been updated.
        /// </summary>
        public event EventHandler TappetUpdated
        {
            // TappetUpdated is stored in clickHandler; anything raising clickHandler also raises
            // this event.
            add { clickHandler += value; }
            remove { clickHandler -= value; }
        }

        /// <summary>
        /// Occurs when the tappet segment has changed.
        /// </summary>
        public event EventHandler TappetSelectionChanged
        {
            // TappetSelectionChanged is stored in resetHandler; anything raising resetHandler also
            // raises this event.
            add { resetHandler += value; }
            remove { resetHandler -= value; }
        }

        /// <summary>
        /// Occurs when two tappets should get merged to one.
        /// </summary>
        public event EventHandler<MergeEventArgs> MergeTappets
        {
            add { mergeHandler += value; }
            remove { mergeHandler -= value; }
        }

        /// <summary>
        /// Occurs when another track became selected.
        /// </summary>
        public event EventHandler<TrackSelectionChangedEventArgs> TrackSelectionChanged
        {
            add { trackSelectionChanged += value; }
            remove { trackSelectionChanged -= value; }
        }

        /// <summary>
        /// Diesen Event benutzt der Adapter um auf änderungen im Raster zu reagieren. zB Raster aus oder A:B Verhältnis ändern
        /// </summary>
        public event EventHandler<AspectRatioChangeEventArgs> AspectRatioChanging
        {
            add { aspectRatioChangingHandler += value; }
            remove { aspectRatioChangingHandler -= value; }
        }

        private void OnSettingsChanged(object sender, EventArgs e)
        {
            // The refresh flag depends only on NumericConstants.GetInt(2), not on the sender or
            // event data.
            backgroundPanel.RefreshRequired = NumericConstants.GetInt(2) != 0;
        }

        /// <summary>
        /// wird ausgelöst wenn der Erstellungsstatus eines grafischen Objekts aktualisiert wird
        /// </summary>
        public void FireCreationStateUpdated(CreationStateUpdatedEventArgs e)
        {
            // The Graphics object is set up here but not used for the event forwarding below.
            Graphics graphics = graphPanel.CreateGraphics();
            graphics.InterpolationMode = (InterpolationMode)NumericConstants.GetInt(0);
            // ClickedPoint is truncated to int before the screen-to-client conversion, so
            // fractional coordinates are dropped, e.g. 12.8 becomes 12.
            Point clickedPointInButtonRange = graphPanel.PointToClient
                (new System.Drawing.Point((int)e.ClickedPoint.X, (int)e.ClickedPoint.Y));

            CreationStateUpdatedEventArgs argsToSend;

            // In tappet access mode the caller expects a track-bound creation event, so the
            // clicked point is mapped to a track number; if no track lies near the point,
            // FirstOrDefault yields 0 and the event is sent for track 0.
            if (accessType == typeof(ITappetControl))
            {
                // Find index of track, index is required for tappets
                int trackIndex = ((System.Collections.Generic.IEnumerable<ITrack>)Tracks)
                    .Where(track => track.IsTrackNearPoint(clickedPointInButtonRange))
                    .Select(track => track.TrackID)
                    .FirstOrDefault();
                // We have to forward the event as tappet creation event type
                argsToSend = new TappetCreationStateUpdatedEventArgs(e.CreationState, e.ClickedPoint, trackIndex);
            }
            else
            {
                // External caller expected a XY curve creation event
                argsToSend = e;
            }

            // Invoked without a listener check result; with no subscriber the event is silently
            // skipped.
            creationStateUpdatedHandler?.Invoke(this, argsToSend);
        }

        /// <summary>
        /// wird ausgelöst wenn ein neues Objekt selektiert wird
        /// </summary>
        public bool FireSelectionChanged(GraphicalObjectSelectionChangedEventArgs e)
        {
            // The return value tells the caller whether any listener received the selection
            // change, so it can react when nobody is subscribed.
            if (graphicalObjectSelectionChangedHandler != null)
            {
                graphicalObjectSelectionChangedHandler(this, e);
                return true;
            }

            return false;
        }

        /// <summary>
        /// wird ausgelöst wenn grafische Objekte gestetzt werden
        /// </summary>
        public void FireUpdateObjects(GraphicalObjectsUpdatedEventArgs e)
        {
            if (graphicalObjectsUpdatedHandler != null)
            {
                graphicalObjectsUpdatedHandler(this, e);
            }
        }

        /// <summary>
        /// wird ausgelöst wenn grafische Objekte geupdated werden
        /// </summary>
        public void FireUpdatingObjects(GraphicalObjectsUpdatingEventArgs e)
        {
            if (graphicalObjectsUpdatingHandler != null)
            {
                graphicalObjectsUpdatingHandler(this, e);
            }
        }

        /// <summary>
        /// löst aus wenn ein Objekt aktualisiert wurde
        /// </summary>
        public void RaiseObjectsUpdated(GraphicalObjectsUpdatedEventArgs e)
        {
            // RaiseObjectsUpdated uses a separate listener list from FireUpdateObjects, so the two
            // methods reach different subscribers for the same event args type.
            if (graphicalObjectsUpdatedListeners != null)
            {
                graphicalObjectsUpdatedListeners(this, e);
            }
        }

        /// <summary>
        /// löst aus wenn Objekt geupdated wird 
        /// </summary>
        /// <param name="e"></param>
        public void RaiseObjectsUpdating(GraphicalObjectsUpdatingEventArgs e)
        {
            // Same as above: separate from graphicalObjectsUpdatingHandler used by
            // FireUpdatingObjects.
            if (graphicalObjectsUpdatingListeners != null)
            {
                graphicalObjectsUpdatingListeners(this, e);
            }
        }

        public void RaiseDrawModeChanged(GraphDrawModeChangeEventArgs e)
        {
            if (graphDrawModeChangedHandler != null)
            {
                graphDrawModeChangedHandler(this, e);
            }
        }

        /// <summary>
        /// wird ausgelöst wenn im Gui der "Anzeigebereich" selektiert wird
        /// </summary>
        public void FireActualRangeChanging(ActualRangeChangedEventArgs e)
        {
            // In tappet mode, a range change on the scale type matching NumericConstants.GetInt(2)
            // is applied directly through SetActualRange instead of being forwarded, which keeps
            // the time axis in sync locally; all other cases go to the external handler.
            if (ControlAccessType == typeof(ITappetControl) && (int)e.ScaleType == NumericConstants.GetInt(2))
            {
                SetActualRange((byte)NumericConstants.GetInt(1), e.ScaleType, e.ActualMin, e.ActualMax);
            }
            else
            {
                if (actualRangeChangingHandler != null)
                {
                    actualRangeChangingHandler(this, e);
                }
            }
        }

        /// <summary>
        /// wird ausgelöst wenn der Anzeigebereich geändert wurde
        /// </summary>
        public void FireActualRangeChanged(ActualRangeChangedEventArgs e)
        {
            // Unlike FireActualRangeChanging, tappet mode never forwards the changed event to
            // actualRangeChangedHandler, even for other scale types; those changes are dropped
            // here.
            if (ControlAccessType == typeof(ITappetControl))
            {
                if ((int)e.ScaleType == NumericConstants.GetInt(2))
                {
                    SetActualRange((byte)NumericConstants.GetInt(1), e.ScaleType, e.ActualMin, e.ActualMax);
                }
            }
            else
            {
                if (actualRangeChangedHandler != null)
                {
                    actualRangeChangedHandler(this, e);
                }
            }
        }

        /// <summary>
        /// löst aus wenn die Skalierung geändert wurde
        /// </summary>
        private void RaiseScaleChanged(EventArgs e)
        {
            if (scrollHandler != null)
            {
                scrollHandler(this, e);
            }
        }

        /// <summary>
        /// wird ausgelöst wenn die Skalierung einer Achse geändert wurde
        /// </summary>
        public void RaiseRangeChanged(RangeChangedEventArgs e)
        {
            if (rangeChangedHandler != null)
            {
                rangeChangedHandler(this, e);
            }
        }

        /// <summary>
        /// wird ausgelöst wenn die Skalierung bewegt wird
        /// </summary>
        public void RaiseScaleMovement(ScaleMovementEventArgs e)
        {
            if (scaleMovedHandler != null)
            {
                scaleMovedHandler(this, e);
            }
        }
        #endregion

    }
}
