namespace Lanrovel.Motion.Gui.PropertyControl.Properties;

using Lanrovel.Motion.Gui.GraphControl.Implementation;
using Lanrovel.Motion.Gui.OtherControls;

using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

/// <summary>
/// Settings panel for one track; every edit the user makes is sent to the host through
/// PropertyChanged as a Parameter change.
/// </summary>
public class TrackProperty : UserControl, IPropertyControl
{
    #region Fields

    /// <summary>
    /// Set while the code itself changes a control, so the selection handlers raise nothing; each
    /// setter must clear it again afterwards.
    /// </summary>
    private bool _changeByCode;

    /// <summary>
    /// The fixed angle working direction item.
    /// </summary>
    private ImageComboItem? fixedAngleWorkingDirectionItem;

    /// <summary>
    /// The has error.
    /// </summary>
    private bool hasError;

    /// <summary>
    /// The error message.
    /// </summary>
    private string errorMessage;

    /// <summary>
    /// The track Id.
    /// </summary>
    private int trackId = -1;

    /// <summary>
    /// The property changed.
    /// </summary>
    private EventHandler<CustomPropertyChangedEventArgs> propertyChanged;

    /// <summary>
    /// The components.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    private ImageComboBox cmbWorkDirection;

    private Label lblWorkDirection;

    private Label lblName;

    private TextBox txtName;

    private ImageComboBox cmbMode;

    private Label lblMode;

    #endregion

    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="TrackProperty"/> class.
    /// </summary>
    public TrackProperty()
    {
        this.InitializeComponent();

        // Handlers are attached after InitializeComponent, so building the layout raises no change
        // events.
        this.cmbWorkDirection.SelectedIndexChanged += this.CmbWorkDirectionSelectedIndexChanged;
        this.cmbMode.SelectedIndexChanged += this.CmbTrackModeSelectedIndexChanged;
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets or sets a value indicating whether has error.
    /// </summary>
    public bool HasError
    {
        get => hasError;

        set => hasError = value;
    }

    /// <summary>
    /// Gets or sets the error message.
    /// </summary>
    public string ErrorMessage
    {
        get => errorMessage;

        set => errorMessage = value;
    }

    /// <summary>
    /// Gets the track Id.
    /// </summary>
    public int TrackId => this.trackId;

    #endregion

    #region Public Methods and Operators

    /// <summary>
    /// The initialize.
    /// </summary>
    /// <param name="numberAlignment">
    /// The number alignment.
    /// </param>
    /// <param name="textAlignment">
    /// The text alignment.
    /// </param>
    public void Initialize(HorizontalAlignment numberAlignment, HorizontalAlignment textAlignment)
    {
        this.txtName.MaxLength = PropertySettings.TextBoxMaxLength;
        this.txtName.TextAlign = textAlignment;
        // The fixed-angle item is kept in a field because SetTrackMode removes it from the list
        // and adds it back, and it relies on this same instance to find it.
        this.fixedAngleWorkingDirectionItem = new ImageComboItem(
            WorkingDirectionValueConverter.ToString(WorkingDirection.FixedAngle),
            Lanrovel.Motion.Gui.Properties.Resources.TextResource04,
            Lanrovel.Motion.Gui.Properties.Resources.ImageResource02);

        this.cmbWorkDirection.Items.Add(
            new ImageComboItem(
                WorkingDirectionValueConverter.ToString(WorkingDirection.Positive),
                Lanrovel.Motion.Gui.Properties.Resources.TextResource20,
                Lanrovel.Motion.Gui.Properties.Resources.ImageResource20));
        this.cmbWorkDirection.Items.Add(
            new ImageComboItem(
                WorkingDirectionValueConverter.ToString(WorkingDirection.Negative),
                Lanrovel.Motion.Gui.Properties.Resources.TextResource17,
                Lanrovel.Motion.Gui.Properties.Resources.ImageResource16));
        // Item order sets the indexes: positive is 0, negative is 1 and fixed angle is 2.
        // SetTrackMode falls back to index 0, which makes positive the default.
        this.cmbWorkDirection.Items.Add(this.fixedAngleWorkingDirectionItem);

        this.cmbMode.Items.Add(new ImageComboItem(TrackModeConverter.ToString(TrackMode.Normal), Lanrovel.Motion.Gui.Properties.Resources.TextResource12, null));
        this.cmbMode.Items.Add(new ImageComboItem(TrackModeConverter.ToString(TrackMode.FixedValue), Lanrovel.Motion.Gui.Properties.Resources.TextResource25, null));
    }

    /// <summary>
    /// The on property changed.
    /// </summary>
    public event EventHandler<CustomPropertyChangedEventArgs> PropertyChanged
    {
        add => this.propertyChanged += value;
        remove => this.propertyChanged -= value;
    }

    /// <summary>
    /// The on field changed.
    /// </summary>
    /// <param name="parameter">
    /// The parameter.
    /// </param>
    /// <param name="value">
    /// The value.
    /// </param>
    private void OnParameterChanged(TappetTrackField parameter, object value)
    {
        // Nothing is sent when there are no subscribers or while the code is setting values
        // itself.
        if (this.propertyChanged != null && !this._changeByCode)
        {
            var targetValue = new TappetTrackPropertyEventArgs { Parameter = parameter, Value = value };
            this.propertyChanged(this, new CustomPropertyChangedEventArgs("Parameter", targetValue));
        }
    }

    /// <summary>
    /// The cmb work direction_ selected index changed.
    /// </summary>
    /// <param name="sender">
    /// The sender.
    /// </param>
    /// <param name="e">
    /// The e.
    /// </param>
    private void CmbWorkDirectionSelectedIndexChanged(object sender, EventArgs e)
    {
        if (!this._changeByCode)
        {
            // The cast assumes a selection exists; every item in this list is an ImageComboItem.
            string workDirection = ((ImageComboItem)this.cmbWorkDirection.SelectedItem).Value;
            this.OnParameterChanged(TappetTrackField.WorkDirection, workDirection);
        }
    }

    /// <summary>
    /// The cmb track mode_ selected index changed.
    /// </summary>
    /// <param name="sender">
    /// The sender.
    /// </param>
    /// <param name="e">
    /// The e.
    /// </param>
    private void CmbTrackModeSelectedIndexChanged(object sender, EventArgs e)
    {
        if (!this._changeByCode)
        {
            string workDirection = ((ImageComboItem)this.cmbMode.SelectedItem).Value;
            this.OnParameterChanged(TappetTrackField.Mode, workDirection);
        }
    }

    /// <summary>
    /// The set working direction.
    /// </summary>
    /// <param name="workingDirection">
    /// The working direction.
    /// </param>
    public void SetWorkingDirection(WorkingDirection workingDirection)
    {
        this._changeByCode = true;
        // An unknown direction, such as fixed angle while it is hidden, leaves the current
        // selection unchanged.
        if (this.GetWorkDirectionIndex(workingDirection) >= 0)
        {
            this.cmbWorkDirection.SelectedIndex = this.GetWorkDirectionIndex(workingDirection);
        }

        this._changeByCode = false;
    }

    /// <summary>
    /// The set track mode.
    /// </summary>
    /// <param name="trackMode">
    /// The track mode.
    /// </param>
    public void SetTrackMode(TrackMode trackMode)
    {
        this._changeByCode = true;

        // An unknown mode gives index -1, which clears the selection.
        this.cmbMode.SelectedIndex = this.GetTrackModeIndex(trackMode);

        // The flag is cleared before the direction list is changed, so the fallback to index 0
        // below is reported to the host as a user change.
        this._changeByCode = false;

        // Fixed-value mode hides the fixed-angle direction. If it was selected, the selection
        // moves to the first item so that no hidden value stays selected.
        if (trackMode == TrackMode.FixedValue)
        {
            string selectedWorkDirection = string.Empty;
            if (this.cmbWorkDirection.SelectedItem != null)
            {
                // The value is read before the item is removed, because removing the selected item
                // changes SelectedItem.
                selectedWorkDirection = ((ImageComboItem)this.cmbWorkDirection.SelectedItem).Value;
            }

#pragma warning disable MA0136 // Replace comparison with InvariantCulture
            if (this.cmbWorkDirection.Items.Contains(this.fixedAngleWorkingDirectionItem))
#pragma warning restore MA0136 // Replace comparison with InvariantCulture
            {
                this.cmbWorkDirection.Items.Remove(this.fixedAngleWorkingDirectionItem);
            }

            // The comparison ignores case, using the invariant culture.
            if (selectedWorkDirection.ToLower(CultureInfo.InvariantCulture)
                == WorkingDirectionValueConverter.ToString(WorkingDirection.FixedAngle)
                    .ToLower(CultureInfo.InvariantCulture))
            {
                this.cmbWorkDirection.SelectedIndex = 0;
            }
        }
        else
        {
            // The item is added back at the end, so it keeps index 2 only while the other two
            // items are still in place.
            if (!this.cmbWorkDirection.Items.Contains(this.fixedAngleWorkingDirectionItem))
            {
                this.cmbWorkDirection.Items.Add(this.fixedAngleWorkingDirectionItem);
            }
        }
    }

    /// <summary>
    /// Sets whether the track mode is read only.
    /// </summary>
    /// <param name="readOnlyTrackMode">
    ///  read only track mode value.
    /// </param>
#pragma warning disable MA0051 // Method is too long
#pragma warning disable MA0136 // Replace comparison with InvariantCulture
    public void SetReadOnlyTrackMode(bool readOnlyTrackMode)
#pragma warning restore MA0136 // Replace comparison with InvariantCulture
#pragma warning restore MA0051 // Method is too long
    {
        // Disabling the list and graying its text keeps the value visible but stops the user from
        // changing it.
        this.cmbMode.Enabled = !readOnlyTrackMode;
        Color newDisabledColor = readOnlyTrackMode ? Color.Gray : Color.Black;
        this.cmbMode.ForeColor = newDisabledColor;
    }

    /// <summary>
    /// Sets whether the working direction is read only.
    /// </summary>
    /// <param name="readOnlyWorkDirection">
    ///  read only working direction value.
    /// </param>
#pragma warning disable MA0051 // Method is too long
#pragma warning disable MA0136 // Replace comparison with InvariantCulture
    public void SetReadOnlyWorkDirection(bool readOnlyWorkDirection)
#pragma warning restore MA0136 // Replace comparison with InvariantCulture
#pragma warning restore MA0051 // Method is too long
    {
        this.cmbWorkDirection.Enabled = !readOnlyWorkDirection;
        Color newDisabledColor = readOnlyWorkDirection ? Color.Gray : Color.Black;
        this.cmbWorkDirection.ForeColor = newDisabledColor;
    }

    /// <summary>
    /// The get work direction index.
    /// </summary>
    /// <param name="workingDirection">
    /// The working direction.
    /// </param>
    /// <returns>
    /// The <see cref="int"/>.
    /// </returns>
#pragma warning disable MA0051 // Method is too long
    private int GetWorkDirectionIndex(WorkingDirection workingDirection)
#pragma warning restore MA0051 // Method is too long
    {
        string workingDirectionString = WorkingDirectionValueConverter.ToString(workingDirection);
        // The index is found by comparing the stored string value, so it tracks the list as it is
        // now, with the fixed-angle item present or removed.
        for (int i = 0; i < this.cmbWorkDirection.Items.Count; i = i + 1)
        {
            if (this.cmbWorkDirection.Items[i] is ImageComboItem item)
            {
                if (item.Value == workingDirectionString)
                {
                    return i;
                }
            }
        }

        // -1 means the value is not in the list at present.
        return -1;
    }

    /// <summary>
    /// The get track mode index.
    /// </summary>
    /// <param name="trackMode">
    /// The track mode.
    /// </param>
    /// <returns>
    /// The <see cref="int"/>.
    /// </returns>
#pragma warning disable MA0051 // Method is too long
    private int GetTrackModeIndex(TrackMode trackMode)
#pragma warning restore MA0051 // Method is too long
    {
        string trackModeString = TrackModeConverter.ToString(trackMode);
        for (int i = 0; i < this.cmbMode.Items.Count; i = i + 1)
        {
            if (this.cmbMode.Items[i] is ImageComboItem item)
            {
                if (item.Value == trackModeString)
                {
                    return i;
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// The set track name.
    /// </summary>
    /// <param name="trackName">
    /// The track name.
    /// </param>
    public void SetTrackName(string trackName)
    {
        // txtName is read-only and has no change handler, so setting the flag here has no effect
        // on any event.
        this._changeByCode = true;
        this.txtName.Text = trackName;
        this._changeByCode = false;
    }

    /// <summary>
    /// The set track id.
    /// </summary>
    /// <param name="id">
    /// The id.
    /// </param>
    public void SetTrackId(int id)
    {
        this._changeByCode = true;
        this.trackId = id;
        this._changeByCode = false;
    }

    #endregion
    #region Methods

    /// <summary>
    /// The dispose.
    /// </summary>
    /// <param name="disposing">
    /// The disposing.
    /// </param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Creates and lays out the child controls.
    /// </summary>
    private void InitializeComponent()
    {
        var resources = new System.ComponentModel.ComponentResourceManager(typeof(TrackProperty));
        this.lblWorkDirection = new Label();
        this.lblName = new Label();
        this.txtName = new TextBox();
        this.lblMode = new Label();
        this.cmbMode = new ImageComboBox();
        this.cmbWorkDirection = new ImageComboBox();
        this.SuspendLayout();

        resources.ApplyResources(this.lblWorkDirection, StringLiterals.GetString(23628));
        this.lblWorkDirection.Name = StringLiterals.GetString(23628);

        resources.ApplyResources(this.lblName, StringLiterals.GetString(24237));
        this.lblName.Name = StringLiterals.GetString(24237);

        resources.ApplyResources(this.txtName, StringLiterals.GetString(24244));
        this.txtName.Name = StringLiterals.GetString(24244);
        this.txtName.ReadOnly = true;

        resources.ApplyResources(this.lblMode, StringLiterals.GetString(24197));
        this.lblMode.Name = StringLiterals.GetString(24197);

        resources.ApplyResources(this.cmbMode, StringLiterals.GetString(24205));
        this.cmbMode.DrawMode = DrawMode.OwnerDrawFixed;
        this.cmbMode.DropDownStyle = ComboBoxStyle.DropDownList;
        this.cmbMode.FormattingEnabled = true;
        this.cmbMode.Name = StringLiterals.GetString(24205);

        resources.ApplyResources(this.cmbWorkDirection, StringLiterals.GetString(24173));
        this.cmbWorkDirection.DrawMode = DrawMode.OwnerDrawFixed;
        this.cmbWorkDirection.DropDownStyle = ComboBoxStyle.DropDownList;
        this.cmbWorkDirection.FormattingEnabled = true;
        this.cmbWorkDirection.Name = StringLiterals.GetString(24173);

        resources.ApplyResources(this, StringLiterals.GetString(24115));
        this.AutoScaleMode = AutoScaleMode.Font;
        this.Controls.Add(this.lblMode);
        this.Controls.Add(this.cmbMode);
        this.Controls.Add(this.txtName);
        this.Controls.Add(this.lblName);
        this.Controls.Add(this.cmbWorkDirection);
        this.Controls.Add(this.lblWorkDirection);
        this.Name = StringLiterals.GetString(24064);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion
}
