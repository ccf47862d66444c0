namespace Lanrovel.Motion.Gui.PropertyControl
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml;
    using Common;
    using GraphControl.Implementation;
    using Properties;

    /// <summary>
    /// Class controlling the property box to the right.
    /// </summary>
    public class PropertyBoxControl : UserControl
    {
        /// <summary>
        /// Dictionary holding the list of property names
        /// </summary>
        private Dictionary<int, List<string>> propertyDictionary;

        /// <summary>
        /// Factory to create the properties
        /// </summary>
        private IPropertyControlFactory propertyControlFactory;

        /// <summary>
        /// Alignment of the Number control
        /// </summary>
        private HorizontalAlignment numberAlignment;

        /// <summary>
        /// Alignment of the Text control
        /// </summary>
        private HorizontalAlignment textAlignment;

        /// <summary>
        /// Model type key of the properties currently displayed
        /// </summary>
        private int drawingMode;

        /// <summary>
        /// Default unit of X axis.
        /// </summary>
        private string xUnit;

        /// <summary>
        /// Default unit of Y axis.
        /// </summary>
        private string yUnit;

        /// <summary>
        /// Default unit of Velocity plot.
        /// </summary>
        private string vUnit;

        /// <summary>
        /// Default unit of Acceleration plot.
        /// </summary>
        private string aUnit;

        /// <summary>
        /// Default unit of Jerk plot.
        /// </summary>
        private string jUnit;

        /// <summary>
        /// EventHandler to handle the PositionPropertyChanged event.
        /// </summary>
        private EventHandler<CustomPropertyChangedEventArgs> eventPositionPropertyChanged;

        /// <summary>
        /// EventHandler to handle the MarginPropertyChanged event.
        /// </summary>
        private EventHandler<CustomPropertyChangedEventArgs> eventMarginPropertyChanged;

        /// <summary>
        /// EventHandler to handle the CoeffPolynominalPropertyChanged event.
        /// </summary>
        private EventHandler<CustomPropertyChangedEventArgs> eventCoeffPolynominalPropertyChanged;

        /// <summary>
        /// EventHandler to handle the TappetPropertyChanged event.
        /// </summary>
        private EventHandler<CustomPropertyChangedEventArgs> eventTappetPropertyChanged;

        /// <summary>
        /// EventHandler to handle the TrackPropertyChanged event.
        /// </summary>
        private EventHandler<CustomPropertyChangedEventArgs> eventTrackPropertyChanged;

        /// <summary>
        /// EventHandler to handle the CropPropertyChanged event.
        /// </summary>
        private EventHandler<CustomPropertyChangedEventArgs> eventCropPropertyChanged;

        /// <summary>
        /// EventHandler to handle the LambdaPropertyChanged event.
        /// </summary>
        private EventHandler<CustomPropertyChangedEventArgs> eventLambdaPropertyChanged;

        /// <summary>
        /// EventHandler to handle the CharacteristicsPropertyChanged event.
        /// </summary>
        private EventHandler<CustomPropertyChangedEventArgs> eventCharacteristicsPropertyChanged;

        /// <summary>
        /// EventHandler to handle the CharacteristicsPropertyCommentChanged event.
        /// </summary>
        private EventHandler<CustomPropertyChangedEventArgs> eventCharacteristicsPropertyCommentChanged;

        /// <summary>
        /// EventHandler to handle the SegmentPropertyChanged event.
        /// </summary>
        private EventHandler<CustomPropertyChangedEventArgs> eventSegmentPropertyChanged;

        /// <summary>
        /// EventHandler to handle the PointTablePropertyChanged event.
        /// </summary>
        private EventHandler<CustomPropertyChangedEventArgs> eventPointTablePropertyChanged;

        /// <summary>
        /// EventHandler to handle the VerticalScalingChanged event.
        /// </summary>
        private EventHandler<CustomPropertyChangedEventArgs> eventVerticalScalingChanged;

        /// <summary>
        /// EventHandler to handle the ParametersChanged event.
        /// </summary>
        private EventHandler<CustomPropertyChangedEventArgs> eventParametersChanged;

        /// <summary>
        /// EventHandler to handle the PropertyStateChanged event.
        /// </summary>
        private EventHandler<ExpanderEventArgs> eventPropertyStateChanged;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Container holding the property expanders.
        /// </summary>
        private ExpanderContainer propertyPanel;

        /// <summary>
        /// Gets the unit of X axis.
        /// </summary>
        /// <value>
        /// The unit of X axis.
        /// </value>
        public string XUnit
        {
            get
            {
                return this.xUnit;
            }

            set
            {
                this.xUnit = value;
            }
        }

        /// <summary>
        /// Gets the unit of Y axis.
        /// </summary>
        /// <value>
        /// The unit of Y axis.
        /// </value>
        public string YUnit
        {
            get
            {
                return this.yUnit;
            }

            set
            {
                this.yUnit = value;
            }
        }

        /// <summary>
        /// Gets the unit of Velocity.
        /// </summary>
        /// <value>
        /// The unit of Velocity plot.
        /// </value>
        public string VUnit
        {
            get
            {
                return this.vUnit;
            }

            set
            {
                this.vUnit = value;
            }
        }

        /// <summary>
        /// Gets the unit of Acceleration.
        /// </summary>
        /// <value>
        /// The unit of Acceleration.
        /// </value>
        public string AUnit
        {
            get
            {
                return this.aUnit;
            }

            set
            {
                this.aUnit = value;
            }
        }

        /// <summary>
        /// Gets the unit of Jerk.
        /// </summary>
        /// <value>
        /// The unit of Jerk.
        /// </value>
        public string JUnit
        {
            get
            {
                return this.jUnit;
            }

            set
            {
                this.jUnit = value;
            }
        }

        #region Events

        /// <summary>
        /// Occurs when PositionPropertyChanged event raised.
        /// </summary>
        public event EventHandler<CustomPropertyChangedEventArgs> PositionPropertyChanged
        {
            add
            {
                this.eventPositionPropertyChanged += value;
            }

            remove
            {
                this.eventPositionPropertyChanged -= value;
            }
        }

        /// <summary>
        /// Occurs when MarginPropertyChanged event raised.
        /// </summary>
        public event EventHandler<CustomPropertyChangedEventArgs> MarginPropertyChanged
        {
            add
            {
                this.eventMarginPropertyChanged += value;
            }

            remove
            {
                this.eventMarginPropertyChanged -= value;
            }
        }

        /// <summary>
        /// Occurs when CoeffPolynominalPropertyChanged event raised.
        /// </summary>
        public event EventHandler<CustomPropertyChangedEventArgs> CoeffPolynominalPropertyChanged
        {
            add
            {
                this.eventCoeffPolynominalPropertyChanged += value;
            }

            remove
            {
                this.eventCoeffPolynominalPropertyChanged -= value;
            }
        }

        /// <summary>
        /// Occurs when TappetPropertyChanged event raised.
        /// </summary>
        public event EventHandler<CustomPropertyChangedEventArgs> TappetPropertyChanged
        {
            add
            {
                this.eventTappetPropertyChanged += value;
            }

            remove
            {
                this.eventTappetPropertyChanged -= value;
            }
        }

        /// <summary>
        /// Occurs when TrackPropertyChanged event raised.
        /// </summary>
        public event EventHandler<CustomPropertyChangedEventArgs> TrackPropertyChanged
        {
            add
            {
                this.eventTrackPropertyChanged += value;
            }

            remove
            {
                this.eventTrackPropertyChanged -= value;
            }
        }

        /// <summary>
        /// Occurs when CropPropertyChanged event raised.
        /// </summary>
        public event EventHandler<CustomPropertyChangedEventArgs> CropPropertyChanged
        {
            add
            {
                this.eventCropPropertyChanged += value;
            }

            remove
            {
                this.eventCropPropertyChanged -= value;
            }
        }

        /// <summary>
        /// Occurs when LambdaPropertyChanged event raised.
        /// </summary>
        public event EventHandler<CustomPropertyChangedEventArgs> LambdaPropertyChanged
        {
            add
            {
                this.eventLambdaPropertyChanged += value;
            }

            remove
            {
                this.eventLambdaPropertyChanged -= value;
            }
        }

        /// <summary>
        /// Occurs when CharacteristicsPropertyChanged event raised.
        /// </summary>
        public event EventHandler<CustomPropertyChangedEventArgs> CharacteristicsPropertyChanged
        {
            add
            {
                this.eventCharacteristicsPropertyChanged += value;
            }

            remove
            {
                this.eventCharacteristicsPropertyChanged -= value;
            }
        }

        /// <summary>
        /// Occurs when CharacteristicsPropertyCommentChanged event raised.
        /// </summary>
        public event EventHandler<CustomPropertyChangedEventArgs> CharacteristicsPropertyCommentChanged
        {
            add
            {
                this.eventCharacteristicsPropertyCommentChanged += value;
            }

            remove
            {
                this.eventCharacteristicsPropertyCommentChanged -= value;
            }
        }

        /// <summary>
        /// Occurs when SegmentPropertyChanged event raised.
        /// </summary>
        public event EventHandler<CustomPropertyChangedEventArgs> SegmentPropertyChanged
        {
            add
            {
                this.eventSegmentPropertyChanged += value;
            }

            remove
            {
                this.eventSegmentPropertyChanged -= value;
            }
        }

        /// <summary>
        /// Occurs when PointTablePropertyChanged event raised.
        /// </summary>
        public event EventHandler<CustomPropertyChangedEventArgs> PointTablePropertyChanged
        {
            add
            {
                this.eventPointTablePropertyChanged += value;
            }

            remove
            {
                this.eventPointTablePropertyChanged -= value;
            }
        }

        /// <summary>
        /// Occurs when VerticalScalingChanged event raised.
        /// </summary>
        public event EventHandler<CustomPropertyChangedEventArgs> VerticalScalingChanged
        {
            add
            {
                this.eventVerticalScalingChanged += value;
            }

            remove
            {
                this.eventVerticalScalingChanged -= value;
            }
        }

        /// <summary>
        /// Occurs when ParametersChanged event raised.
        /// </summary>
        public event EventHandler<CustomPropertyChangedEventArgs> ParametersChanged
        {
            add
            {
                this.eventParametersChanged += value;
            }

            remove
            {
                this.eventParametersChanged -= value;
            }
        }

        /// <summary>
        /// Occurs when PropertyStateChanged event raised.
        /// </summary>
        public event EventHandler<ExpanderEventArgs> PropertyStateChanged
        {
            add
            {
                this.eventPropertyStateChanged += value;
            }

            remove
            {
                this.eventPropertyStateChanged -= value;
            }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyBoxControl"/> class.
        /// </summary>
        public PropertyBoxControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes the specified number alignment.
        /// </summary>
        /// <param name="numberAlignment">The number alignment.</param>
        /// <param name="textAlignment">The text alignment.</param>
        public void Initialize(HorizontalAlignment numberAlignment, HorizontalAlignment textAlignment)
        {
            // A new dictionary and a new factory are created on every call, and the panel is
            // cleared, so every expander is rebuilt on the next PopulatePropertyBox.
            this.propertyDictionary = new Dictionary<int, List<string>>();
            this.propertyControlFactory = new PropertyControlFactory();
            this.numberAlignment = numberAlignment;
            this.textAlignment = textAlignment;

            this.propertyPanel.Clear();
            this.LoadPropertyNames();
            // The += runs again on each call to Initialize. After n calls, PropertyStateChanged
            // fires n times for every expander change.
            this.propertyPanel.ExpanderChanged += this.InvokePropertyStateChanged;
        }

        /// <summary>
        /// Gets the drawing mode.
        /// </summary>
        public int DrawingMode
        {
            get
            {
                return this.drawingMode;
            }
        }

        /// <summary>
        /// Populates the property box.
        /// </summary>
        /// <param name="modelTypeKey">The model type key.</param>
        public void PopulatePropertyBox(int modelTypeKey)
        {
            this.PopulatePropertyBox(modelTypeKey, false);
        }

        /// <summary>
        /// Populates the property box.
        /// </summary>
        /// <param name="modelTypeKey">The model type key.</param>
        /// <param name="hidePropertyViewData">if set to <c>true</c> [hide property view data].</param>
        public void PopulatePropertyBox(int modelTypeKey, bool hidePropertyViewData)
        {
            // Model type keys that have no entry in the configuration file leave the panel
            // untouched, so the editors of the previous key stay visible and DrawingMode keeps its
            // old value.
            if (this.propertyDictionary.ContainsKey(modelTypeKey))
            {
                var list = this.propertyDictionary[modelTypeKey];
                // Snapshot of the names that already have an expander. Each name still wanted is
                // removed from this list, and whatever remains at the end belongs only to the
                // previous key and is hidden.
                var previousItems = this.propertyPanel.ExpanderNames.ToList();

                for (int i = 0; i < list.Count; i++)
                {
                    string name = list[i];
                    // An expander is reused instead of rebuilt, so its editor control, its
                    // subscription to OnPropertyChanged and any values it holds survive a switch
                    // between model types.
                    if (previousItems.Contains(name))
                    {
                        this.propertyPanel.SetExpanderVisible(name, true);
                        previousItems.Remove(name);
                    }
                    else
                    {
                        // The factory may return null for a name it does not know. Such a name
                        // gets no expander, and SetExpanderIndex below is still called with that
                        // name.
                        var propertyControl = this.propertyControlFactory.CreatePropertyControl(name);
                        if (propertyControl != null)
                        {
                            // The handler is attached once, only when the control is created.
                            // Reused expanders are never subscribed again, so each editor raises
                            // every change exactly once.
                            propertyControl.PropertyChanged += this.OnPropertyChanged;
                            propertyControl.Initialize(this.numberAlignment, this.textAlignment);
                            // The name passed here is the expander name that the Controls.Find
                            // lookups in the setter methods later search for.
                            this.propertyPanel.AddContent(propertyControl as Control, name);
                        }
                    }

                    // The index follows the order in the configuration list, so the first name of
                    // the list is shown at the top. A name the factory skipped still takes up its
                    // index i.
                    this.propertyPanel.SetExpanderIndex(name, i);
                }

                // Hidden expanders are kept in the container rather than removed, so showing them
                // again for a later key costs no new control.
                foreach (string item in previousItems)
                {
                    this.propertyPanel.SetExpanderVisible(item, false);
                }

                // With hidePropertyViewData set, the editors change but DrawingMode still reports
                // the key shown before. Callers can therefore rearrange the panel without changing
                // the mode they read back.
                if (!hidePropertyViewData)
                {
                    this.drawingMode = modelTypeKey;
                }
            }
        }

        /// <summary>
        /// Handles the PropertyChanged event of the PropertyControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="CustomPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnPropertyChanged(object sender, CustomPropertyChangedEventArgs e)
        {
            // Names that match no case are dropped without raising any event. Position and Margin
            // are matched on Metadata.Texts, while the other cases use PropertyId.
            string key = e.PropertyName;
            switch (key)
            {
                case Metadata.Texts.Position:
                    this.InvokePositionPropertyChanged(sender, e);
                    break;
                case Metadata.Texts.Margin:
                    this.InvokeMarginPropertyChanged(sender, e);
                    break;
                case PropertyId.CoeffPolynominal:
                    this.InvokeCoefficientChanged(sender, e);
                    break;
                case PropertyId.TappetProp:
                    this.InvokeTappetChanged(sender, e);
                    break;
                case PropertyId.TrackProperty:
                    this.InvokeTrackPropertyChanged(sender, e);
                    break;
                case PropertyId.CropProperty:
                    this.InvokeCropPropertyChanged(sender, e);
                    break;
                case PropertyId.LambdaProperty:
                    this.InvokeLambdaPropertyChanged(sender, e);
                    break;
                case PropertyId.Characteristics:
                    this.InvokeCharacteristicsPropertyChanged(sender, e);
                    break;
                case PropertyId.CommentCharecteristics:
                    this.InvokeCharacteristicsCommentChanged(sender, e);
                    break;
                case PropertyId.Segment:
                    this.InvokeSegmentPropertyChanged(sender, e);
                    break;
                case PropertyId.InterPolationPoint:
                    this.InvokePointTablePropertyChanged(sender, e);
                    break;
                case PropertyId.VerticalScaling:
                    this.InvokeVerticalScalingChanged(sender, e);
                    break;
                case PropertyId.Parameter:
                    this.InvokeParameterChanged(sender, e);
                    break;
            }
        }

        /// <summary>
        /// Invokes the point table property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CustomPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void InvokePointTablePropertyChanged(object sender, CustomPropertyChangedEventArgs e)
        {
            if (this.eventPointTablePropertyChanged != null)
            {
                this.eventPointTablePropertyChanged(sender, e);
            }
        }

        /// <summary>
        /// Invokes the segment property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CustomPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void InvokeSegmentPropertyChanged(object sender, CustomPropertyChangedEventArgs e)
        {
            if (this.eventSegmentPropertyChanged != null)
            {
                this.eventSegmentPropertyChanged(sender, e);
            }
        }

        /// <summary>
        /// Invokes the track property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CustomPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void InvokeTrackPropertyChanged(object sender, CustomPropertyChangedEventArgs e)
        {
            if (this.eventTrackPropertyChanged != null)
            {
                this.eventTrackPropertyChanged(sender, e);
            }
        }

        /// <summary>
        /// Invokes the lambda property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CustomPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void InvokeLambdaPropertyChanged(object sender, CustomPropertyChangedEventArgs e)
        {
            if (this.eventLambdaPropertyChanged != null)
            {
                this.eventLambdaPropertyChanged(sender, e);
            }
        }

        /// <summary>
        /// Invokes the position property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CustomPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void InvokePositionPropertyChanged(object sender, CustomPropertyChangedEventArgs e)
        {
            if (this.eventPositionPropertyChanged != null)
            {
                this.eventPositionPropertyChanged(sender, e);
            }
        }

        /// <summary>
        /// Invokes the margin property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CustomPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void InvokeMarginPropertyChanged(object sender, CustomPropertyChangedEventArgs e)
        {
            if (this.eventMarginPropertyChanged != null)
            {
                this.eventMarginPropertyChanged(sender, e);
            }
        }

        /// <summary>
        /// Invokes the coefficient changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CustomPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void InvokeCoefficientChanged(object sender, CustomPropertyChangedEventArgs e)
        {
            if (this.eventCoeffPolynominalPropertyChanged != null)
            {
                this.eventCoeffPolynominalPropertyChanged(sender, e);
            }
        }

        /// <summary>
        /// Invokes the tappet changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CustomPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void InvokeTappetChanged(object sender, CustomPropertyChangedEventArgs e)
        {
            if (this.eventTappetPropertyChanged != null)
            {
                this.eventTappetPropertyChanged(sender, e);
            }
        }

        /// <summary>
        /// Invokes the crop property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CustomPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void InvokeCropPropertyChanged(object sender, CustomPropertyChangedEventArgs e)
        {
            if (this.eventCropPropertyChanged != null)
            {
                this.eventCropPropertyChanged(sender, e);
            }
        }

        /// <summary>
        /// Invokes the characteristics property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CustomPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void InvokeCharacteristicsPropertyChanged(object sender, CustomPropertyChangedEventArgs e)
        {
            if (this.eventCharacteristicsPropertyChanged != null)
            {
                this.eventCharacteristicsPropertyChanged(sender, e);
            }
        }

        /// <summary>
        /// Invokes the characteristics comment changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CustomPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void InvokeCharacteristicsCommentChanged(object sender, CustomPropertyChangedEventArgs e)
        {
            if (this.eventCharacteristicsPropertyCommentChanged != null)
            {
                this.eventCharacteristicsPropertyCommentChanged(sender, e);
            }
        }

        /// <summary>
        /// Invokes the vertical scaling property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CustomPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void InvokeVerticalScalingChanged(object sender, CustomPropertyChangedEventArgs e)
        {
            if (this.eventVerticalScalingChanged != null)
            {
                this.eventVerticalScalingChanged(sender, e);
            }
        }

        /// <summary>
        /// Invokes the parameter property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CustomPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void InvokeParameterChanged(object sender, CustomPropertyChangedEventArgs e)
        {
            if (this.eventParametersChanged != null)
            {
                this.eventParametersChanged(sender, e);
            }
        }

        /// <summary>
        /// Sets the coordinates.
        /// </summary>
        /// <param name="x0">The X0.</param>
        /// <param name="y0">The Y0.</param>
        /// <param name="x1">The X1.</param>
        /// <param name="y1">The Y1.</param>
        /// <param name="controlReadOnly">if set to <c>true</c> [control read only].</param>
        /// <param name="isStartXReadOnly">if set to <c>true</c> [is start X read only].</param>
        /// <param name="isEndXReadOnly">if set to <c>true</c> [is end X read only].</param>
        public void SetPosition(string x0, string y0, string x1, string y1, bool controlReadOnly, bool isStartXReadOnly, bool isEndXReadOnly)
        {
            // Every setter below first checks that the panel has at least one child. It then
            // searches only the direct children of that first child (searchAllChildren is false)
            // for an expander with the given name. If either is missing, the call quietly does
            // nothing.
            if (this.propertyPanel.Controls.Count > 0)
            {
                // The editor is taken as the first control inside the found expander. Where the
                // result of the `as` cast is not checked for null, a different control type in
                // that slot throws NullReferenceException.
                Control[] controls = this.propertyPanel.Controls[0].Controls.Find(PropertyId.Position, false);

                if (controls.Length != 0)
                {
                    CoordinatesProperty position = controls[0].Controls[0] as CoordinatesProperty;
                    position.StartX = x0;
                    position.StartY = y0;
                    position.EndX = x1;
                    position.EndY = y1;
                    // The read-only flags are applied after the four values, so the values are
                    // written even when the fields end up locked.
                    position.ReadOnlyCoordinatesProperty(controlReadOnly, isStartXReadOnly, isEndXReadOnly);
                }
            }
        }

        /// <summary>
        /// Sets the characteristics.
        /// </summary>
        /// <param name="supportedCurves">The supported curves.</param>
        /// <param name="maximumSpeed">The maximum speed.</param>
        /// <param name="maximumAcceleration">The maximum acceleration.</param>
        /// <param name="maximumJerk">The maximum jerk.</param>
        /// <param name="drawMode">mode for drawing the graph</param>
        /// <param name="trackName">Track name</param>
        /// <param name="comment">Property comment</param>
        public void SetCharacteristics(ReadOnlyCollection<GraphDrawMode> supportedCurves, string maximumSpeed, string maximumAcceleration, string maximumJerk, int drawMode, string trackName, string comment)
        {
            if (this.propertyPanel.Controls.Count > 0)
            {
                Control[] controls = this.propertyPanel.Controls[0].Controls.Find(PropertyId.Characteristics, false);

                if (controls.Length != 0)
                {
                    CharacteristicsProperty characteristics = controls[0].Controls[0] as CharacteristicsProperty;
                    characteristics.MaximumSpeed = maximumSpeed;
                    characteristics.MaximumAcceleration = maximumAcceleration;
                    characteristics.MaximumJerk = maximumJerk;
                    // The drawing mode is set after the supported curve types are added, so the
                    // mode chosen is one from the new list. The units come from the unit
                    // properties as they are at this call, so set them before calling this.
                    characteristics.AddCurveType(supportedCurves);
                    characteristics.SetDrawMode(drawMode);
                    characteristics.TrackName = trackName;
                    characteristics.SetVelocityUnit(this.VUnit);
                    characteristics.SetAccelerationUnit(this.AUnit);
                    characteristics.SetJerkUnit(this.JUnit);
                    characteristics.Comment = comment;
                }
            }
        }

        /// <summary>
        /// Sets the Comment ReadOnly.
        /// </summary>
        /// <param name="readOnlyComment">if set to <c>true</c> [ReadOnly Comment].</param>
        public void SetCommentReadOnly(bool readOnlyComment)
        {
            if (this.propertyPanel.Controls.Count > 0)
            {
                Control[] controls = this.propertyPanel.Controls[0].Controls.Find(PropertyId.Characteristics, false);

                if (controls.Length != 0)
                {
                    CharacteristicsProperty characteristics = controls[0].Controls[0] as CharacteristicsProperty;
                    characteristics.SetCommentReadOnly(readOnlyComment);
                }
            }
        }

        /// <summary>
        /// Sets the CurveType ReadOnly.
        /// </summary>
        /// <param name="readOnlyCurveType">if set to <c>true</c> [ReadOnly Curve Type].</param>
        public void SetCurveTypeReadOnly(bool readOnlyCurveType)
        {
            if (this.propertyPanel.Controls.Count > 0)
            {
                // This searches for the CurveType expander but casts the result to
                // CharacteristicsProperty. The same cast pattern is used for TrackMode,
                // WorkingDirection, SegmentDOF, GroupPositionDOF, VScalingDOF, LambdaSectionDOF
                // and the point table buttons.
                Control[] controls = this.propertyPanel.Controls[0].Controls.Find(PropertyId.CurveType, false);

                if (controls.Length != 0)
                {
                    CharacteristicsProperty characteristics = controls[0].Controls[0] as CharacteristicsProperty;
                    characteristics.SetCurveTypeReadOnly(readOnlyCurveType);
                }
            }
        }

        /// <summary>
        /// Sets the margin property.
        /// </summary>
        /// <param name="property">The margin property.</param>
        /// <param name="visible">if set to <c>true</c> [visible].</param>
        /// <param name="isReadOnly">if set to <c>true</c> [is read only].</param>
        /// <param name="value">The value.</param>
        /// <param name="isLocked">Defines whether margin lock is enabled.</param>
        /// <param name="isLockEnable">Value holding the current lock status.</param>
        public void SetMarginProperty(MarginProperty property, bool visible, bool isReadOnly, string value, bool isLocked, bool isLockEnable)
        {
            if (this.propertyPanel.Controls.Count > 0)
            {
                var controls = this.propertyPanel.Controls[0].Controls.Find(PropertyId.Margin, false);

                if (controls.Length != 0)
                {
                    var margins = controls[0].Controls[0] as MarginPropertyControl;

                    // Set each margins
                    margins.SetMarginProperty(property, visible, isReadOnly, value, isLocked, isLockEnable);
                    // The units are pushed again after every margin update, so changing the unit
                    // properties takes effect on the next margin call.
                    this.SetUnits(margins);
                }
            }
        }

        /// <summary>
        /// Sets the units.
        /// </summary>
        /// <param name="margins">The margins.</param>
        private void SetUnits(MarginPropertyControl margins)
        {
            margins.SetXUnit(this.XUnit);
            margins.SetYUnit(this.YUnit);
            margins.SetVelocityUnit(this.VUnit);
            margins.SetAccelerationUnit(this.AUnit);
            margins.SetJerkUnit(this.JUnit);
        }

        /// <summary>
        /// Sets position property
        /// </summary>
        /// <param name="property"> Position of start left, right</param>
        /// <param name="isReadOnly"> Is Position Read only</param>
        /// <param name="value"> Position value </param>
        public void SetMarginProperty(PositionParameter property, bool isReadOnly, string value)
        {
            if (this.propertyPanel.Controls.Count > 0)
            {
                var controls = this.propertyPanel.Controls[0].Controls.Find(PropertyId.Margin, false);

                if (controls.Length != 0)
                {
                    var margins = controls[0].Controls[0] as MarginPropertyControl;

                    // Set each margins
                    margins.SetMarginProperty(property, isReadOnly, value);
                    this.SetUnits(margins);
                }
            }
        }

        /// <summary>
        /// ReadOnly each Position
        /// </summary>
        /// <param name="property">Start,left,right position</param>
        /// <param name="isReadOnly">Is Postion parameter read only?</param>
        public void ReadOnlyPosition(PositionParameter property, bool isReadOnly)
        {
            if (this.propertyPanel.Controls.Count > 0)
            {
                var controls = this.propertyPanel.Controls[0].Controls.Find(PropertyId.Margin, false);

                if (controls.Length != 0)
                {
                    var margins = controls[0].Controls[0] as MarginPropertyControl;

                    // Set each margins
                    margins.ReadOnlyPosition(property, isReadOnly);
                }
            }
        }
        
        /// <summary>
        /// Sets whether margin properties is read only or not.
        /// </summary>
        /// <param name="readOnlyStartVelocity">if set to <c>true</c> [ReadOnly Start Velocity].</param>
        /// <param name="readOnlyEndVelocity">if set to <c>true</c> [ReadOnly End Velocity].</param>
        /// <param name="readOnlyStartAccln">if set to <c>true</c> [Start Accln ReadOnly].</param>
        /// <param name="readOnlyEndAccln">if set to <c>true</c> [ReadOnly End Accln].</param>
        /// <param name="readOnlyStartJerk">if set to <c>true</c> [ReadOnly Start Jerk].</param>
        /// <param name="readOnlyEndJerk">if set to <c>true</c> [ReadOnly End Jerk].</param>
        public void ReadOnlyMargin(bool readOnlyStartVelocity, bool readOnlyEndVelocity, bool readOnlyStartAccln, bool readOnlyEndAccln, bool readOnlyStartJerk, bool readOnlyEndJerk)
        {
            if (this.propertyPanel.Controls.Count > 0)
            {
                var controls = this.propertyPanel.Controls[0].Controls.Find(PropertyId.Margin, false);

                if (controls.Length != 0)
                {
                    var margins = controls[0].Controls[0] as MarginPropertyControl;
                    margins.ReadOnlyMargin(readOnlyStartVelocity, readOnlyEndVelocity, readOnlyStartAccln, readOnlyEndAccln, readOnlyStartJerk, readOnlyEndJerk);
                }
            }
        }

        /// <summary>
        /// Sets the coefficient value.
        /// </summary>
        /// <param name="degree">The degree.</param>
        /// <param name="coefficientDictionary">The coefficient dictionary.</param>
        public void SetCoefficientValue(int degree, Dictionary<int, string> coefficientDictionary)
        {
            if (this.propertyPanel.Controls.Count > 0)
            {
                var controls = this.propertyPanel.Controls[0].Controls.Find(PropertyId.CoeffPolynomial, false);

                if (controls.Length != 0)
                {
                    var coefficient = controls[0].Controls[0] as CoeffPolynomialProperty;
                    // The degree is set before the coefficients, and the coefficients are set by
                    // index.
                    coefficient.Degree = degree;

                    // Keys are read as 0 to Count-1. A dictionary whose keys are not exactly that
                    // range throws KeyNotFoundException. For example, the keys {0, 2} would make
                    // the loop look for key 1.
                    for (int index = 0; index < coefficientDictionary.Count; index++)
                    {
                        coefficient.SetCoefficientValue(index, coefficientDictionary[index]);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the contactor value.
        /// </summary>
        /// <param name="leftValue">The left value.</param>
        /// <param name="rightValue">The right value.</param>
        /// <param name="lengthValue">The length value.</param>
        /// <param name="leftReadOnly">if set to <c>true</c> [left read only].</param>
        /// <param name="rightReadOnly">if set to <c>true</c> [right read only].</param>
        /// <param name="lengthReadOnly">if set to <c>true</c> [length read only].</param>
        /// <param name="isTimeBased">if set to <c>true</c> [is time based].</param>
        public void SetContactorValue(string leftValue, string rightValue, string lengthValue, bool leftReadOnly, bool rightReadOnly, bool lengthReadOnly, bool isTimeBased)
        {
            if (this.propertyPanel.Controls.Count > 0)
            {
                var controls = this.propertyPanel.Controls[0].Controls.Find(PropertyId.TappetProperty, false);

                if (controls.Length != 0)
                {
                    TappetPropertyControl tappet = controls[0].Controls[0] as TappetPropertyControl;
                    if (tappet != null)
                    {
                        // A null value leaves that field and its read-only state unchanged, so
                        // callers can update only some of the three tappet values.
                        if (leftValue != null)
                        {
                            tappet.SetLeft(leftValue, leftReadOnly);
                        }

                        if (rightValue != null)
                        {
                            tappet.SetRight(rightValue, rightReadOnly);
                        }

                        if (lengthValue != null)
                        {
                            tappet.SetLength(lengthValue, lengthReadOnly);
                        }

                        // Set Unit
                        tappet.SetXUnit(this.XUnit, isTimeBased);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the track value
        /// </summary>
        /// <param name="trackId">the track id</param>
        /// <param name="trackName"> the track name</param>
        /// <param name="trackMode">Track mode</param>
        /// <param name="workingDirection">working direction</param>
        public void SetTrackValue(int trackId, string trackName, string trackMode, string workingDirection)
        {
            if (this.propertyPanel.Controls.Count > 0)
            {
                var controls = this.propertyPanel.Controls[0].Controls.Find(PropertyId.TrackProperty, false);

                if (controls.Length != 0)
                {
                    var track = controls[0].Controls[0] as TrackProperty;
                    if (track != null)
                    {
                        track.SetTrackId(trackId);
                        track.SetTrackName(trackName);
                        // Mode and direction arrive as strings and are turned into values by the
                        // converters. Anything those converters cannot parse is handled by their
                        // own rules.
                        track.SetTrackMode(TrackModeConverter.Parse(trackMode));
                        track.SetWorkingDirection(WorkingDirectionValueConverter.Parse(workingDirection));
                    }
                }
            }
        }

        /// <summary>
        /// Sets whether tappet values are read only or not.
        /// </summary>
        /// <param name="leftReadOnly">if set to <c>true</c> [left read only].</param>
        /// <param name="rightReadOnly">if set to <c>true</c> [right read only].</param>
        /// <param name="lengthReadOnly">if set to <c>true</c> [length read only].</param>
        public void SetTappetValuesReadOnly(bool leftReadOnly, bool rightReadOnly, bool lengthReadOnly)
        {
            if (this.propertyPanel.Controls.Count > 0)
            {
                var controls = this.propertyPanel.Controls[0].Controls.Find(PropertyId.TappetProp, false);

                if (controls.Length != 0)
                {
                    TappetPropertyControl tappetProperty = controls[0].Controls[0] as TappetPropertyControl;
                    if (tappetProperty != null)
                    {
                        tappetProperty.SetTappetValuesReadOnly(leftReadOnly, rightReadOnly, lengthReadOnly);
                    }
                }
            }
        }

        /// <summary>
        /// Sets whether the track mode is read only or not.
        /// </summary>
        /// <param name="readOnlyTrackMode">if set to <c>true</c> [ReadOnly Track Mode].</param>
        public void SetReadOnlyTrackMode(bool readOnlyTrackMode)
        {
            if (this.propertyPanel.Controls.Count > 0)
            {
                var controls = this.propertyPanel.Controls[0].Controls.Find(PropertyId.TrackMode, false);

                if (controls.Length != 0)
                {
                    TrackProperty trackProperty = controls[0].Controls[0] as TrackProperty;
                    if (trackProperty != null)
                    {
                        trackProperty.SetReadOnlyTrackMode(readOnlyTrackMode);
                    }
                }
            }
        }

        /// <summary>
        /// Sets whether the working direction is read only or not.
        /// </summary>
        /// <param name="readOnlyWorkDirection">if set to <c>true</c> [ReadOnly Work Direction].</param>
        public void SetReadOnlyWorkDirection(bool readOnlyWorkDirection)
        {
            if (this.propertyPanel.Controls.Count > 0)
            {
                var controls = this.propertyPanel.Controls[0].Controls.Find(PropertyId.WorkingDirection, false);

                if (controls.Length != 0)
                {
                    TrackProperty trackProperty = controls[0].Controls[0] as TrackProperty;
                    if (trackProperty != null)
                    {
                        trackProperty.SetReadOnlyWorkDirection(readOnlyWorkDirection);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the lambda property.
        /// </summary>
        /// <param name="positionOfPoint">The position of point.</param>
        /// <param name="position">The position.</param>
        public void SetLambdaProperty(string positionOfPoint, float position)
        {
            if (this.propertyPanel.Controls.Count > 0)
            {
                var controls = this.propertyPanel.Controls[0].Controls.Find(PropertyId.Lambda, false);

                if (controls.Length != 0)
                {
                    LambdaControl lambdaProperty = controls[0].Controls[0] as LambdaControl;
                    lambdaProperty.SetTxtPosionOfPoint(positionOfPoint);
                    lambdaProperty.SetTbrPositionOfPoint(position);
                }
            }
        }

        /// <summary>
        /// Sets the Segment Property.
        /// </summary>
        /// <param name="xPositionValue">x Position Value</param>
        /// <param name="isReadOnly">Is X position read only?</param>
        public void SetSegmentProperty(string xPositionValue, bool isReadOnly)
        {
            if (this.propertyPanel.Controls.Count > 0)
            {
                var controls = this.propertyPanel.Controls[0].Controls.Find(PropertyId.Segment, false);

                if (controls.Length != 0)
                {
                    SegmentProperty segment = controls[0].Controls[0] as SegmentProperty;
                    segment.SetXPostionValue(xPositionValue);
                    segment.SetXPostionReadOnly(isReadOnly);
                    segment.SetXUnit(this.XUnit);
                    // The read-only flag also sets the segment lock, so a read-only X position and
                    // a locked segment always go together.
                    segment.SetLockSegment(isReadOnly);
                }
            }
        }

        /// <summary>
        /// Sets the Segment Property ReadOnly.
        /// </summary>
        /// <param name="isReadOnly">Is Segment Position ReadOnly?</param>
        public void SetSegmentPropertyReadOnly(bool isReadOnly)
        {
            if (this.propertyPanel.Controls.Count > 0)
            {
                var controls = this.propertyPanel.Controls[0].Controls.Find(PropertyId.SegmentDOF, false);

                if (controls.Length != 0)
                {
                    SegmentProperty segment = controls[0].Controls[0] as SegmentProperty;
                    segment.SetXPostionReadOnly(isReadOnly);
                    segment.SetLockSegment(isReadOnly);
                }
            }
        }

        /// <summary>
        /// Sets the group position.
        /// </summary>
        /// <param name="x0">The X0.</param>
        /// <param name="y0">The Y0.</param>
        /// <param name="x1">The X1.</param>
        /// <param name="y1">The Y1.</param>
        /// <param name="controlReadOnly">if set to <c>true</c> [control read only].</param>
        /// <param name="isStartXReadOnly">if set to <c>true</c> [is start X read only].</param>
        /// <param name="isEndXReadOnly">if set to <c>true</c> [is end X read only].</param>
        public void SetGroupPosition(string x0, string y0, string x1, string y1, bool controlReadOnly, bool isStartXReadOnly, bool isEndXReadOnly)
        {
            if (this.propertyPanel.Controls.Count > 0)
            {
                Control[] controls = this.propertyPanel.Controls[0].Controls.Find(PropertyId.GroupPosition, false);

                if (controls.Length != 0)
                {
                    CoordinatesProperty position = controls[0].Controls[0] as CoordinatesProperty;
                    position.StartX = x0;
                    position.StartY = y0;
                    position.EndX = x1;
                    position.EndY = y1;
                    position.ReadOnlyCoordinatesProperty(controlReadOnly, isStartXReadOnly, isEndXReadOnly);
                    position.SetXUnit(this.XUnit);
                    position.SetYUnit(this.YUnit);
                }
            }
        }

        /// <summary>
        /// Sets the group position read only.
        /// </summary>
        /// <param name="readOnly">if set to <c>true</c> [read only].</param>
        /// <param name="readOnlyStartX">if set to <c>true</c> [read only start X].</param>
        /// <param name="readOnlyEndX">if set to <c>true</c> [read only end X].</param>
        public void SetGroupPositionReadOnly(bool readOnly, bool readOnlyStartX, bool readOnlyEndX)
        {
            if (this.propertyPanel.Controls.Count > 0)
            {
                Control[] controls = this.propertyPanel.Controls[0].Controls.Find(PropertyId.GroupPositionDOF, false);

                if (controls.Length != 0)
                {
                    CoordinatesProperty position = controls[0].Controls[0] as CoordinatesProperty;
                    position.ReadOnlyCoordinatesProperty(readOnly, readOnlyStartX, readOnlyEndX);
                }
            }
        }

        /// <summary>
        /// PointTablePath
        /// </summary>
        /// <param name="pointTableFilePath">
        /// point table file path
        /// </param>
        /// <param name="interpolationPoints">
        /// interpolation points
        /// </param>
        /// <param name="accelerationVisibile">
        /// Acceleration visibile or Not.
        /// </param>
        /// <param name="oneToOneStatus">
        /// one to one status
        /// </param>
        public void SetInterpolationPoints(
            string pointTableFilePath,
            List<TablePointXYA> interpolationPoints,
            bool accelerationVisibile,
            bool oneToOneStatus)
        {
            if (this.propertyPanel.Controls.Count > 0)
            {
                Control[] panelPoint = this.propertyPanel.Controls[0].Controls.Find(PropertyId.PointTable, false);
                if (panelPoint.Length != 0)
                {
                    PointTableProperty pointsProperty = panelPoint[0].Controls[0] as PointTableProperty;
                    if (pointsProperty != null)
                    {
                        // The grid is emptied and the header set before rows are added. The header
                        // takes its units and the acceleration column from this call.
                        pointsProperty.ClearDataGridView();

                        pointsProperty.SetTableHeaderData(this.XUnit, this.YUnit, accelerationVisibile);
                        var data = new List<TablePointXYA>();
                        // Each point is copied into a new TablePointXYA, so the table gets its own
                        // list and not the caller's. A null interpolationPoints throws here, after
                        // the grid has already been cleared.
                        interpolationPoints.ForEach(x => data.Add(new TablePointXYA(x.X, x.Y, x.A)));
                        pointsProperty.AddRows(data);
                        pointsProperty.SetPointTablePath(pointTableFilePath);
                        pointsProperty.SetOneToOneChecked(oneToOneStatus);
                    }
                }
            }
        }

        /// <summary>
        /// Enables/Disables Import button
        /// </summary>
        /// <param name="impportButtonStatus">
        /// Import button Status.
        /// </param>
        public void EnableDisableImportButton(bool impportButtonStatus)
        {
            if (this.propertyPanel.Controls.Count > 0)
            {
                Control[] panelPoint = this.propertyPanel.Controls[0].Controls.Find(PropertyId.ImportButton, false);
                if (panelPoint.Length != 0)
                {
                    PointTableProperty pointsProperty = panelPoint[0].Controls[0] as PointTableProperty;
                    if (pointsProperty != null)
                    {
                        pointsProperty.EnableDisableImportButton(impportButtonStatus);
                    }
                }
            }
        }

        /// <summary>
        /// Enables/Disables Export button
        /// </summary>
        /// <param name="exportButtonStatus">
        /// Export button Status.
        /// </param>
        public void EnableDisableExportButton(bool exportButtonStatus)
        {
            if (this.propertyPanel.Controls.Count > 0)
            {
                Control[] panelPoint = this.propertyPanel.Controls[0].Controls.Find(PropertyId.ExportButton, false);
                if (panelPoint.Length != 0)
                {
                    PointTableProperty pointsProperty = panelPoint[0].Controls[0] as PointTableProperty;
                    if (pointsProperty != null)
                    {
                        pointsProperty.EnableDisableExportButton(exportButtonStatus);
                    }
                }
            }
        }

        /// <summary>
        /// Enables/Disables One to One button
        /// </summary>
        /// <param name="oneToOneButtonStatus">
        /// One to One button Status.
        /// </param>
        public void EnableDisableOneToOneButton(bool oneToOneButtonStatus)
        {
            if (this.propertyPanel.Controls.Count > 0)
            {
                Control[] panelPoint = this.propertyPanel.Controls[0].Controls.Find(PropertyId.OneToOneButton, false);
                if (panelPoint.Length != 0)
                {
                    PointTableProperty pointsProperty = panelPoint[0].Controls[0] as PointTableProperty;
                    if (pointsProperty != null)
                    {
                        pointsProperty.EnableDisableOneToOneButton(oneToOneButtonStatus);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the one to one status
        /// </summary>
        /// <param name="oneToOneStatus">
        /// value to be set for one to one status
        /// </param>
        public void SetOneToOneStatus(bool oneToOneStatus)
        {
            if (this.propertyPanel.Controls.Count > 0)
            {
                Control[] panelPoint = this.propertyPanel.Controls[0].Controls.Find(PropertyId.OneToOneStatus, false);
                if (panelPoint.Length != 0)
                {
                    PointTableProperty pointsProperty = panelPoint[0].Controls[0] as PointTableProperty;
                    if (pointsProperty != null)
                    {
                        pointsProperty.SetOneToOneChecked(oneToOneStatus);
                    }
                }
            }
        }

        /// <summary>
        /// Method to update ImportPointTableCommandCompleted
        /// </summary>
        /// <param name="result">
        /// the result
        /// </param>
        public void ImportPointTableCommandCompleted(bool result)
        {
            if (this.propertyPanel.Controls.Count > 0)
            {
                Control[] panelPoint = this.propertyPanel.Controls[0].Controls.Find(PropertyId.InterPolationPoints, false);
                if (panelPoint.Length != 0)
                {
                    PointTableProperty pointsProperty = panelPoint[0].Controls[0] as PointTableProperty;
                    if (pointsProperty != null)
                    {
                        pointsProperty.ImportPointTableCommandCompleted(result);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the import button
        /// </summary>
        /// <param name="pointTableDirtyStatus">point table dirty status</param>
        /// <param name="raiseEvent">raise event</param>
        public void UpdateImportButton(bool pointTableDirtyStatus, bool raiseEvent)
        {
            if (this.propertyPanel.Controls.Count > 0)
            {
                Control[] panelPoint = this.propertyPanel.Controls[0].Controls.Find(PropertyId.ImportButtonStatus, false);
                if (panelPoint.Length != 0)
                {
                    PointTableProperty pointsProperty = panelPoint[0].Controls[0] as PointTableProperty;
                    if (pointsProperty != null)
                    {
                        pointsProperty.UpdateImportButton(pointTableDirtyStatus, raiseEvent);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the upper lowerBound
        /// </summary>
        /// <param name="upperBound">
        /// upper bound set for the view
        /// </param>
        /// <param name="lowerBound">
        /// lower bound set for the view
        /// </param>
        public void SetUpperLowerBound(string upperBound, string lowerBound)
        {
            // This method and SetParametersProperty exit early on an empty panel. The other
            // setters do the same check with a nested if.
            if (this.propertyPanel.Controls.Count == 0)
            {
                return;
            }

            Control[] panelPoint = this.propertyPanel.Controls[0].Controls.Find(PropertyId.UpperLowerBounds, false);
            if (panelPoint.Length != 0)
            {
                VerticalScaling vScaling = panelPoint[0].Controls[0] as VerticalScaling;
                if (vScaling != null)
                {
                    // The unit is set before the bounds are written.
                    vScaling.SetYUnit(this.YUnit);
                    vScaling.SetUpperBound(upperBound);
                    vScaling.SetLowerBound(lowerBound);
                }
            }
        }

        /// <summary>
        /// Sets the upper lowerBound
        /// </summary>
        /// <param name="readOnly">
        /// Sets the read only state for the view
        /// </param>
        public void SetUpperLowerBoundReadOnly(bool readOnly)
        {
            if (this.propertyPanel.Controls.Count > 0)
            {
                Control[] panelPoint = this.propertyPanel.Controls[0].Controls.Find(PropertyId.VScalingDOF, false);
                if (panelPoint.Length != 0)
                {
                    VerticalScaling vScaling = panelPoint[0].Controls[0] as VerticalScaling;
                    if (vScaling != null)
                    {
                        vScaling.SetUpperLowerBoundReadOnly(readOnly);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the parameters property
        /// </summary>
        /// <param name="strLambda">String value for Lambda</param>
        /// <param name="fLambda">Lambda Value</param>
        /// <param name="strSection">string value for section</param>
        /// <param name="fSection">section value</param>
        /// <param name="isSectionVisible">Is Section visible?</param>
        public void SetParametersProperty(string strLambda, double fLambda, string strSection, double fSection, bool isSectionVisible)
        {
            if (this.propertyPanel.Controls.Count == 0)
            {
                return;
            }

            Control[] panelPoint = this.propertyPanel.Controls[0].Controls.Find(PropertyId.LambdaSectionData, false);
            if (panelPoint.Length != 0)
            {
                ParametersProperty parameters = panelPoint[0].Controls[0] as ParametersProperty;
                if (parameters != null)
                {
                    parameters.SetParametersProperty(strLambda, fLambda, strSection, fSection, isSectionVisible);
                }
            }
        }

        /// <summary>
        /// Sets the tableview in readonly mode while performing inwork editing
        /// </summary>
        /// <param name="readOnly">enable/disable read only</param>
        public void SetLambdaParamsReadOnly(bool readOnly)
        {
            if (this.propertyPanel.Controls.Count > 0)
            {
                Control[] panelPoint = this.propertyPanel.Controls[0].Controls.Find(PropertyId.LambdaSectionDOF, false);
                if (panelPoint.Length != 0)
                {
                    ParametersProperty parameters = panelPoint[0].Controls[0] as ParametersProperty;
                    if (parameters != null)
                    {
                        parameters.SetLambdaParamsReadOnly(readOnly);
                    }
                }
            }
        }

        /// <summary>
        /// Invokes PropertyState Changed
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event args</param>
        public void InvokePropertyStateChanged(object sender, ExpanderEventArgs e)
        {
            if (this.eventPropertyStateChanged != null)
            {
                this.eventPropertyStateChanged(sender, e);
            }
        }

        /// <summary>
        /// Loads the property names of each mode into the dictionary.
        /// </summary>
        internal void LoadPropertyNames()
        {
            // Clearing first means calling this again reloads the file cleanly. Without it, the
            // second Add for a mode would throw because the key already exists.
            this.propertyDictionary.Clear();
            string pathPropertyDictionary = Path.Combine(Common.Environment.MotionConfigurationPath, PropertyId.PropertyDictionary);
            XmlDocument document = new XmlDocument();
            // XmlDocument.Load throws if the file is missing or is not well-formed XML. Nothing
            // here catches that, so the exception reaches Initialize.
            document.Load(pathPropertyDictionary);
            
            // Retrieve the root element.
            XmlNodeList nodeList = document.DocumentElement.SelectNodes(Metadata.LocalXPath.PropertyType);
            int mode = -1;
            string entry = string.Empty;
            foreach (XmlNode node in nodeList)
            {
                // The mode attribute must exist and hold an integer in the current culture's
                // format, or this line throws. A mode that appears twice makes the Add below throw
                // ArgumentException.
                mode = int.Parse(node.Attributes[Metadata.Tags.Mode].Value, System.Globalization.CultureInfo.CurrentCulture);

                // Only the first child of each property type node is read. The inner text of each
                // of that child's children becomes one editor name, in document order.
                XmlNode firstChild = node.FirstChild;
                // A type node without children adds no entry. PopulatePropertyBox then ignores
                // that mode entirely.
                if (node.HasChildNodes)
                {
                    XmlNodeList controlsInNode = firstChild.ChildNodes;
                    var propertyControls = new List<string>();
                    foreach (var item in controlsInNode)
                    {
                        // Whitespace or comment nodes under the first child are also added, with
                        // their InnerText taken as a name. The factory then gets a name it may not
                        // recognise.
                        entry = (item as XmlNode).InnerText;
                        propertyControls.Add(entry);
                    }

                    this.propertyDictionary.Add(mode, propertyControls);
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only designer components are disposed here. The subscription to ExpanderChanged and
            // the editor controls go away with the child controls that base.Dispose handles.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.propertyPanel = new ExpanderContainer();
            this.SuspendLayout();

            // propertyPanel
            this.propertyPanel.AutoSize = true;
            this.propertyPanel.BackColor = SystemColors.Control;
            this.propertyPanel.Dock = DockStyle.Fill;
            this.propertyPanel.Location = new Point(0, 0);
            this.propertyPanel.Margin = new Padding(0);
            this.propertyPanel.Name = "propertyPanel";
            this.propertyPanel.Size = new Size(300, 600);
            this.propertyPanel.TabIndex = 0;

            // PropertyBoxControl
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.propertyPanel);
            this.Margin = new Padding(4, 0, 4, 0);
            this.Name = "PropertyBoxControl";
            this.Size = new Size(300, 600);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
