namespace Lanrovel.Motion.Gui.PropertyControl.Properties
{
    using Lanrovel.Motion.Gui.GraphControl.Implementation;
    using Lanrovel.Motion.Gui.PropertyControl.Utility;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// This is the main class of the characteristics property control.
    /// </summary>
    public class CharacteristicsProperty : UserControl, IPropertyControl
    {
        #region Fields

        /// <summary>
        /// List of the curve types.
        /// </summary>
        private List<GraphDrawMode> modeSources;

        /// <summary>
        /// Flag used to check if the property is initialising.
        /// </summary>
        private bool initialising;

        /// <summary>
        /// Flag used to check if the control has input errors.
        /// </summary>
        private bool hasError;

        /// <summary>
        /// Message shown if the control has errors.
        /// </summary>
        private string errorMessage;

        /// <summary>
        /// Property control's name.
        /// </summary>
        private string name = Strings.GroupName;

        /// <summary>
        /// Event handler to handle the changes as visual properties.
        /// </summary>
        private EventHandler<CustomPropertyChangedEventArgs> visualPropertyChanged;

        /// <summary>
        /// Flag that indicates if the control needs to be updated.
        /// </summary>
        private bool needsToUpdate;

        /// <summary>
        /// Old comment, used to check the changes in the comment between the previous and the new value.
        /// </summary>
        private string oldComment = string.Empty;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether has error.
        /// </summary>
        public bool HasError
        {
            get { return this.hasError; }
            set { this.hasError = value; }
        }

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        public string ErrorMessage
        {
            get { return this.errorMessage; }
            set { this.errorMessage = value; }
        }

        /// <summary>
        /// Gets the name of the property control.
        /// </summary>
        public string PropertyControlName
        {
            get { return this.name; }
        }
        #endregion

        #region Events
        /// <summary>
        /// Sets the velocity unit.
        /// </summary>
        /// <param name="value">Corresponding velocity unit value.</param>
        public void SetVelocityUnit(string value)
        {
            labelVelocityUnit.Text = value;
        }

        /// <summary>
        /// Sets the acceleration unit.
        /// </summary>
        /// <param name="value">Corresponding acceleration unit value.</param>
        public void SetAccelerationUnit(string value)
        {
            labelAccelerationUnit.Text = value;
        }

        /// <summary>
        /// Sets the jerk unit.
        /// </summary>
        /// <param name="value">Corresponding jerk unit value.</param>
        public void SetJerkUnit(string value)
        {
            labelJerkUnit.Text = value;
        }

        /// <summary>
        /// Adds a new curve type.
        /// </summary>
        /// <param name="supportedCurves">List of the supported curve types.</param>
        public void AddCurveType(System.Collections.ObjectModel.ReadOnlyCollection<GraphDrawMode> supportedCurves)
        {
            // Items are replaced, not appended, so calling this again with a new list leaves only
            // the new curve names; any previous selection is cleared with them.
            comboBoxCurveType.Items.Clear();
            // The list is copied so that later lookups by name or ID use the curves given here,
            // even if the source collection is rebuilt.
            this.modeSources = supportedCurves.ToList();
            this.modeSources.ForEach((mode) => { this.AddCurveMode(mode); });
        }

        /// <summary>
        /// Sets the drawmode.
        /// </summary>
        /// <param name="drawMode">The drawmode ID.</param>
        public void SetDrawMode(int drawMode)
        {
            // Setting the selection raises SelectedIndexChanged; the flag stops that programmatic
            // change from being reported to the host as a user edit.
            this.initialising = true;
            // The lookup is by mode ID, but the combo box holds names, so the name found here is
            // then located among the items; two modes sharing a name would resolve to the first
            // one.
            var selectedMode = this.modeSources.FirstOrDefault(x => x.ModeId == drawMode);
            // An unknown ID leaves the current selection unchanged rather than clearing it.
            if (selectedMode != null)
            {
                string modName = selectedMode.ModeName;
                // IndexOf gives -1 if the name is not in the list, and SelectedIndex = -1 clears
                // the selection.
                int index = this.comboBoxCurveType.Items.IndexOf(modName);
                this.comboBoxCurveType.SelectedIndex = index;
            }

            // The flag is not reset if the lookup throws, for example when AddCurveType has not
            // yet filled the mode list, so later events would stay suppressed.
            this.initialising = false;
        }
        #endregion

        /// <summary>
        /// Gets or sets the maximum speed.
        /// </summary>
        public string MaximumSpeed
        {
            get
            {
                return this.textBoxSpeed.Text;
            }

            set
            {
                this.textBoxSpeed.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum acceleration.
        /// </summary>
        public string MaximumAcceleration
        {
            get
            {
                return this.textBoxAcceleration.Text;
            }

            set
            {
                this.textBoxAcceleration.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum jerk.
        /// </summary>
        public string MaximumJerk
        {
            get
            {
                return this.textBoxJerk.Text;
            }

            set
            {
                this.textBoxJerk.Text = value;
            }
        }

        /// <summary>
        /// Sets the track name.
        /// </summary>
        public string TrackName
        {
            get
            {
                return this.textBoxTrackName.Text;
            }

            set
            {
                this.textBoxTrackName.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the comment.
        /// </summary>
        public string Comment
        {
            get
            {
                return this.textBoxComment.Text;
            }

            set
            {
                this.textBoxComment.Text = value;
            }
        }

        /// <summary>
        /// Sets if the comment text box can be modified or not.
        /// </summary>
        public void SetCommentReadOnly(bool readOnly)
        {
            this.textBoxComment.ReadOnly = readOnly;
            // A read-only comment is also disabled, so it cannot take focus and the Enter/Leave
            // handlers do not fire for it.
            this.textBoxComment.Enabled = this.textBoxComment.ReadOnly == false;
        }

        /// <summary>
        /// Sets if the curve type combo box can be modified or not.
        /// </summary>
        public void SetCurveTypeReadOnly(bool readOnly)
        {
            this.comboBoxCurveType.Enabled = readOnly == false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CharacteristicsProperty"/> class.
        /// </summary>
        public CharacteristicsProperty()
        {
            this.InitializeComponent();
        }

        #region Methods

        /// <summary>
        /// Initializes the control.
        /// </summary>
        /// <param name="numberAlignment">The alignment of the number fields.</param>
        /// <param name="textAlignment">The alignment of the text fields.</param>
        public void Initialize(HorizontalAlignment numberAlignment, HorizontalAlignment textAlignment)
        {
            this.textBoxSpeed.MaxLength = PropertySettings.TextBoxMaxLength;
            this.textBoxAcceleration.MaxLength = PropertySettings.TextBoxMaxLength;
            this.textBoxJerk.MaxLength = PropertySettings.TextBoxMaxLength;
            this.textBoxSpeed.TextAlign = numberAlignment;
            this.textBoxAcceleration.TextAlign = numberAlignment;
            this.textBoxJerk.TextAlign = numberAlignment;
            this.textBoxTrackName.TextAlign = textAlignment;
            this.textBoxComment.TextAlign = textAlignment;

            // Until this runs, events are not suppressed by the flag; it is cleared here in case a
            // SetDrawMode call left it set.
            this.initialising = false;
        }

        /// <summary>
        /// Dispatch an event when the curve type is changed.
        /// </summary>
        /// <param name="drawMode">The value of the drawmode.</param>
        /// <param name="comment">New comment for this combinatorics.</param>
        private void DispatchVisualPropertyEvent(int drawMode = -1, string comment = "")
        {
            // No event is raised while a selection is set programmatically or when no handler is
            // attached. The default -1 matches the "no mode" value of the event arguments.
            if (this.visualPropertyChanged != null && !this.initialising)
            {
                this.visualPropertyChanged(this, new CustomPropertyChangedEventArgs(Strings.CurveTypePropName, new CharacteristicsPropertyEventArgs() { DrawMode = drawMode, Comment = comment }));
            }
        }

        /// <summary>
        /// Dispatch an event when the comment is changed.
        /// </summary>
        /// <param name="comment">New comment for this combinatorics.</param>
        /// <param name="updated">The comment was updated.</param>
        /// <param name="oldComment">The old comment.</param>
        private void DispatchVisualPropertyEvent(bool updated, string comment = "", string oldComment = "")
        {
            // Comment events use a different property name from curve-type events, so the host can
            // tell them apart even though both carry the same argument type.
            if (this.visualPropertyChanged != null && !this.initialising)
            {
                this.visualPropertyChanged(this, new CustomPropertyChangedEventArgs(Strings.CommentPropName, new CharacteristicsPropertyEventArgs() { Comment = comment, OriginalComment = oldComment, Updated = updated }));
            }
        }

        /// <summary>
        /// Adds the name of a curve type to the curve type combo box.
        /// </summary>
        /// <param name="mode">The curve type to add.</param>
        private void AddCurveMode(GraphDrawMode mode)
        {
            this.comboBoxCurveType.Items.Add(mode.ModeName);
        }
        #endregion

        #region Events
        /// <summary>
        /// Event to handle the value change for this control.
        /// </summary>
        public event EventHandler<CustomPropertyChangedEventArgs> PropertyChanged
        {
            add
            {
                this.visualPropertyChanged += value;
            }
            remove
            {
                this.visualPropertyChanged -= value;
            }
        }

        /// <summary>
        /// Handles combo box selection changed event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Contains event data.</param>
        private void OnComboBoxCurveTypeSelectedIndexChanged(object sender, EventArgs e)
        {
            // The selected name is mapped back to its mode; if nothing is selected, SelectedItem
            // is null and Equals returns false, so no event is raised.
            var selectedItem = (from item in this.modeSources where item.ModeName.Equals(this.comboBoxCurveType.SelectedItem as string) select item).FirstOrDefault();
            if (selectedItem != null)
            {
                this.DispatchVisualPropertyEvent(selectedItem.ModeId);
            }
        }

        /// <summary>
        /// This is called when the comment text is changed.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Contains event data.</param>
        private void OnTextBoxCommentTextChanged(object sender, EventArgs e)
        {
            // The flag only records that an edit happened since the last Leave; it is not read
            // elsewhere in this class.
            if (!this.needsToUpdate)
            {
                this.needsToUpdate = true; // Set the flag to indicate that the comment has changed so we can update
            }
            // Every keystroke is reported with Updated = false, so the host can preview the text
            // without treating it as committed.
            this.DispatchVisualPropertyEvent(false, this.textBoxComment.Text, this.oldComment);
        }

        /// <summary>
        /// This is called when the comment text box is changed and looses the focus.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Contains event data.</param>
        private void OnTextBoxCommentLeave(object sender, EventArgs e)
        {
            // Leaving the box reports the final text against the text captured on Enter; Updated
            // is true only if they differ by an ordinal, culture-invariant comparison. For
            // example, entering "abc", typing "abcd" and leaving sends Updated = true,
            // OriginalComment "abc".
            this.DispatchVisualPropertyEvent(!this.oldComment.Equals(this.textBoxComment.Text, System.StringComparison.InvariantCulture), this.textBoxComment.Text, this.oldComment); // Always update, even if it is the same
            this.needsToUpdate = false; // We have updated so not needed to update, so reset the flag
        }

        /// <summary>
        /// This is called when the mouse hovers over the coressponding text box.
        /// Used for generating tool tip of each text field which helps in viewing partial text.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Contains event data.</param>
        private void OnTextBoxSpeedMouseHover(object sender, EventArgs e)
        {
            // The tooltip shows the full value, because the read-only box may be too narrow to
            // display all of it.
            this.toolTip.SetToolTip(this.textBoxSpeed, this.textBoxSpeed.Text);
        }

        /// <summary>
        /// This is called when the mouse hovers over the coressponding text box.
        /// Used for generating tool tip of each text field which helps in viewing partial text.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Contains event data.</param>
        private void OnTextBoxAccelerationMouseHover(object sender, EventArgs e)
        {
            this.toolTip.SetToolTip(this.textBoxAcceleration, this.textBoxAcceleration.Text);
        }

        /// <summary>
        /// This is called when the mouse hovers over the coressponding text box.
        /// Used for generating tool tip of each text field which helps in viewing partial text.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Contains event data.</param>
        private void OnTextBoxJerkMouseHover(object sender, EventArgs e)
        {
            this.toolTip.SetToolTip(this.textBoxJerk, this.textBoxJerk.Text);
        }

        /// <summary>
        /// This is called when the mouse hovers over the coressponding text box.
        /// Used for generating tool tip of each text field which helps in viewing partial text.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Contains event data.</param>
        private void OnTextBoxTrackNameMouseHover(object sender, EventArgs e)
        {
            this.toolTip.SetToolTip(this.textBoxTrackName, this.textBoxTrackName.Text);
        }

        /// <summary>
        /// This is called when the mouse hovers over the coressponding text box.
        /// Used for generating tool tip of each text field which helps in viewing partial text.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Contains event data.</param>
        private void OnTextBoxCommentMouseHover(object sender, EventArgs e)
        {
            this.toolTip.SetToolTip(this.textBoxComment, this.textBoxComment.Text);
        }

        /// <summary>
        /// This is called when the mouse hover leaves the text box.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Contains event data.</param>
        private void OnTextBoxSpeedMouseLeave(object sender, EventArgs e)
        {
            // RemoveAll clears tooltips for every control, not only this box; the comment box has
            // no leave handler, so its tooltip stays until another field's leave fires.
            this.toolTip.RemoveAll();
        }

        /// <summary>
        /// This is called when the mouse hover leaves the text box.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Contains event data.</param>
        private void OnTextBoxAccelerationMouseLeave(object sender, EventArgs e)
        {
            this.toolTip.RemoveAll();
        }

        /// <summary>
        /// This is called when the mouse hover leaves the text box.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Contains event data.</param>
        private void OnTextBoxJerkMouseLeave(object sender, EventArgs e)
        {
            this.toolTip.RemoveAll();
        }

        /// <summary>
        /// This is called when the mouse hover leaves the text box.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Contains event data.</param>
        private void OnTextBoxTrackNameMouseLeave(object sender, EventArgs e)
        {
            this.toolTip.RemoveAll();
        }

        /// <summary>
        /// This is called when the user input focus changes from this control to any other control.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Contains event data.</param>
        private void OnTextBoxCommentEnter(object sender, EventArgs e)
        {
            // The text is captured on focus so that the Leave handler compares against the value
            // before this edit session rather than against the last keystroke.
            this.oldComment = this.textBoxComment.Text; // Fetch the old comment that is in the text box now
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;
        private Label labelJerkUnit;
        private Label labelAccelerationUnit;
        private Label labelVelocityUnit;
        private Label labelJerk;
        private Label labelAcceleration;
        private Label labelSpeed;
        private TextBox textBoxSpeed;
        private TextBox textBoxAcceleration;
        private TextBox textBoxJerk;
        private Label labelCurveType;
        private ComboBox comboBoxCurveType;
        private ToolTip toolTip;
        private Label labelTrackName;
        private TextBox textBoxTrackName;
        private Label labelComment;
        private TextBox textBoxComment;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CharacteristicsProperty));
            this.labelJerkUnit = new Label();
            this.labelAccelerationUnit = new Label();
            this.labelVelocityUnit = new Label();
            this.labelJerk = new Label();
            this.labelAcceleration = new Label();
            this.labelSpeed = new Label();
            this.textBoxSpeed = new TextBox();
            this.textBoxAcceleration = new TextBox();
            this.textBoxJerk = new TextBox();
            this.labelCurveType = new Label();
            this.comboBoxCurveType = new ComboBox();
            this.toolTip = new ToolTip(this.components);
            this.labelTrackName = new Label();
            this.textBoxTrackName = new TextBox();
            this.labelComment = new Label();
            this.textBoxComment = new TextBox();
            this.SuspendLayout();

            resources.ApplyResources(this.labelJerkUnit, StringLiterals.GetString(17158));
            this.labelJerkUnit.Name = StringLiterals.GetString(17158);

            resources.ApplyResources(this.labelAccelerationUnit, StringLiterals.GetString(17173));
            this.labelAccelerationUnit.Name = StringLiterals.GetString(17173);

            resources.ApplyResources(this.labelVelocityUnit, StringLiterals.GetString(17179));
            this.labelVelocityUnit.Name = StringLiterals.GetString(17179);

            resources.ApplyResources(this.labelJerk, StringLiterals.GetString(17654));
            this.labelJerk.Name = StringLiterals.GetString(17654);

            resources.ApplyResources(this.labelAcceleration, StringLiterals.GetString(17661));
            this.labelAcceleration.Name = StringLiterals.GetString(17661);

            resources.ApplyResources(this.labelSpeed, StringLiterals.GetString(17604));
            this.labelSpeed.Name = StringLiterals.GetString(17604);

            resources.ApplyResources(this.textBoxSpeed, StringLiterals.GetString(17603));
            this.textBoxSpeed.Name = StringLiterals.GetString(17603);
            this.textBoxSpeed.ReadOnly = true;
            this.textBoxSpeed.MouseLeave += new EventHandler(this.OnTextBoxSpeedMouseLeave);
            this.textBoxSpeed.MouseHover += new EventHandler(this.OnTextBoxSpeedMouseHover);

            resources.ApplyResources(this.textBoxAcceleration, StringLiterals.GetString(17630));
            this.textBoxAcceleration.Name = StringLiterals.GetString(17630);
            this.textBoxAcceleration.ReadOnly = true;
            this.textBoxAcceleration.MouseLeave += new EventHandler(this.OnTextBoxAccelerationMouseLeave);
            this.textBoxAcceleration.MouseHover += new EventHandler(this.OnTextBoxAccelerationMouseHover);

            resources.ApplyResources(this.textBoxJerk, StringLiterals.GetString(17593));
            this.textBoxJerk.Name = StringLiterals.GetString(17593);
            this.textBoxJerk.ReadOnly = true;
            this.textBoxJerk.MouseLeave += new EventHandler(this.OnTextBoxJerkMouseLeave);
            this.textBoxJerk.MouseHover += new EventHandler(this.OnTextBoxJerkMouseHover);

            resources.ApplyResources(this.labelCurveType, StringLiterals.GetString(17560));
            this.labelCurveType.Name = StringLiterals.GetString(17560);

            resources.ApplyResources(this.comboBoxCurveType, StringLiterals.GetString(17473));
            this.comboBoxCurveType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxCurveType.DropDownWidth = IntLiterals.GetInt(51);
            this.comboBoxCurveType.FormattingEnabled = true;
            this.comboBoxCurveType.Name = StringLiterals.GetString(17473);
            this.comboBoxCurveType.SelectedIndexChanged += new EventHandler(this.OnComboBoxCurveTypeSelectedIndexChanged);

            this.toolTip.AutoPopDelay = IntLiterals.GetInt(52);
            this.toolTip.InitialDelay = IntLiterals.GetInt(53);
            this.toolTip.ReshowDelay = IntLiterals.GetInt(7);

            resources.ApplyResources(this.labelTrackName, StringLiterals.GetString(17489));
            this.labelTrackName.Name = StringLiterals.GetString(17489);

            resources.ApplyResources(this.textBoxTrackName, StringLiterals.GetString(17446));
            this.textBoxTrackName.Name = StringLiterals.GetString(17446);
            this.textBoxTrackName.ReadOnly = true;

            resources.ApplyResources(this.labelComment, StringLiterals.GetString(17451));
            this.labelComment.Name = StringLiterals.GetString(17451);

            resources.ApplyResources(this.textBoxComment, StringLiterals.GetString(17458));
            this.textBoxComment.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxComment.Name = StringLiterals.GetString(17458);
            this.textBoxComment.TextChanged += new EventHandler(this.OnTextBoxCommentTextChanged);
            this.textBoxComment.Enter += new EventHandler(this.OnTextBoxCommentEnter);
            this.textBoxComment.Leave += new EventHandler(this.OnTextBoxCommentLeave);
            this.textBoxComment.MouseHover += new EventHandler(this.OnTextBoxCommentMouseHover);

            resources.ApplyResources(this, StringLiterals.GetString(17409));
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.textBoxComment);
            this.Controls.Add(this.labelComment);
            this.Controls.Add(this.textBoxTrackName);
            this.Controls.Add(this.labelTrackName);
            this.Controls.Add(this.comboBoxCurveType);
            this.Controls.Add(this.labelCurveType);
            this.Controls.Add(this.textBoxJerk);
            this.Controls.Add(this.textBoxAcceleration);
            this.Controls.Add(this.textBoxSpeed);
            this.Controls.Add(this.labelSpeed);
            this.Controls.Add(this.labelAcceleration);
            this.Controls.Add(this.labelJerk);
            this.Controls.Add(this.labelJerkUnit);
            this.Controls.Add(this.labelAccelerationUnit);
            this.Controls.Add(this.labelVelocityUnit);
            this.Name = StringLiterals.GetString(17423);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
