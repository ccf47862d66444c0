/*
 * Combines a script label, a second label and one text box so that a coefficient can be shown and
 * edited as text. Every text change raises CoeValueChanged. ValueEntered fires with the current
 * text when Enter is pressed or focus leaves the box, and its IsGetLastValue flag tells the two
 * cases apart. A tooltip shows the full text while the mouse hovers and is cleared on mouse leave
 * and on each edit. The box starts read-only, and the ReadOnly property changes its background
 * color and tab stop along with it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Motion.Gui.GraphControl.Implementation;
using Lanrovel.Motion.Gui.OtherControls;


namespace Lanrovel.Motion.Gui.PropertyControl.Properties
{
	public class SimpleCoeff : System.Windows.Forms.UserControl
	{

		private  System.EventHandler<SimpleCoefficientEventArgs> ValueEnteredDelegate;
		
		public event System.EventHandler<SimpleCoefficientEventArgs> ValueEntered
		{
			add{ ValueEnteredDelegate = (System.EventHandler<SimpleCoefficientEventArgs>)System.Delegate.Combine( ValueEnteredDelegate, value);}
			remove{ ValueEnteredDelegate = (System.EventHandler<SimpleCoefficientEventArgs>)System.Delegate.Remove(ValueEnteredDelegate, value);}

		}

		private System.EventHandler<System.EventArgs> CoeValueChangedDelegate;

		public event System.EventHandler<System.EventArgs> CoeValueChanged
		{
			add { CoeValueChangedDelegate = (System.EventHandler<System.EventArgs>)System.Delegate.Combine(CoeValueChangedDelegate, value); }
			remove { CoeValueChangedDelegate = (System.EventHandler<System.EventArgs>)System.Delegate.Remove(CoeValueChangedDelegate, value); }
		}

		#region private data members

		/// <summary>
		/// Plain stored bounds; setting them neither checks nor changes the text.
		/// </summary>
		private float currentmin;
		private float currentmax;
		private int m_textboxindex;

		#endregion

		#region constructor & disposition

		public SimpleCoeff()
		{
			InitializeComponent();
            // Set after InitializeComponent, so this limit replaces any applied from resources.
            Coe_TextBox.MaxLength = PropertySettings.TextBoxMaxLength;
		}

		#endregion

		#region public methods

        public string CoeX
        {
            get { return script_type1.Text; }
            set { script_type1.Text = value; }
        }
		/// <summary>
		/// Update repaints the box at once instead of waiting for the next paint message.
		/// </summary>
		public string CoeValueX { get { return Coe_TextBox.Text; } set { Coe_TextBox.Text = value; Coe_TextBox.Update(); } }
		public float MinValue{get{return currentmin;} set{currentmin = value;}}
		public float MaxValue{get{return currentmax;} set{currentmax = value;}}

		public void SetAlignment(System.Windows.Forms.HorizontalAlignment alignment)
		{
			Coe_TextBox.TextAlign = alignment;
		}

		/// <summary>
		/// 判断当前是否为只读状态
		/// </summary>
		public bool ReadOnly
		{
			get
			{
				return Coe_TextBox.ReadOnly;
			}
			// The designer leaves the box read-only on a window-colored background, so the gray
			// look and the removed tab stop appear only once this setter runs with true.
			set
			{
				Coe_TextBox.ReadOnly = value;

				if (value)
				{
					Coe_TextBox.BackColor = SystemColors.Control;
					Coe_TextBox.TabStop = false;
				}
				else
				{
					Coe_TextBox.BackColor = SystemColors.Window;
					Coe_TextBox.TabStop = true;
				}
			}
		}

		/// <summary>
		/// Hidden from the designer's property grid; the control only stores the number.
		/// </summary>
		[Browsable(false)]
		public int TextBoxIndex
		{
			get { return m_textboxindex; }
			set { m_textboxindex = value; }
		}

		#endregion

		#region private methods

		private void NotifyPropertyChange(bool lastvalue)
		{
			// The text is read when the notification is sent, so handlers see what the box holds
			// at that moment.
			if (ValueEnteredDelegate != null)
			{
				SimpleCoefficientEventArgs eventargs = new SimpleCoefficientEventArgs();
				eventargs.TextValue = Coe_TextBox.Text;
				eventargs.IsGetLastValue = lastvalue;				
				ValueEnteredDelegate(this, eventargs);
			}
		}

		private void TextBox_KeyPressed(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// (char)13 is the carriage return that an Enter key press produces. The key is not
			// marked handled, so the box still receives it. Pressing Enter and then tabbing away
			// raises ValueEntered twice, first with IsGetLastValue false and then with true.
			if (e.KeyChar ==(char)13)
			{
                NotifyPropertyChange(false);
            }
		}

		private void TextBox_LostFocus(object sender, EventArgs e)
		{
            // Leave fires whenever focus moves to another control, even when the text did not
            // change.
            NotifyPropertyChange(true);
		}

		#endregion


		#region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private TextBox Coe_TextBox;
        private ScriptLabel script_type1;
        private Label label1;
        private ToolTip toolTip1;

		#endregion

		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		#region 设计器生成代码

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SimpleCoeff));
            this.Coe_TextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.script_type1 = new Lanrovel.Motion.Gui.PropertyControl.ScriptLabel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // Coe_TextBox
            // 
            this.Coe_TextBox.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.Coe_TextBox, "Coe_TextBox");
            this.Coe_TextBox.Name = "Coe_TextBox";
            this.Coe_TextBox.ReadOnly = true;
            this.Coe_TextBox.TextChanged += new System.EventHandler(this.Coe_TextBox_TextChanged);
            this.Coe_TextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBox_KeyPressed);
            this.Coe_TextBox.Leave += new System.EventHandler(this.TextBox_LostFocus);
            this.Coe_TextBox.MouseLeave += new System.EventHandler(this.textCoe_MouseLeave);
            this.Coe_TextBox.MouseHover += new System.EventHandler(this.textCoe_MouseHover);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.SystemColors.Control;
            this.label1.Name = "label1";
            // 
            // script_type1
            // 
            resources.ApplyResources(this.script_type1, "script_type1");
            this.script_type1.Name = "script_type1";
            this.script_type1.ScriptScale = EmbeddedAssemblyLoader.GetFloat(8);
            this.script_type1.ScriptKind = Lanrovel.Motion.Gui.ScriptType.First;
            // 
            // SimpleCoeff
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.Coe_TextBox);
            this.Controls.Add(this.script_type1);
            this.Name = "SimpleCoeff";
            this.ResumeLayout(false);
            this.PerformLayout();

		}

        private void textCoe_MouseHover(object sender, EventArgs e)
        {
            // Showing the whole text lets a value wider than the box be read.
            toolTip1.SetToolTip(Coe_TextBox, Coe_TextBox.Text);
        }

        private void textCoe_MouseLeave(object sender, EventArgs e)
        {
            // RemoveAll clears every tooltip that toolTip1 holds; in this control only the text
            // box uses it.
            toolTip1.RemoveAll();
        }

        #endregion

        private void Coe_TextBox_TextChanged(object sender, EventArgs e)
        {
            // Clearing on every edit keeps the tooltip from showing old text; the next hover sets
            // it again.
            toolTip1.RemoveAll();
            if (CoeValueChangedDelegate != null)
            {
                CoeValueChangedDelegate(this, new EventArgs());
            }
        }

        /// <summary>
        /// Allows you to select all the text within your textbox 
        /// Note: The box must be focused in order for this method to work properly
        /// </summary>
        public void SelectAll()
        {
            Coe_TextBox.SelectAll();
        }
        /// <summary>
        /// 设置脚本类型
        /// </summary>
        /// <param name="scriptValue"></param>
        public void SetScriptvalue(string scriptValue)
        {
            // ScriptText is separate from the Text that CoeX sets on the same label.
            script_type1.ScriptText = scriptValue;
        }

        public void SetPlusLabelValue(string plusLabelValue)
        {
            label1.Text = plusLabelValue;
        }

    }

	/// <summary>
	/// TextValue is the box text at the moment of the event; IsGetLastValue is true when focus left
	/// the box and false when Enter was pressed.
	/// </summary>
	public class SimpleCoefficientEventArgs : System.EventArgs
	{
		private string m_textvalue;
		private bool m_getlastvalue;

		public string TextValue
		{
			get{return m_textvalue;}
			set{m_textvalue = value;}
		}

		public bool IsGetLastValue
		{
			get{return m_getlastvalue;}
			set{m_getlastvalue = value;}
		}
	}

}
