/*
 * Shows three check boxes for velocity, acceleration and jerk, and reports the user's clicks
 * through SelectionChanged as a ProfileParameter plus the new checked state. Each CheckedChanged
 * handler passes the change to NotifyPropertyChange unless the shared Change flag is set. The
 * public setters raise that flag around their assignment, so selections set from code do not come
 * back as events, while clicks still do. ProfilePropertyEventArgs carries the parameter and value
 * to subscribers, and a resize handler sets the control's height from the last box in the flow
 * panel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Lanrovel.Motion.Gui.PropertyControl.Properties
{
	public class ProfileSelection : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// True only while a property setter runs. CheckedChanged fires synchronously inside that
        /// assignment, so the handlers see the flag and stay quiet.
        /// </summary>
        private bool Change = false;

        private void cbxVelocity_CheckedChanged(object sender, EventArgs e)
        {
            if (!Change)
            {
                NotifyPropertyChange(ProfileParameter.Velocity, cbxVelocity.Checked);
            }
        }

        private void cbxAcceleration_CheckedChanged(object sender, EventArgs e)
        {
            if (!Change)
            {
                NotifyPropertyChange(ProfileParameter.Acceleration, cbxAcceleration.Checked);
            }
        }

        private void cbxJerk_CheckedChanged(object sender, EventArgs e)
        {
            if (!Change)
            {
                NotifyPropertyChange(ProfileParameter.Jerk, cbxJerk.Checked);
            }
        }
		
		public ProfileSelection()
		{
			InitializeComponent();
            // The handlers are wired after InitializeComponent, so state applied from resources
            // while the control is built raises no SelectionChanged.
            cbxVelocity.CheckedChanged += new EventHandler(cbxVelocity_CheckedChanged);
            cbxAcceleration.CheckedChanged += new EventHandler(cbxAcceleration_CheckedChanged);
            cbxJerk.CheckedChanged += new EventHandler(cbxJerk_CheckedChanged);
		}

		#region public methods
		
		public bool VelocitySelected
		{
            get { return cbxVelocity.Checked; }
            // Assigning the value the box already has raises no CheckedChanged, so in that case
            // the flag is simply set and cleared.
            set { Change = true; cbxVelocity.Checked = value; Change = false; }
		}

        public bool AccelerationSelected
		{
            get { return cbxAcceleration.Checked; }
            set { Change = true; cbxAcceleration.Checked = value; Change = false; }
		}

		
		public bool JerkSelected
		{
			get
			{
				return cbxJerk.Checked;
			}
			set
			{
                Change = true;
                cbxJerk.Checked = value;
                Change = false;
			}
		}
		#endregion

		#region Events and event notification methods

		private  System.EventHandler<ProfilePropertyEventArgs> SelectionChangedDelegate;
		
		public event System.EventHandler<ProfilePropertyEventArgs> SelectionChanged
		{
			add{ SelectionChangedDelegate = (System.EventHandler<ProfilePropertyEventArgs>)System.Delegate.Combine( SelectionChangedDelegate, value);}
			remove{ SelectionChangedDelegate = (System.EventHandler<ProfilePropertyEventArgs>)System.Delegate.Remove(SelectionChangedDelegate, value);}
			
		}

		private void NotifyPropertyChange(ProfileParameter parameter, bool newValue)
		{
			// With no subscribers nothing is allocated; otherwise each change creates one args
			// object, which all listeners share.
			if (SelectionChangedDelegate != null)
			{
				ProfilePropertyEventArgs eventargs = new ProfilePropertyEventArgs();
                eventargs.Parameter = parameter;
                eventargs.Value = newValue;
                SelectionChangedDelegate(this, eventargs);
			}
		}

		#endregion

        /// <summary>
        /// The panel holds velocity, jerk, acceleration in that order. The height follows the last
        /// box's (acceleration) top plus 22 pixels, so if the flow wraps, every row stays visible.
        /// </summary>
        private void ProfileSelection_Resize(object sender, EventArgs e)
        {
            // Top is measured inside flowLayoutPanel1. Example: if the panel wraps acceleration to
            // a second row at Top 25, the control becomes 47 pixels tall; on a single row at Top 3
            // it becomes 25.
            Height = cbxAcceleration.Top + 22;
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private FlowLayoutPanel flowLayoutPanel1;
        private CheckBox cbxVelocity;
        private CheckBox cbxAcceleration;
        private CheckBox cbxJerk;
        #endregion

        protected override void Dispose( bool disposing )
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Component Designer generated code

        /// <summary>
        /// Children are added as velocity, jerk, acceleration, which fixes their flow order. Sizes,
        /// positions and texts come from the resource file.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProfileSelection));
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.cbxVelocity = new System.Windows.Forms.CheckBox();
            this.cbxJerk = new System.Windows.Forms.CheckBox();
            this.cbxAcceleration = new System.Windows.Forms.CheckBox();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.cbxVelocity);
            this.flowLayoutPanel1.Controls.Add(this.cbxJerk);
            this.flowLayoutPanel1.Controls.Add(this.cbxAcceleration);
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // cbxVelocity
            // 
            resources.ApplyResources(this.cbxVelocity, "cbxVelocity");
            this.cbxVelocity.Name = "cbxVelocity";
            this.cbxVelocity.UseVisualStyleBackColor = true;
            // 
            // cbxJerk
            // 
            resources.ApplyResources(this.cbxJerk, "cbxJerk");
            this.cbxJerk.Name = "cbxJerk";
            this.cbxJerk.UseVisualStyleBackColor = true;
            // 
            // cbxAcceleration
            // 
            resources.ApplyResources(this.cbxAcceleration, "cbxAcceleration");
            this.cbxAcceleration.Name = "cbxAcceleration";
            this.cbxAcceleration.UseVisualStyleBackColor = true;
            // 
            // ProfileSelection
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "ProfileSelection";
            this.Resize += new System.EventHandler(this.ProfileSelection_Resize);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

	}

    /// <summary>
    /// Payload of SelectionChanged: which box changed and whether it is now checked.
    /// </summary>
    public class ProfilePropertyEventArgs : System.EventArgs
    {
        private ProfileParameter m_parameter;
        private bool m_value;

        public ProfileParameter Parameter
        {
            get { return m_parameter; }
            set { m_parameter = value; }
        }

        public bool Value
        {
            get { return m_value; }
            set { m_value = value; }
        }
    }

}
