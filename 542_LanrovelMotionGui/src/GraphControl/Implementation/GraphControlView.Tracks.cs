/*
 * Manages the tracks of the graph control and the tappets placed on them. Each track is a
 * CurveElement kept in channelsByIndex under the caller's track ID, and channelLinks holds, under
 * the same ID, the IDs of the tappets on that track; the two maps are filled and emptied together.
 * Adding, removing or hiding a track ends in UpdateTrackLayout, which gives the visible tracks
 * consecutive vertical slots and sizes the Y range so whole tracks fit the client height. Hiding
 * or showing a track also shifts the tappets of every track ordered after it by one slot, so they
 * follow the renumbering. The remaining members choose the X-axis search strategy, build the
 * context menu whose item tags become action names, forward drag and size events, and dispose the
 * cursors.
 */
#region Using-Section

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

using Lanrovel.Motion.Gui.GraphControl.Contracts;
using Lanrovel.Motion.Gui.GraphControl.Implementation.Strategy;
using Lanrovel.Motion.Gui.PropertyControl;

#endregion // Using-Section

namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
    internal partial class GraphControlView : UserControl, IGraphControl, IControl, IGraphControlState, IGraphControlEvents, ITappetControl
    {
        #region - Public Methods -

        /// <summary>
        /// Switches the X axis between traverse modes and picks the hit-search strategy that fits
        /// it, then repaints. A value outside the three cases changes only the scale's
        /// TraverseType.
        /// </summary>
        public void SetXScaleTraverseType(TraverseType InTraverseType)
        {            
            this.xScale.TraverseType = InTraverseType;

            switch (InTraverseType)
            {
                case TraverseType.Limited:
                    // Limited and Unlimited both use AlternateSearchStrategy and reset the visible
                    // X range to the full range stored in the GraphScale, so the cast assumes
                    // XScale is a GraphScale.
                    this.ScalingStrategy = new AlternateSearchStrategy(ReferenceNativeTransform, this.XScale, this.YScale);

                    // Fill current Ranges for ScaleX with ScaleObjectX
                    this.SetActualRange((byte)ScaleType.X, ScaleType.X, ((this.XScale as GraphScale).MinRanges[(int)ScaleType.X]), ((this.XScale as GraphScale).MaxRanges[(int)ScaleType.X]));
                    break;
                case TraverseType.Unlimited:
                    this.ScalingStrategy = new AlternateSearchStrategy(ReferenceNativeTransform, this.XScale, this.YScale);

                    // Fill current Ranges for ScaleX with ScaleObjectX
                    this.SetActualRange((byte)ScaleType.X, ScaleType.X, ((this.XScale as GraphScale).MinRanges[(int)ScaleType.X]), ((this.XScale as GraphScale).MaxRanges[(int)ScaleType.X]));
                    break;
                case TraverseType.Modulo:
                    // Modulo uses DirectSearchStrategy and keeps the current visible X range
                    // rather than resetting it.
                    this.ScalingStrategy = new DirectSearchStrategy(ReferenceNativeTransform, this.XScale, this.YScale);

                    // Fill current Ranges for ScaleX with ScaleObjectX
                    this.SetActualRange((byte)ScaleType.X, ScaleType.X, this.XScale.ActualRangeMin, this.XScale.ActualRangeMax);
                    break;
            }

            this.InvalidateAndUpdateControl(true);
        }

        public void AddTrack(int trackID, string trackName, WorkingDirection workingDirection, bool visible)
        {
            // The ordinal passed is the count before insertion, so the first track gets 0, the
            // second 1, and so on; removed tracks do not free their ordinal for reuse.
            var iTrack = new CurveElement(UniqueIdConversion.ConvertToUniqueId(trackID, (byte)ScaleType.X), trackName, workingDirection, channelsByIndex.Count, this.ReferenceNativeTransform, this.XScale, this.YScale, SelectionColor);
            iTrack.Visible = visible;

            // Both maps are keyed by the same track ID; channelLinks starts empty and is filled by
            // CreateTappetObject.
            channelsByIndex.Add(trackID, iTrack);
            channelLinks.Add(trackID, new List<int>());

            UpdateTrackLayout(true);
        }

        public void RemoveTrack(int trackID)
        {
            // The tappet list is copied first because RemoveTappet removes each ID from this same
            // list, which would otherwise change it during the loop.
            foreach (var iTappetID in channelLinks[trackID].ToList())
            {
                RemoveTappet(iTappetID);
            }

            channelLinks.Remove(trackID);
            channelsByIndex.Remove(trackID);

            UpdateTrackLayout(true);
        }

        public void SetTrackName(int trackID, string name)
        {
            // The track ID must already be present; only the map itself is checked for null.
            if (channelsByIndex != null)
            {
                channelsByIndex[trackID].Name = name;
            }
        }

        public void SelectTrack(int trackID, bool selected)
        {
            // Enforces a single selection: every other track is cleared whatever the selected flag
            // is, so SelectTrack(id, false) leaves no track selected, and an unknown ID clears all
            // tracks.
            foreach (var iTrack in channelsByIndex)
            {
                // if other track is selected, deselect it as only one track shall be selected
                if (iTrack.Key != trackID)
                {
                    channelsByIndex[iTrack.Key].IsSelected = false;
                }
                else
                {
                    // selection is propagated to the track selected
                    channelsByIndex[trackID].IsSelected = selected;
                }
            }

            this.InvalidateAndUpdateControl(true);
        }

        public void ResetCreationState()
        {
            // Forwards to the graph panel; does nothing when the panel has not been created.
            if (this.graphPanel != null)
            {
                this.graphPanel.ResetCreationState();
            }
        }

        public void MoveTappet(int iD, float newX, float newY)
        {            
        }
        #endregion

        #region - Private Methods -
        /// <summary>
        /// Renumbers visible tracks by their YPositionActual order into gap-free slots. For
        /// example, with actual positions 0, 1, 2 and track 1 hidden, the others get current slots
        /// 0 and 1. Hidden tracks keep their previous YPositionCurrent.
        /// </summary>
        private void UpdateTrackLayout(bool updateSize = false)
        {
            if (channelsByIndex != null)
            {
                int yPosition = 0;

                foreach (var track in this.channelsByIndex.Values.Where(t => t.Visible).OrderBy(t => t.YPositionActual).ToList())
                {
                    // The track is looked up again through its own Id.Id, which is expected to
                    // equal the key it was added under.
                    channelsByIndex[track.Id.Id].YPositionCurrent = yPosition;
                    yPosition += 1;
                }

                if (updateSize)
                {
                    this.Size = MaximumSize;
                }

                // Without a positive track height the Y ranges are left unchanged, which also
                // avoids dividing by zero.
                if (this.TrackHeight > 0)
                {
                    (this.YScale as GraphScale).SetRange((byte)ScaleType.X, 0.0f, this.Tracks.Count);
                    // Visible Y range is the number of tracks that fit below the X scale. For
                    // example, client height 300, X scale height 50 and track height 25 give 10.
                    float range = ((float)this.ClientRectangle.Height - (float)this.XScale.Height)/ (float)this.TrackHeight; 
                    // A zero result is replaced by 1 so the Y range is never empty.
                    range = range == 0.0f ? 1.0f : range;
                    this.SetActualRange((byte)ScaleType.X, ScaleType.Y, 0.0f, range);
                }
            }
        }

        public void SetXScalePanel()
        {
            var cellPosition = this.layoutPanel.GetCellPosition(this.topPanel);

            int rightHeaderHeight = 0;
            // The header row is 76 high whenever scale text is shown; otherwise it is 7 for a
            // graph named "Curve" and 50 for any other.
            rightHeaderHeight = (this.GraphName.Equals("Curve")) ? 7 : 50;
            // The table row and the panel itself are both set so the layout row and the panel stay
            // the same height.
            this.layoutPanel.RowStyles[cellPosition.Row].Height = (float)(this.xScale.ShowScaleText ? 76 : rightHeaderHeight);
            this.topPanel.Height = this.xScale.ShowScaleText ? 76 : rightHeaderHeight;
            this.rightPanel.Location = this.xScale.ShowScaleText ? new Point(0, 27) : new Point(0, 3);
        }

        #region - Context Menu (private/public/event handling) -

        public ToolStripMenuItem AddContextMenuItem(string text, string actionName, Image image, string shortcutKeyDisplayString)
        {
            var newItem = image != null ? new ToolStripMenuItem(text, image) : new ToolStripMenuItem(text);
            newItem.ShortcutKeyDisplayString = shortcutKeyDisplayString;
            
            // The action name travels in Tag and is read back in HandleContextMenuItemClicked to
            // build ActionNameEventArgs.
            newItem.Tag = actionName;
            this.contextMenu.Items.Add(newItem);
            return newItem;
        }

        public void AddContextMenuItemSeparator()
        {
            this.contextMenu.Items.Add(new ToolStripSeparator());
        }

        /// <summary>
        /// The caller's CancelEventArgs is passed on unchanged, so a subscriber that sets Cancel
        /// affects the menu that is opening.
        /// </summary>
        private void RaiseContextMenuOpening(CancelEventArgs InEventArgs)
        {
            if (this.cancelHandler != null)
            {
                cancelHandler(this, InEventArgs);
            }
        }

        private void RaiseActionInvoked(ActionNameEventArgs InActionNameEventArgs)
        {
            if (this.actionNameHandler != null)
            {
                actionNameHandler(this, InActionNameEventArgs);
            }
        }

        private void HandleContextMenuOpening(Object sender, CancelEventArgs e)
        {
            this.RaiseContextMenuOpening(e);
        }

        private void HandleContextMenuItemClicked(Object sender, ToolStripItemClickedEventArgs e)
        {
            // Tag is converted with ToString, so clicked items are expected to carry a Tag, as
            // those from AddContextMenuItem do.
            this.RaiseActionInvoked(new ActionNameEventArgs() {ActionName = e.ClickedItem.Tag.ToString()});
        }

        public void CloseContextMenu()
        {
            this.contextMenu.Close();
        }
        #endregion

        #region Mouse Events
        /// <summary>
        /// Relays the graph panel's mouse-leave to subscribers with this control as the sender.
        /// </summary>
        public void FireMouseLeaveGrpahPanel(EventArgs eventArgsIGrpahPanel)
        {
            if (this.genericEventArgsHandler != null)
            {
                this.genericEventArgsHandler(this, eventArgsIGrpahPanel);
            }
        }
        #endregion

        #region - Dispose -
        /// <summary>
        /// Cursors and the label font are disposed only on an explicit dispose and only when the
        /// designer container exists; base.Dispose runs in every case.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                    if (this.moveCursor != default(Cursor))
                    {
                        this.moveCursor.Dispose();
                    }

                    if (this.moveCursor2 != default(Cursor))
                    {
                        this.moveCursor2.Dispose();
                    }

                    if (this.dragCursor != default(Cursor))
                    {
                        this.dragCursor.Dispose();
                    }

                    if (this.resizeCursor != default(Cursor))
                    {
                        this.resizeCursor.Dispose();
                    }

                    if(this.penCursor != default(Cursor))
                    {
                        this.penCursor.Dispose();
                    }
                    if (this.labelFont != null)
                        this.labelFont.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #endregion

        #region - Component Designer generierter Code -

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GraphControlView));
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.layoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_SpcMain
            // 
            resources.ApplyResources(this.splitContainer, "m_SpcMain");
            this.splitContainer.Name = "m_SpcMain";
            // 
            // m_SpcMain.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.layoutPanel);
            this.splitContainer.Panel2Collapsed = true;
            // 
            // m_TableLayoutPanelContainer
            // 
            resources.ApplyResources(this.layoutPanel, "m_TableLayoutPanelContainer");
            this.layoutPanel.Name = "m_TableLayoutPanelContainer";
            // 
            // GraphControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer);
            this.Name = "GraphControl";
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #endregion

        #region IGraphControl members

        /// <summary>
        /// Drag events reached through IGraphControl attach to the control's own drag events, so
        /// the same handlers fire as when subscribing directly.
        /// </summary>
        event DragEventHandler IGraphControl.DragEnter
        {
            add { this.DragEnter += value; }
            remove { this.DragEnter -= value; }
        }

        event DragEventHandler IGraphControl.DragDrop
        {
            add { this.DragDrop += value; }
            remove { this.DragDrop -= value; }
        }

        event DragEventHandler IGraphControl.DragOver
        {
            add { this.DragOver += value; }
            remove { this.DragOver -= value; }
        }

        #endregion

        #region ITappetControl members

        /// <summary>
        /// ITappetControl exposes the same underlying Control events, so a handler added through
        /// either interface is attached to the one shared event.
        /// </summary>
        event System.EventHandler ITappetControl.ClientSizeChanged
        {
            add { this.ClientSizeChanged += value; }
            remove { this.ClientSizeChanged -= value; }
        }

        event DragEventHandler ITappetControl.DragEnter
        {
            add { this.DragEnter += value; }
            remove { this.DragEnter -= value; }
        }

        event DragEventHandler ITappetControl.DragDrop
        {
            add { this.DragDrop += value; }
            remove { this.DragDrop -= value; }
        }

        event DragEventHandler ITappetControl.DragOver
        {
            add { this.DragOver += value; }
            remove { this.DragOver -= value; }
        }

        #endregion

        /// <summary>
        /// Copies Tracks into a new list, so later adds or removals do not change the returned
        /// collection, though the track objects themselves are shared.
        /// </summary>
        private ReadOnlyCollection<ITrack> GetTrackSnapshot()
        {
            return this.Tracks.ToList<ITrack>().AsReadOnly();
        }

        #region ITappetControl members

        /// <summary>
        /// Returns null when the track is unknown or when CreateGraphicalObject does not yield a
        /// Tappet. Tappet IDs are matched in graphicalObjects with the same X-scale conversion used
        /// for tracks.
        /// </summary>
        public ITappet CreateTappetObject(int trackID, int tappetID, byte yTrackPosition, Operabilities operabilities, bool visible)
        {
            // the track where the tappet shall be added has to exist
            if (channelsByIndex.ContainsKey(trackID))
            {
                ITrack iTrack = channelsByIndex[trackID];
                UniqueId newTappetUniqueId = UniqueIdConversion.ConvertToUniqueId(tappetID, (byte)ScaleType.X);

                // The tappet already exists, return it without any new creation
                if (graphicalObjects.ContainsKey(newTappetUniqueId))
                {
                    // An existing tappet is returned as it is, without being linked to this track,
                    // so it stays on the track it was first created on.
                    return this.graphicalObjects[newTappetUniqueId] as ITappet;
                }
                else
                {
                    Tappet newTappet = CreateGraphicalObject(tappetID, (byte)ScaleType.X, operabilities, visible) as Tappet;
                    if (newTappet != null)
                    {
                        channelLinks[trackID].Add(newTappet.Id.Id);
                        // The new tappet is placed at the track's current vertical slot;
                        // SetTrackVisiblity later adjusts this offset when tracks before it are
                        // hidden or shown.
                        newTappet.BaselineOffset = iTrack.YPositionCurrent;
                        // Merge colour has alpha 75 out of 255, so it is drawn semi-transparent.
                        newTappet.MergeColor = System.Drawing.Color.FromArgb(75, 128, 142, 153);
                    }
                    return newTappet;
                }
            }

            return null;
        }

        public void RemoveTappet(int iD)
        {
            RemoveGraphicalObject(iD, (byte)ScaleType.X);

            // On a dictionary, FirstOrDefault yields a pair whose Value is null when no track
            // holds the ID, which the next check handles.
            var trackWithTappet = channelLinks.FirstOrDefault(t => t.Value.Contains(iD));
            if (trackWithTappet.Value != null)
            {
                trackWithTappet.Value.Remove(iD);
            }
        }

        public void SetTrackWorkingDirection(int trackId, WorkingDirection workingDirection)
        {
            // Unknown IDs are ignored, but the control is still repainted.
            if (channelsByIndex.ContainsKey(trackId))
            {
                channelsByIndex[trackId].WorkingDirection = workingDirection;
            }

            this.InvalidateAndUpdateControl(true);
        }

        public void SetTrackMode(int trackId, TrackMode trackMode)
        {
            if (channelsByIndex.ContainsKey(trackId))
            {
                channelsByIndex[trackId].TrackMode = trackMode;
            }

            this.InvalidateAndUpdateControl(true);
        }

        public void SetTrackVisiblity(int trackId, bool isVisible)
        {
            var track = channelsByIndex[trackId];
            if (track != null)
            {
                // Only an actual change is processed, so repeated calls with the same value do not
                // shift tappets twice.
                if (track.Visible != isVisible)
                {
                    // first the tappets on the shifted tracks need to be moved
                    var visibilityChangedTracks = channelsByIndex.Values.Where(t => t.YPositionActual > track.YPositionActual).Select(t => t.Id.Id).ToList();

                    // Showing moves later tappets down one slot (+1), and hiding moves them up one
                    // slot (-1). For example, hiding the track at position 1 moves the tappets of
                    // tracks 2 and 3 by -1.
                    var hiddenMultiplier = (isVisible) ? 1 : -1;
                    foreach (var track2 in visibilityChangedTracks)
                    {
                        foreach (var tappetId in channelLinks[track2])
                        {
                            var tappet = this.GraphicalObjects[UniqueIdConversion.ConvertToUniqueId(tappetId, (byte)ScaleType.X)] as Tappet;

                            // cope with the Y move
                            tappet.BaselineOffset += hiddenMultiplier;

                            // fetch the referenced control points as they don't shift along automatically
                            var controllable = (TappetControlPoints)tappet.GetCapabilityModule<IControllableObject>();
                            if (controllable != null)
                            {
                                var pivotPositions = new List<System.Drawing.PointF>();
                                foreach (ControlPoint controlPoint in controllable.ControlPoints)
                                {
                                    // Control points are moved by the same one-slot step so they
                                    // stay on their shifted tappet.
                                    pivotPositions.Add(new System.Drawing.PointF(controlPoint.Location.X, controlPoint.Location.Y + hiddenMultiplier));
                                }
                                controllable.SetControlPoints(tappet, pivotPositions.ToArray());
                            }
                        }
                    }

                    // now all tappets on this track must be hidden/shown
                    foreach (var tappetId in channelLinks[trackId])
                    {
                        // The changed track's own tappets only switch visibility; their offsets
                        // are left alone.
                        var tappet = this.GraphicalObjects[UniqueIdConversion.ConvertToUniqueId(tappetId, (byte)ScaleType.X)] as Tappet;
                        tappet.IsVisible = isVisible;
                    }

                    channelsByIndex[trackId].Visible = isVisible;
                    // Relayout runs after the tappet shifts, giving the tracks the same new slots
                    // that the tappets were just moved to.
                    this.UpdateTrackLayout(true);
                }
            }
        }
        #endregion
    }
}
