/*
 * Edits a time value and its unit ("ms" or "µs"), either as free text or, when steps are forced,
 * in a stepping numeric up-down. User edits raise TimeChangedEvent, and a handler can set Cancel
 * to restore the previous value. _bSetFromOutside silences these events while the Time setter or a
 * cancelled unit change writes the controls. CheckTime asks the editor's task checker whether the
 * interval and system tick are acceptable, and CheckCurrentTime flags up-down values that are not
 * a multiple of the step. Both show their result through the shared error provider. No interval
 * check runs until Editor has been set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskEditor
{
	/// <summary>
	/// Time input showing value and unit (ms, us) as coammnd combo box.
	/// Entered values are tested - (local) error provider is shown if
	/// - watchdog not applicable (only >0)
	/// - value not within min and max defined a POU attribute
	/// - value not match the factor of a POU attribute (e.g interval as mupltiple of the modulo)
	/// - value not within target min and max max or not match the target tick (system service)
	/// 
	/// The enabled state of the control is checked. If the control is not enabled, no checks are performed  
	/// </summary>
	public class IECTimeInput : UserControl
    {
        private System.Windows.Forms.ComboBox _cbUnit;
        private System.Windows.Forms.Panel panel1;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Setting this re-runs UpdateCBUnit, so the unit combo is enabled only when microseconds
        /// are supported and the text looks numeric.
        /// </summary>
        protected bool _bSupportMicroseconds;
        public bool SupportMicroseconds
        {
            get
            {
                return _bSupportMicroseconds;
            }
            set
            {
                _bSupportMicroseconds = value;
                UpdateCBUnit();
            }
        }

        public delegate void TimeChangedHandler(Control sender, IECTimeChangedEventArgs e);
        public event TimeChangedHandler TimeChangedEvent;

        /// <summary>
        /// The setter selects the matching combo item, falling back to the first item ("ms"), and
        /// revalidates the time.
        /// </summary>
        protected string _stUnit = "";
        public string Unit
        {
            get
            {
                return _stUnit;
            }
            set
            {
                _stUnit = value;
                UpdateCBUnit();
            }
        }

        /// <summary>
        /// Last accepted time text; the change handlers compare against it to detect real edits and
        /// restore it on cancel.
        /// </summary>
        protected string _stTime = "";
        private bool _bWatchDog;
        private Configuration.TextBoxUndoRedoByEditor _tbTime;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private TaskEditor _editor;
        public TaskEditor Editor
        {
            set
            {
                _editor = value;
            }
        }
        private uint _uiMin;
        public uint Min
        {
            get
            {
                return _uiMin;
            }
            set
            {
                _uiMin = value;
            }
        }
        /// <summary>
        /// Defaults to uint.MaxValue, so there is no upper bound unless Max is set.
        /// </summary>
        private uint _uiMax = uint.MaxValue;
        public uint Max
        {
            get
            {
                return _uiMax;
            }
            set
            {
                _uiMax = value;
            }
        }
        /// <summary>
        /// In the detailed check, Modulo is multiplied by 1000 before it is tested against the
        /// checker's cycle time. For example, Modulo 2 rejects a result of 3000 but not 4000.
        /// </summary>
        private uint _uiModulo;
        public uint Modulo
        {
            get
            {
                return _uiModulo;
            }
            set
            {
                _uiModulo = value;
            }
        }
        private StepSupportingNumericUpDown _nudTime;
        /// <summary>
        /// Zero disables the system tick check in CheckTime.
        /// </summary>
        private uint _uiSystemTickUs;
        public uint SystemTickUs
        {
            get
            {
                return _uiSystemTickUs;
            }
            set
            {
                _uiSystemTickUs = value;
            }
        }



        /// <summary>
        /// "ms" is added first, so it is index 0, which SelectUnit falls back to. Losing focus on
        /// the up-down re-runs its multiple-of check.
        /// </summary>
        public IECTimeInput()
        {
            InitializeComponent();
        	_tbTime.HideSelection = false;
        	            
            _cbUnit.Items.Add("ms");
            _cbUnit.Items.Add("µs");

			_nudTime.LostFocus += new EventHandler(OnNudTimeLostFocus);
        }

		/// <summary>
		/// Shows exactly one of the two inputs. Limits are applied only for a modulo above 1, and
		/// SetLimits rounds them inward to multiples. For example, (5, 23, 4) becomes minimum 8,
		/// maximum 20 and increment 4.
		/// </summary>
		internal void ForceTimeIntervalSteps(bool bForceTimeIntervalSteps, uint uiMin, uint uiMax, uint uiModulo)
		{
			_tbTime.Visible = !bForceTimeIntervalSteps;
			_nudTime.Visible = bForceTimeIntervalSteps;
			if (bForceTimeIntervalSteps && 1 < uiModulo)
			{
				_nudTime.SetLimits(uiMin, uiMax, uiModulo);
			}
		}

		public bool WatchDog
        {
            get
            {
                return _bWatchDog;
            }
            set
            {
                _bWatchDog = value;
            }
        }

        public string Time
        {
            get
            {
            	// Reads whichever input is visible; the up-down value is returned as its decimal
            	// string.
            	if (_nudTime.Visible)
            	{
            		return _nudTime.Value.ToString();
            	}
                return _tbTime.Text;
            }
            set
            {
            	// _stTime is updated before the text box, so the text-changed handler sees no
            	// difference and raises nothing. The up-down is updated only for text that parses
            	// as uint. A value outside its range throws ArgumentException, which is ignored,
            	// so it keeps its old value.
            	try
            	{
            		_bSetFromOutside = true;
                	_stTime = value;
					_tbTime.Text = value;
            		uint value2 = 0;
            		if (uint.TryParse(value, out value2))
            		{
            			try
            			{
            				_nudTime.Value = (decimal)value2;
						}
						catch (ArgumentException)
						{
            			}
            		}
				}
				finally
				{
					_bSetFromOutside = false;
				}
            }
        }

        public TextBox textBox
        {
            get
            {
                return _tbTime;
            }
        }

        public ComboBox comboBox
        {
            get
            {
                return _cbUnit;
            }
        }

        /// <summary>
        /// Empty text, or text starting with a digit, is treated as a numeric time and keeps the
        /// unit. Text starting with anything else clears the unit and disables the combo.
        /// Validation always runs afterwards.
        /// </summary>
        void UpdateCBUnit()
        {
            string stFirstTimeChar = _tbTime.Text;
            if (stFirstTimeChar.Length == 0 ||
                Char.IsDigit(stFirstTimeChar[0]))
            {
                SelectUnit(_stUnit);
                if (SupportMicroseconds)
                {
                    _cbUnit.Enabled = true;
                }
                else
                {
                    _cbUnit.Enabled = false;
                }
            }
            else
            {
                //no time
                _stUnit = "";
                _cbUnit.Text = "";
                _cbUnit.Enabled = false;
            }
            CheckTime();
        }

        /// <summary>
        /// Does nothing while no editor is set. A disabled control clears any error.
        /// </summary>
        void CheckTime()
        {
            if (_editor == null)
            {
                return;
            }

            string stErrorMessage = "";
            if (!Enabled)
            {
                stErrorMessage = "";
            }
            else
            {
                // Any exception from looking up or calling the checker is swallowed, and whatever
                // message was set before it is shown.
                try
                {
                    ITaskConfigObject task = _editor.GetTaskConfigObjectToRead();
                    if (task != null)
                    {
                        ITaskChecker3 checker = task.Checker as ITaskChecker3;
                        ITaskChecker5 checker5 = checker as ITaskChecker5;
                        // The ITaskChecker5 path reports the computed cycle time, so the message
                        // can name the cause. The checks are tried in order: watchdog, above
                        // maximum, below minimum, not a multiple, then a generic message.
                        if (checker5 != null)
                        {
                            UInt64 iCycletimeUs = 0;
                            if (!checker5.CheckInterval(Time.Trim(), Unit.Trim(), _uiMin, _uiMax, _uiModulo, out iCycletimeUs))
                            {
                                // set error message
                                if (_bWatchDog)
                                {
                                    stErrorMessage = Strings.ErrInvalidWatchDog;
                                }
                                else if (iCycletimeUs > _uiMax)
                                {
                                    stErrorMessage = Strings.ErrInvalidInterval_MaximumExceeded;
                                }
                                else if (iCycletimeUs < _uiMin)
                                {
                                    stErrorMessage = Strings.ErrInvalidInterval_BelowMinimum;
                                }
                                else if (_uiModulo > 0 && iCycletimeUs % (_uiModulo*1000) != 0)
                                {
                                    stErrorMessage = Strings.ErrInvalidInterval_NotModulo;
                                    stErrorMessage = string.Format(stErrorMessage, _uiModulo);
                                }
                                else
                                {
                                    stErrorMessage = Strings.ErrInvalidInterval;
                                }
                            }
                        }
                        else if (!checker.CheckInterval(Time.Trim(), Unit.Trim(), _uiMin, _uiMax, _uiModulo))
                        {
                            // set error message
                            if (_bWatchDog)
                            {
                                stErrorMessage = Strings.ErrInvalidWatchDog;
                            }
                            else
                            {
                                stErrorMessage = Strings.ErrInvalidInterval;
                            }
                        }

                        // The system tick is checked only when the interval passed and a tick is
                        // configured. The message is formatted with the target's SystemTick.
                        if (string.IsNullOrEmpty(stErrorMessage) && _uiSystemTickUs != 0 && stErrorMessage == string.Empty && !checker.CheckSystemTick(Time.Trim(), Unit.Trim(), _uiSystemTickUs))
                        {
                            ITargetTaskInfo4 targetTaskInfo = _editor.TargetTaskInfo;
                            stErrorMessage = Strings.ErrSystemTick;
                            stErrorMessage = string.Format(stErrorMessage, targetTaskInfo.SystemTick);
                        }
                    }
                }
                catch { }
            }

            // An empty message clears the icon. The negative padding of half the icon width pulls
            // the icon over the text box's right edge.
            errorProvider1.SetError(_tbTime, stErrorMessage);
            errorProvider1.SetIconAlignment(_tbTime, ErrorIconAlignment.MiddleRight);
            errorProvider1.SetIconPadding(_tbTime, -errorProvider1.Icon.Size.Width / 2);

        }



        /// <summary>
        /// Items are compared with Equals against the string. An unknown or empty unit selects
        /// index 0.
        /// </summary>
        void SelectUnit(string stUnit)
        {
            bool bFound = false;
            foreach (object item in _cbUnit.Items)
            {
                if (item.Equals(stUnit))
                {
                    _cbUnit.SelectedItem = item;
                    bFound = true;
                    break;
                }
            }
            if (!bFound)
            {
                _cbUnit.SelectedIndex = 0;
            }
        }


        /// <summary>
        /// Activation state might have changed. Check time.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnEnabledChanged(EventArgs e)
        {
            // A change in enabled state alters the outcome of CheckTime, because a disabled
            // control shows no error.
            base.OnEnabledChanged(e);
            CheckTime();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// True while code, not the user, is writing the controls; the change handlers then raise
        /// no event.
        /// </summary>
        protected bool _bSetFromOutside = false;

        /// <summary>
        /// When a handler cancels, the old text is written back. That re-enters this handler, but
        /// _stTime already matches, so nothing fires twice.
        /// </summary>
        private void OnTbTimeTextChanged(object sender, EventArgs e)
        {
            if (!_stTime.Equals(_tbTime.Text))
            {
            	if (!_bSetFromOutside)
            	{
					IECTimeChangedEventArgs eChange = new IECTimeChangedEventArgs();
					string stOldTime = _stTime;
					_stTime = _tbTime.Text;
					if (TimeChangedEvent != null)
					{
						TimeChangedEvent(this, eChange);
					}
					if (eChange.Cancel)
					{
						_stTime = stOldTime;
						_tbTime.Text = stOldTime;
					}
					UpdateCBUnit();
				}
            }
        }

        /// <summary>
        /// This is wired to both SelectedIndexChanged and TextChanged. Comparing with _stUnit keeps
        /// one user selection from raising the event twice. On cancel, the old unit is reselected
        /// under _bSetFromOutside, and only an accepted change revalidates.
        /// </summary>
        private void OnCbUnitSelectionChanged(object sender, EventArgs e)
        {
            if (_cbUnit.Text == null)
            {
                return;
            }
            if (!_cbUnit.Text.Equals(_stUnit))
            {
            	if (!_bSetFromOutside)
            	{
					IECTimeChangedEventArgs eChange = new IECTimeChangedEventArgs();
					string stOldUnit = _stUnit;
					_stUnit = _cbUnit.Text;
					if (TimeChangedEvent != null)
					{
						TimeChangedEvent(this, eChange);
					}
					if (eChange.Cancel)
					{
						try
						{
							_bSetFromOutside = true;
							SelectUnit(stOldUnit);
							_stUnit = stOldUnit;
						}
						finally
						{
							_bSetFromOutside = false;
						}
					}
					else
					{
						CheckTime();
					}
				}
            }
        }

        /// <summary>
        /// Skipped while SetLimits is adjusting the limits and during programmatic sets. The event
        /// is raised only for a changed value that is a valid multiple. A cancel restores the value
        /// through the Time setter, which updates both inputs. The multiple-of check runs every
        /// time.
        /// </summary>
        private void OnNudTimeValueChanged(object sender, EventArgs e)
        {
        	if (!_bSetFromOutside)
        	{
        		if (_nudTime.EventHandlerEnabled)
        		{
        			string stNewTime = _nudTime.Value.ToString();
					string stOldTime = _stTime;
					if (!_stTime.Equals(stNewTime) && _nudTime.Valid)
					{
						IECTimeChangedEventArgs eChange = new IECTimeChangedEventArgs();
						_stTime = stNewTime;
						if (TimeChangedEvent != null)
						{
							TimeChangedEvent(this, eChange);
						}
						if (eChange.Cancel)
						{
							_stTime = stOldTime;
							Time = stOldTime;
						}
					}
					CheckCurrentTime();
        		}
			}
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IECTimeInput));
            this._cbUnit = new System.Windows.Forms.ComboBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this._tbTime = new PELTELOR.ElreVia.TaskEditor.Configuration.TextBoxUndoRedoByEditor();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this._nudTime = new PELTELOR.ElreVia.TaskEditor.StepSupportingNumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._nudTime)).BeginInit();
            this.SuspendLayout();
            // 
            // _cbUnit
            // 
            resources.ApplyResources(this._cbUnit, "_cbUnit");
            this._cbUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbUnit.Name = "_cbUnit";
            this._cbUnit.SelectedIndexChanged += new System.EventHandler(this.OnCbUnitSelectionChanged);
            this._cbUnit.TextChanged += new System.EventHandler(this.OnCbUnitSelectionChanged);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // _tbTime
            // 
            resources.ApplyResources(this._tbTime, "_tbTime");
            this._tbTime.Name = "_tbTime";
            this._tbTime.TextChanged += new System.EventHandler(this.OnTbTimeTextChanged);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // _nudTime
            // 
            resources.ApplyResources(this._nudTime, "_nudTime");
            this._nudTime.Name = "_nudTime";
            this._nudTime.ValueChanged += new System.EventHandler(this.OnNudTimeValueChanged);
            // 
            // IECTimeInput
            // 
            this.Controls.Add(this._nudTime);
            this.Controls.Add(this._tbTime);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this._cbUnit);
            this.Name = "IECTimeInput";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._nudTime)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

		private void OnNudTimeLostFocus(object sender, EventArgs e)
		{
			CheckCurrentTime();
		}

		/// <summary>
		/// Valid is false for empty text or a value that is not a multiple of the modulo. For
		/// example, with modulo 4, the value 10 leaves a remainder of 2, so the message names
		/// increment 4.
		/// </summary>
		private void CheckCurrentTime()
		{
			string message = string.Empty;
			if (!_nudTime.Valid)
			{
				message = string.Format(Strings.ErrNoMultipleOf, _nudTime.Increment);
			}
			errorProvider1.SetError(_nudTime, message);
			errorProvider1.SetIconAlignment(_nudTime, ErrorIconAlignment.MiddleRight);
			errorProvider1.SetIconPadding(_nudTime, -errorProvider1.Icon.Size.Width / 2);
		}
    }

    /// <summary>
    /// Passed to TimeChangedEvent handlers, which set Cancel to make the control revert the edit.
    /// </summary>
    public class IECTimeChangedEventArgs
    {
        private bool _bCancel;
        public bool Cancel
        {
            get
            {
                return _bCancel;
            }
            set
            {
                _bCancel = value;
            }
        }
    }
}
