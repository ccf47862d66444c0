/*
 * Keeps a registry of graphical objects keyed by a UniqueId built from an id and subId, attaches
 * mouse operations to each object according to its operability flags, and builds the table layout
 * of scales, panels and optional profile controls around the graph panel. CreateGraphicalObject,
 * CreateContactorObject, RemoveGraphicalObject, SetCapability and the Contains queries all share
 * the graphicalObjects dictionary, and removal also updates removedGraphicalObjects,
 * lastDeletedGraphicalObjects and LastControlPointLocations. The create methods call graphPanel,
 * which InitializeLayout constructs here. Checkbox changes are relayed to profileChangedHandler,
 * and repaint requests go through a small state machine that defers them while updating is
 * suspended.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.ObjectModel;
using Lanrovel.Motion.Gui.Properties;
using Lanrovel.Motion.Gui.GraphControl.Contracts;

namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
    /// <summary>
    /// This user Control displays the velocity, acceleration and jerk profiles of a motion graphically.
    /// </summary>
    internal partial class GraphControlView : UserControl, IGraphControl, IControl, IGraphControlState, IGraphControlEvents, ITappetControl
    {
        #region IGraphControl Members

        /// <summary>
        /// Creating twice with the same id and subId returns the object already stored, without
        /// applying the new operabilities, isStatic or colours. The factory result is cast with as,
        /// so anything that is not a GraphicalObject makes the method return null and store
        /// nothing.
        /// </summary>
        public IGraphicalObject CreateGraphicalObject(int id, byte subId, Operabilities operabilities, bool isStatic)
        {
            UniqueId uniqueId = UniqueIdConversion.ConvertToUniqueId(id, subId);
            if (graphicalObjects.ContainsKey(uniqueId))
                return graphicalObjects[uniqueId];

            GraphicalObject graphicalObject = GraphicalObjectFactory.CreateGraphicalObject(drawMode, uniqueId, XScale, YScale) as GraphicalObject;

            if (graphicalObject != null)
            {
                graphicalObject.ShowFunctionPoints = ShowFunctionPoints;
                // Static objects get their curve state switched before any operations are
                // attached.
                if (isStatic) graphicalObject.CurveState.SwitchToStatic(graphicalObject);

                // The primary colour index is shifted down by one while the start and end control
                // point colours use subId directly, so subId 1 takes primary colour 0 but
                // secondary and tertiary colour 1. The byte cast wraps subId 0 to 255.
                graphicalObject.ForeColor = GetPrimaryColor((byte)(subId - 1));
                graphicalObject.StartControlPointColor = GetSecondaryColor(subId);
                graphicalObject.EndControlPointColor = GetTertiaryColor(subId);
                graphicalObject.DisplacementCurveIntermediateControlPointsColor = DisplacementCurveIntermediateControlPointsColor;

                // All three flags must be present together; Vary and Slide without Split attach no
                // control point handling.
                if ((operabilities & (Operabilities.Vary | Operabilities.Slide | Operabilities.Split)) == (Operabilities.Vary | Operabilities.Slide | Operabilities.Split))
                {
                    // Tappet objects get TappetControlPoints, which also receives the merge
                    // delegate; other objects get a ControlPointManager that only reports updating
                    // and updated.
                    if (graphicalObject is ITappet)
                        graphicalObject.Operations.Add(
                            new TappetControlPoints(this, this,
                                                  new FireDelegateUpdating(FireUpdatingObjects),
                                                  new FireDelegateUpdated(FireUpdateObjects),
                                                  new FireDelegateMerge(FireMergeTappet))
                        );
                    else
                        graphicalObject.Operations.Add(
                            new ControlPointManager(this, this,
                                                  new FireDelegateUpdating(FireUpdatingObjects),
                                                  new FireDelegateUpdated(FireUpdateObjects))
                        );
                }

                // Segment sliding needs both Move and VaryPoints set.
                if ((operabilities & (Operabilities.Move | Operabilities.VaryPoints)) == (Operabilities.Move | Operabilities.VaryPoints))
                    graphicalObject.Operations.Add(new SegmentSlideOperation(this, this));

                graphicalObject.CommentFont = labelFont;
                graphicalObjects[uniqueId] = graphicalObject;

                // The new object's transform is computed from the panel's current client size so
                // it draws at the right scale before the next resize.
                graphPanel.UpdateNativeTransform(graphicalObject, graphPanel.ClientRectangle.Width,
                                         graphPanel.ClientRectangle.Height);

                // Recomputed on each creation: the panel is disabled only while the Y scale is a
                // displacement scale and no displacement curve is available.
                graphPanel.Enabled = (DisplacementCurveAvailable ||
                                       YScale.ScaleType != ScaleType.DisplacementScale);
            }

            return graphicalObject;
        }

        /// <summary>
        /// Contactor objects always use subId 0, so they share keys with CreateGraphicalObject(id,
        /// 0) and an existing entry under that key is returned unchanged.
        /// </summary>
        public IGraphicalObject CreateContactorObject(int id, Operabilities operabilities)
        {
            IGraphicalObject graphicalObject = null;

            UniqueId uniqueId = UniqueIdConversion.ConvertToUniqueId(id, 0);
            if (graphicalObjects.ContainsKey(uniqueId))
                return graphicalObjects[uniqueId];

            graphicalObject = GraphicalObjectFactory.CreateGraphicalObject(drawMode, uniqueId, XScale, YScale);

            graphicalObject.ForeColor = GetPrimaryColor(0);
            graphicalObject.ClockColor = ClockColor;
            graphicalObject.StartControlPointColor = GetSecondaryColor(0);
            graphicalObject.EndControlPointColor = GetTertiaryColor(0);

            if (graphicalObject != null)
            {

                // A tappet takes the control's current time base and working direction at
                // creation; later changes to those properties are not copied here.
                ITappet tappet = graphicalObject as ITappet;
                if (tappet != null)
                {
                    tappet.IsTimeBased = IsTimeBased;
                    tappet.WorkingDirection = WorkingDirection;
                }

                // Unlike CreateGraphicalObject, tappets are not special-cased here: every
                // contactor with the full flag set gets a plain ControlPointManager with no merge
                // delegate.
                if ((operabilities & (Operabilities.Vary | Operabilities.Slide | Operabilities.Split)) == (Operabilities.Vary | Operabilities.Slide | Operabilities.Split))
                {
                    graphicalObject.Operations.Add(
                        new ControlPointManager(this, this,
                                              new FireDelegateUpdating(FireUpdatingObjects),
                                              new FireDelegateUpdated(FireUpdateObjects))
                    );
                }

                if ((operabilities & (Operabilities.Move | Operabilities.VaryPoints)) == (Operabilities.Move | Operabilities.VaryPoints))
                {
                    graphicalObject.Operations.Add(new SegmentSlideOperation(this, this));
                }
                // Contactor objects are switched to static unconditionally, whatever the
                // operabilities.
                graphicalObject.CurveState.SwitchToStatic(graphicalObject);
                graphicalObjects[uniqueId] = graphicalObject;
                graphPanel.UpdateNativeTransform(graphicalObject, graphPanel.ClientRectangle.Width,
                                         graphPanel.ClientRectangle.Height);
            }

            return graphicalObject;
        }

        /// <summary>
        /// Removing an unknown id and subId does nothing. A removed object is kept in
        /// lastDeletedGraphicalObjects under its key, replacing any earlier object deleted with the
        /// same key, and its entries in removedGraphicalObjects and LastControlPointLocations are
        /// dropped.
        /// </summary>
        public void RemoveGraphicalObject(int id, byte subId)
        {
            UniqueId uniqueId = UniqueIdConversion.ConvertToUniqueId(id, subId);

            if (graphicalObjects.ContainsKey(uniqueId))
            {
                IGraphicalObject removedObject = graphicalObjects[uniqueId];
                graphicalObjects.Remove(uniqueId);
                lastDeletedGraphicalObjects[uniqueId] = (removedObject);

                if (removedGraphicalObjects.ContainsKey(uniqueId))
                    removedGraphicalObjects.Remove(uniqueId);
                if (LastControlPointLocations.ContainsKey(uniqueId))
                    LastControlPointLocations.Remove(uniqueId);
            }
        }

        /// <summary>
        /// Only two capability types are recognised; any other type, an unknown key, a null entry
        /// or an object lacking the module is ignored without error.
        /// </summary>
        public void SetCapability(int id, byte subId, Type capabilityType, bool enabled)
        {
            UniqueId uniqueId = UniqueIdConversion.ConvertToUniqueId(id, subId);

            if (graphicalObjects.ContainsKey(uniqueId))
            {
                IGraphicalObject graphicalObject = graphicalObjects[uniqueId];
                if (graphicalObject != null)
                {
                    // Requesting IControllableObject toggles CanVaryControlPoints on the object's
                    // IControlPointContainer module.
                    if (capabilityType == typeof(IControllableObject))
                    {
                        IControlPointContainer controlPointContainer = graphicalObject.GetCapabilityModule<IControlPointContainer>();
                        if (controlPointContainer != null)
                        {
                            controlPointContainer.CanVaryControlPoints = enabled;
                        }
                    }
                    else
                        if (capabilityType == typeof(ISlidableObject))
                    {
                        // Requesting ISlidableObject toggles CanSlide on the object's ISlidable
                        // module.
                        ISlidable slidable = graphicalObject.GetCapabilityModule<ISlidable>();
                        if (slidable != null)
                        {
                            slidable.CanSlide = enabled;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Looks up by stored object rather than by key.
        /// </summary>
        public Boolean Contains(IGraphicalObject graphicalObject)
        {
            return graphicalObjects.ContainsValue(graphicalObject);
        }

        public Boolean ContainsId(UniqueId uniqueId)
        {
            return graphicalObjects.ContainsKey(uniqueId);
        }

        public Boolean Contains(int id, byte subId)
        {
            UniqueId uniqueId = UniqueIdConversion.ConvertToUniqueId(id, subId);
            return graphicalObjects.ContainsKey(uniqueId);
        }

        /// <summary>
        /// Only the active registry and removedGraphicalObjects are emptied;
        /// lastDeletedGraphicalObjects and LastControlPointLocations keep their entries.
        /// </summary>
        public void Clear()
        {
            removedGraphicalObjects.Clear();
            graphicalObjects.Clear();
        }

        #endregion

        #region Link to native pure UI items and events

        /// <summary>
        /// Places bottomPanel with the Y scale in cell (0,0), the background panel holding
        /// graphPanel in (1,0), topPanel with the X scale in (1,1) and leftPanel in (0,1);
        /// OnLayoutResized later sizes column 0 and row 1 to fit the scales.
        /// </summary>
        private void InitializeLayout()
        {
            layoutPanel.ColumnCount = 0;
            // Hooked first so every later resize recomputes column and row sizes from the scales.
            layoutPanel.Resize += new System.EventHandler(OnLayoutResized);

            layoutPanel.Dock = DockStyle.Fill;

            UseDiscreteNativeTransform = false;
            graphPanel = new GraphPanel();
            xScale = new GraphXScale(ScaleType.TemporalScale, this, horizontalDivisions);
            xScale.SetCoordinator(this);
            xScale.Dock = DockStyle.Top;

            GraphYScale graphYScale = new GraphYScale(ScaleType.VelocityScale, this, verticalDivisions);
            yScale = graphYScale;
            yScale.SetCoordinator(this);
            yScale.Dock = DockStyle.Left;
            bottomPanel.Controls.Add(yScale);

            // The tappet flavour uses a track-based Y renderer fed by GetTrackSnapshot, a tappet
            // background and a 100-pixel Y scale; otherwise the standard renderer and graph
            // background are used.
            if (ControlAccessType == typeof(ITappetControl))
            {
                graphYScale.Renderer = new YScaleRenderer2(
                    new TrackListProvider(GetTrackSnapshot));

                backgroundPanel = new BackgroundTappetPanel(this);

                YScale.Width = 100;

                // Evaluated once here, before DrawMode is set to SelectionMode further down, so
                // this line does not follow later mode changes.
                YScale.CanMove = DrawMode == GraphDrawMode.MoveMode;
            }
            else
            {
                graphYScale.Renderer = new YScaleRenderer(graphYScale.UserPrecision,
                                                  graphYScale.Font, graphYScale.ScaleStyles);

                backgroundPanel = new BackgroundGraphPanel(this);

                topPanel.Height = 14;
                xScale.Dock = DockStyle.Top;
            }
            // graphPanel must sit inside the background panel before the background panel is added
            // to the layout.
            backgroundPanel.Controls.Add(graphPanel);
           

            layoutPanel.Controls.Add(backgroundPanel, 1, 0);

            layoutPanel.Controls.Add(topPanel, 1, 1);

            topPanel.Dock = DockStyle.Fill;
            topPanel.Controls.Add(xScale);

            layoutPanel.Controls.Add(bottomPanel, 0, 0);
            bottomPanel.Dock = DockStyle.Left;

            backgroundPanel.Dock = DockStyle.Fill;
            graphPanel.Dock = DockStyle.Fill;

            leftPanel.Dock = DockStyle.Right;
            layoutPanel.Controls.Add(leftPanel, 0, 1);
            leftPanel.BackColor = Color.FromKnownColor(KnownColor.Control);

            // The buttons, status label, profile checkboxes and rotated scale label are built only
            // when there is more than one vertical division.
            if (verticalDivisions > 1)
            {
                resetButton.Height = 20;
                resetButton.Width = 20;

                applyButton.Height = 20;
                applyButton.Width = 20;

                resetButton.Image = Resources.ImageResource22;
                applyButton.Image = Resources.ImageResource18;

                leftPanel.Controls.Add(resetButton);
                leftPanel.Controls.Add(applyButton);
                leftPanel.Controls.Add(statusLabel);

                statusLabel.Text = String.Empty;

                resetButton.Location = new System.Drawing.Point(5, 3);
                applyButton.Location = new System.Drawing.Point(21, 3);

                statusLabel.Location = new System.Drawing.Point(5, 27);

                // Both buttons share one click handler.
                resetButton.Click += new System.EventHandler(OnButtonClick);
                applyButton.Click += new System.EventHandler(OnButtonClick);

                showSubIdCheckBox0.Width = 26;
                showSubIdCheckBox0.Text = Resources.TextResource28 + StringConstants.GetString2(19820);
                showSubIdCheckBox0.TextAlign = ContentAlignment.MiddleRight;
                // Checked is set before the handler is attached, so this initial value raises no
                // profile change; the same order holds for the next two checkboxes.
                showSubIdCheckBox0.Checked = true;
                showSubIdCheckBox0.ForeColor = VelocityCurveColor;
                // All three checkboxes share OnProfileCheckedChanged, which reports the full set
                // of states.
                showSubIdCheckBox0.CheckedChanged += new EventHandler(OnProfileCheckedChanged);

                gridCheckBox.Width = 26;
                gridCheckBox.Text = Resources.TextResource01 + StringConstants.GetString2(16619);
                gridCheckBox.TextAlign = ContentAlignment.MiddleRight;
                gridCheckBox.Checked = true;
                gridCheckBox.ForeColor = AccelerationCurveColor;
                gridCheckBox.CheckedChanged += new EventHandler(OnProfileCheckedChanged);

                approximationCheckBox.Width = 62;
                approximationCheckBox.Text = Resources.TextResource14 + StringConstants.GetString2(16638);
                approximationCheckBox.TextAlign = ContentAlignment.MiddleRight;
                approximationCheckBox.Checked = true;
                approximationCheckBox.ForeColor = JerkCurveColor;
                approximationCheckBox.CheckedChanged += new EventHandler(OnProfileCheckedChanged);
           
                rightPanel.Controls.Add(showSubIdCheckBox0);
                rightPanel.Controls.Add(gridCheckBox);
                rightPanel.Controls.Add(approximationCheckBox);

                // topPanel grows from 14 to 50 pixels here to make room for the checkbox strip
                // above the X scale.
                topPanel.Height = 50;
                topPanel.Controls.Add(rightPanel);

                rightPanel.BringToFront();
                rightPanel.BackColor = Color.FromKnownColor(KnownColor.Control);
                rightPanel.Location = new Point(1, 3);
                rightPanel.Width = 71;

                showSubIdCheckBox0.Location = new Point(1, 1);
                gridCheckBox.Location = new Point(72, 1);
                approximationCheckBox.Location = new Point(73, 1);

                // Shows the label of the currently selected Y scale in that scale's colour, drawn
                // at an angle.
                scaleInfoPanel = new RotatedLabel
                {
                    Size = new Size(50, 74),
                    AutoSize = true,
                    Text = GetSubIdLabel(yScale.SelectedScale),
                    ForeColor = yScale.SelectedScaleColor,
                    Angle = 64
                };

                cornerPanel.Controls.Add(scaleInfoPanel);
                scaleInfoPanel.Location = new Point(63, 1);

                bottomPanel.Controls.Add(cornerPanel);
                cornerPanel.BringToFront();
                cornerPanel.BackColor = Color.FromKnownColor(KnownColor.Control);
                // Initially placed just under the Y scale's current height; OnLayoutResized moves
                // it to 44 pixels above the scale's bottom on each resize.
                cornerPanel.Location = new Point(1, YScale.Height);
                cornerPanel.Width = 20;
            }

            // Every layout starts in selection mode.
            DrawMode = GraphDrawMode.SelectionMode;

            graphPanel.fqlnvrtdpylgxmpct(this, this);

            // The background panel redraws on scale updates from either axis.
            xScale.ScaleUpdated += new EventHandler<ScaleUpdatedEventArgs>(backgroundPanel.OnScaleUpdated);
            yScale.ScaleUpdated += new EventHandler<ScaleUpdatedEventArgs>(backgroundPanel.OnScaleUpdated);
            layoutPanel.BackColor = Color.FromKnownColor(KnownColor.Control);

            backgroundPanel.Margin = new System.Windows.Forms.Padding(1,1,7,1);
            topPanel.Margin = new System.Windows.Forms.Padding(1,1,7,1);
            bottomPanel.Margin = new System.Windows.Forms.Padding(1,1,1,1);

            ShowScaleReferenceLine = true;

            // The X scale starts at the start traverse type with the text of both scales hidden.
            SetXScaleTraverseType(TraverseType.Start);

           XScale.ShowScaleText = false;
           YScale.ShowScaleText = false;

            Invalidate();
        }

        /// <summary>
        /// Replaces the primary palette read when new objects are created; objects that already
        /// exist keep their colours.
        /// </summary>
        public void SetDefaultColors(ReadOnlyCollection<Color> colors)
        {
            primaryColors = colors;
            
        }

        /// <summary>
        /// Palette read through GetSecondaryColor for start control points of objects created
        /// later.
        /// </summary>
        public void SetStartControlPointColors(ReadOnlyCollection<Color> colors)
        {
            secondaryColors = colors;
        }

        /// <summary>
        /// Palette read through GetTertiaryColor for end control points of objects created later.
        /// </summary>
        public void SetEndControlPointColors(ReadOnlyCollection<Color> colors)
        {
            accentColors = colors;
        }

        #endregion
        /// <summary>
        /// Event handler for when any of the checkbox becomes selected or deselected,  raises ProfileChanged event
        /// </summary>
        /// <param name="sender"> object</param>
        /// <param name="e"> EventArgs</param>
        private void OnProfileCheckedChanged(object sender, EventArgs e)
        {
            // All three states are read so the event carries the full selection, not just the box
            // that changed.
            bool isVelocitySelected = showSubIdCheckBox0.Checked;
            bool isAccelerationSelected = gridCheckBox.Checked;
            bool isJerkSelected = approximationCheckBox.Checked;
            // The event is raised only while isInitialized is false and a handler is attached;
            // otherwise the change stays local to the checkboxes.
            if (!isInitialized && profileChangedHandler != null)
            {
                ProfileChangedEventArgs raiseEvent = new ProfileChangedEventArgs();
                raiseEvent.Velocity = isVelocitySelected;
                raiseEvent.Acceleration = isAccelerationSelected;
                raiseEvent.Jerk = isJerkSelected;
                
                profileChangedHandler(this, raiseEvent);
            }

        }

        /// <summary>
        /// Resized the blank panel based on graph scale
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void OnLayoutResized(object sender, EventArgs e)
        {
            // Selection and checkbox colours are reapplied on every resize, so changes to those
            // colour properties show after the next resize.
            graphPanel.SelectionColor = SelectionColor;
            graphPanel.SelectionBorderColor = SelectionBorderColor;

            showSubIdCheckBox0.ForeColor = VelocityCurveColor;
            gridCheckBox.ForeColor = AccelerationCurveColor;
            approximationCheckBox.ForeColor = JerkCurveColor;

            // Assumes the Y scale is a GraphScale; the corner panel sits 44 pixels above the
            // scale's bottom edge.
            cornerPanel.Location = new Point(1, (YScale as GraphScale).Height - 44);

            // Column 0 is pinned to the Y scale width, for example 100 pixels in the tappet
            // layout, while column 1 auto-sizes to take the rest.
            layoutPanel.ColumnStyles[0].SizeType = SizeType.Absolute;

            layoutPanel.ColumnStyles[0].Width = (YScale as Control).Width;

            layoutPanel.ColumnStyles[1].SizeType = SizeType.AutoSize;
            layoutPanel.ColumnStyles[1].Width = 0;

            // Row 1 is pinned to the X scale height and row 0 auto-sizes, keeping the X scale
            // strip a fixed height.
            layoutPanel.RowStyles[1].SizeType = SizeType.Absolute;
            layoutPanel.RowStyles[1].Height = (XScale as Control).Height;

            layoutPanel.RowStyles[0].SizeType = SizeType.AutoSize;
            layoutPanel.RowStyles[0].Height = 0;
        
        }

        /// <summary>
        /// Users can request refresh by passing forceUpdate as false
        /// </summary>
        /// <param name="forceUpdate"> Specifies whether refresh has to be forced</param>
        public void InvalidateAndUpdateControl(Boolean forceUpdate)
        {
            // Calls from another thread are marshalled to the UI thread with a blocking Invoke
            // that re-enters this method.
            if (this.InvokeRequired)
            {
                InvalidateUpdateCallback callback = new InvalidateUpdateCallback(InvalidateAndUpdateControl);
                this.Invoke(callback, new object[] { forceUpdate });
            }
            else
            {
                //Implementing state machine pattern
                if (IsUpdationSuspended)
                {
                    // While suspended, requests are only recorded: an idle state moves to a forced
                    // or unforced pending state, and an unforced pending state can be upgraded to
                    // forced but a forced one is never downgraded. For example, calls with false,
                    // true, false during suspension leave the forced pending state.
                    if (controlMode == ScaleOption.idlenofiprocessnofirequest)
                    {
                        if (forceUpdate)
                            controlMode = ScaleOption.idlenofiprocessfiforcefirequest;
                        else
                            controlMode = ScaleOption.idlenofiprocessfirequestnoforce;
                    }
                    else
                        if (controlMode == ScaleOption.idlenofiprocessfirequestnoforce)
                        {
                            if (forceUpdate)
                                controlMode = ScaleOption.idlenofiprocessfiforcefirequest;
                        }
                }
                else
                {
                    // When not suspended the pending state is cleared and both scales and the
                    // graph panel are repainted at once; the forceUpdate flag passes only to the
                    // graph panel.
                    controlMode = ScaleOption.idlenofiprocessnofirequest;
                    xScale.Invalidate();
                    xScale.Update();

                    yScale.Invalidate();
                    yScale.Update();

                    graphPanel.InvalidateGraphPanel(forceUpdate);
                    graphPanel.Update();
                }
            }
        }
    }
}
