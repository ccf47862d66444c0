namespace Lanrovel.Motion.Gui.PropertyControl
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Lanrovel.Motion.Gui.OtherControls;

    using Lanrovel.Motion.Gui.Properties;
    using System.Collections.ObjectModel;
    using System.Windows.Forms.VisualStyles;

    /// <summary>
    /// Defines the <see cref="ExpanderContainer" />
    /// </summary>
    internal class ExpanderContainer : UserControl
    {
        /// <summary>
        /// Defines the flowLayoutPanel
        /// </summary>
        private FlowLayoutPanel flowLayoutPanel;

        /// <summary>
        /// Defines the expanderChanged
        /// </summary>
        private EventHandler<ExpanderEventArgs> expanderChanged;

        /// <summary>
        /// Defines the noResizeEvent
        /// </summary>
        private bool noResizeEvent = false;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Occurs, when expander is expanded or collapsed
        /// </summary>
        public event EventHandler<ExpanderEventArgs> ExpanderChanged
        {
            add => this.expanderChanged += value;
            remove => this.expanderChanged -= value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExpanderContainer"/> class.
        /// </summary>
        public ExpanderContainer()
        {
            this.InitializeComponent();

            this.AutoScroll = false;

            // reduces flicker effects from the bottom to the top
            this.DoubleBuffered = true;

            this.InitializeFlowPanel();
        }

        /// <summary>
        /// Adds a property.
        /// </summary>
        /// <param name="control">Control to add.</param>
        /// <param name="propertyName">Name of the property.</param>
        public void AddContent(Control control, string propertyName)
        {
            // Find matches on the Name of direct children only; a section whose expander has that
            // name is not created twice, only shown again.
            if (this.flowLayoutPanel.Controls.Find(propertyName, false).Length == 0)
            {
                var expander = new Expander();

                ExpanderHelper.CreateLabelHeader(expander, propertyName, Resources.ImageResource04, Resources.ImageResource12);
                control.Dock = DockStyle.Top;
                expander.Content = control;
                // Height is header plus content so the section opens at full size before the first
                // layout pass.
                expander.Size = new Size(this.flowLayoutPanel.Width, control.Height + expander.Header.Height);
                this.Add(expander);
            }
            else
            {
                // Re-adding a hidden section makes it visible again without replacing its content
                // control.
                this.flowLayoutPanel.Controls[propertyName].Visible = true;
            }

            // Every add re-runs the manual layout so positions and widths stay consistent with the
            // new child.
            this.ResizeControls();
        }

        /// <summary>
        /// set the index of the control position
        /// </summary>
        /// <param name="propertyName">The propertyName<see cref="string"/></param>
        /// <param name="index">The index<see cref="int"/></param>
        public void SetExpanderIndex(string propertyName, int index)
        {
            if (this.flowLayoutPanel.Controls.Find(propertyName, false).Length != 0)
            {
                // The cast assumes every named child of the flow panel is an Expander.
                Expander myControl = (Expander)this.flowLayoutPanel.Controls[propertyName];
                this.flowLayoutPanel.Controls.SetChildIndex(myControl, index);
            }
        }

        /// <summary>
        /// Sets the visibility of the property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="visibilityValue">Value of the visibility.</param>
        public void SetExpanderVisible(string propertyName, bool visibilityValue)
        {
            if (this.flowLayoutPanel.Controls.Find(propertyName, false).Length != 0)
            {
                ((Expander)this.flowLayoutPanel.Controls[propertyName]).Visible = visibilityValue;
            }
        }

        /// <summary>
        /// Gets the names of the expanders.
        /// </summary>
        public ReadOnlyCollection<string> ExpanderNames =>
            this.flowLayoutPanel.Controls.OfType<Expander>().Select(exp => exp.Name).ToList().AsReadOnly();

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            this.flowLayoutPanel.Controls.Clear();
        }

        #region private Methods

        /// <summary>
        /// The InitializeComponent
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExpanderContainer));
            this.SuspendLayout();
            // 
            // ExpanderContainer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.DoubleBuffered = true;
            this.Name = "PropertyListControl";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void InitializeFlowPanel()
        {
            this.flowLayoutPanel = new FlowLayoutPanel();
            this.flowLayoutPanel.Dock = DockStyle.Fill;
            this.flowLayoutPanel.FlowDirection = FlowDirection.TopDown;
            this.flowLayoutPanel.AutoScroll = false;
            this.flowLayoutPanel.HorizontalScroll.Visible = false;
            this.flowLayoutPanel.WrapContents = false;
            this.flowLayoutPanel.Resize += this.FlowLayoutPanelResize;
            this.Controls.Add(this.flowLayoutPanel);
        }

        /// <summary>
        /// Handles the flow panel is resized.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void FlowLayoutPanelResize(object sender, EventArgs e)
        {
            this.ResizeControls();
            this.flowLayoutPanel.WrapContents = false;
            this.flowLayoutPanel.HorizontalScroll.Visible = false;
        }

        /// <summary>
        /// Adds the specified expander.
        /// </summary>
        /// <param name="expander">The expander.</param>
        public void Add(Expander expander)
        {
            // Width is set before the expander joins the panel so it does not appear at its
            // default width first.
            expander.Width = this.flowLayoutPanel.Width - this.flowLayoutPanel.Padding.Size.Width;
            this.flowLayoutPanel.Controls.Add(expander);
            expander.StateChanged += this.OnExpanderStateChanged;
            // Listeners hear about a new expander with its current state, so they can sync without
            // waiting for the first click.
            if (this.expanderChanged != null)
            {
                this.expanderChanged(expander, new ExpanderEventArgs { ExpanderName = expander.Name, Value = expander.Expanded });
            }
        }

        /// <summary>
        /// Resizes the property controls.
        /// </summary>
        private void ResizeControls()
        {
            // Scrolling is only switched on once the panel is taller than 645; it is never
            // switched back off here.
            if (this.flowLayoutPanel.Height > 645)
            {
                this.flowLayoutPanel.AutoScroll = true;
            }

            this.HorizontalScroll.Visible = false;
            this.flowLayoutPanel.WrapContents = false;
            this.flowLayoutPanel.HorizontalScroll.Visible = false;

            this.SuspendLayout();
            this.flowLayoutPanel.SuspendLayout();
            // The top padding is read before padding is zeroed, so the first expander starts at
            // the old top padding and later passes start at zero.
            int lastBottom = this.flowLayoutPanel.Padding.Top;
            this.flowLayoutPanel.Padding = new Padding(0, 0, 0, 0);

            // The loop casts each child to Expander; any other control type added to the flow
            // panel would throw here.
            foreach (Expander item in this.flowLayoutPanel.Controls)
            {
                if (this.flowLayoutPanel.VerticalScroll.Visible)
                {
                    // When the vertical scrollbar shows, 19 is taken off the width so expanders do
                    // not slide under it; otherwise only 2 is taken off.
                    item.Width =
                        this.flowLayoutPanel.Width - this.flowLayoutPanel.Padding.Size.Width - 19;
                }
                else
                {
                    item.Width = this.flowLayoutPanel.Width - this.flowLayoutPanel.Padding.Size.Width - 2;
                }

                // Tops are stacked by hand: each expander starts where the previous one ended,
                // giving a header-only height when collapsed.
                item.Top = lastBottom;
                if (!item.Expanded)
                {
                    item.Height = item.Header.Height;
                }
                else
                {
                    // An expanded section is exactly header plus content, e.g. a 20 high header
                    // and 100 high content give 120.
                    item.Height = item.Content.Height + item.Header.Height;
                }

                lastBottom += item.Height;
            }

            this.flowLayoutPanel.ResumeLayout();
            this.ResumeLayout();
        }

        /// <summary>
        /// Handles the StateChanged event of the expander control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnExpanderStateChanged(object sender, EventArgs e)
        {
            // The flag blocks re-entry, so a state change raised while listeners or the relayout
            // run is ignored instead of recursing.
            if (this.noResizeEvent)
            {
                return;
            }

            this.noResizeEvent = true;
            if (this.expanderChanged != null)
            {
                // The sender is assumed to be an Expander; only expanders subscribe to this
                // handler in Add.
                Expander exp = sender as Expander;
                this.expanderChanged(sender, new ExpanderEventArgs { ExpanderName = exp.Name, Value = exp.Expanded });
            }

            this.ResizeControls();
            this.noResizeEvent = false;
        }

        /// <summary>
        /// Hides the expander with the specified name.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        public void ShowExpander(string propertyName)
        {
            // Throws if no child has that name, unlike SetExpanderVisible which checks first.
            this.flowLayoutPanel.Controls[propertyName].Visible = false;
        }

        /// <summary>
        /// The Dispose
        /// </summary>
        /// <param name="disposing">The disposing<see cref="bool"/></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion private Methods
    }

    /// <summary>
    /// Defines the <see cref="ExpanderEventArgs" />
    /// </summary>
    public class ExpanderEventArgs : EventArgs
    {
        /// <summary>
        /// Defines the expanderName
        /// </summary>
        private string expanderName;

        /// <summary>
        /// Defines the value
        /// </summary>
        private bool value;

        /// <summary>
        /// Gets or sets the ExpanderName
        /// </summary>
        public string ExpanderName
        {
            get => this.expanderName;
            set => this.expanderName = value;
        }

        /// <summary>
        /// Gets or sets Value
        /// </summary>
        public bool Value
        {
            get => this.value;
            set => this.value = value;
        }
    }
}
