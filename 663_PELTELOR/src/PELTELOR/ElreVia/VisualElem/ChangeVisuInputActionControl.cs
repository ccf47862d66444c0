/*
 * A WinForms editor panel for choosing how a visualization change is specified: assign a name
 * picked from a list, assign an expression, or step to the next or previous one. Four radio
 * buttons select the mode, and every mode change goes through UpdateControlStates, which enables
 * only the text field and browse button of the checked mode. InitializeIntellisense may swap the
 * plain expression text box for an IEC text editor, after which reads, writes, selection and
 * enabling go to that editor instead. Find-and-replace positions are packed into one long by
 * ControlPositionHelper and routed to whichever field the current mode uses.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
    /// Contains the properties shown in the UI.<br/>
    /// The properties's Name is that specify the ST code which will be generated.
	/// </summary>
	public partial class ChangeVisuInputActionControl : UserControl, IInputActionControl
    {
        #region members
        /// <summary>Safe the Guid of the owning object</summary>
        private Guid _gdObject;
        /// <summary>
        /// Set only by InitializeIntellisense and read by the IntelliSense callback, so it stays
        /// zero until that call.
        /// </summary>
        private int _nProjectHandle;
        /// <summary>
        /// Null until InitializeIntellisense runs; once set, every accessor below uses it in place
        /// of _tbAssignExpr.
        /// </summary>
        private ISingleLineIECTextEditor _iecTextEd;   
     
        /// <summary>For a proper scaling in HiDPI</summary>
        private ControlScalingUtils _scalingInfo;
        #endregion members


        #region constructor/destructor
        /// <summary>
        /// Checks Assignment by default, so a fresh control reports ChangeVisuType.Assignment and
        /// only the assign field and its browse button start enabled.
        /// </summary>
        public ChangeVisuInputActionControl()
		{	
			InitializeComponent();
            _scalingInfo = new ControlScalingUtils(this);
            this._rbAssign.Checked = true;
            UpdateControlStates();
        }
        /// <summary>
        /// Enable Intellisense and replace the textbox by a single-line-iec-text editor
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="gdOwningObj"></param>
        public void InitializeIntellisense(int nProjectHandle, Guid gdOwningObj)
        {
            // Only the first call replaces the text box and stores the project handle; later calls
            // skip the swap and just refresh the enabled states.
            if (_iecTextEd == null)
            {
                this._nProjectHandle = nProjectHandle;
                _iecTextEd = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(
                    this._tbAssignExpr, this._btnPossibleExpressions,
                    CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(nProjectHandle, gdOwningObj),
                    new IntelliSenseItemsCallback(EditorIntelliSenseItemsCallback), nProjectHandle, gdOwningObj);
            }
            // Runs after the swap so the new editor is enabled or disabled to match the current
            // mode.
            UpdateControlStates();
        }

        protected override void ScaleControl(System.Drawing.SizeF factor,BoundsSpecified specified)
        {
            base.ScaleControl(factor,specified);
            // Passes the factor on so that InitializeBounds can later size the panel from the
            // scaled ResultingSize.
            _scalingInfo.NotifyScaling(factor);
        }
        #endregion constructor/destructor

		#region properties

        public ChangeVisuType TypeOf
        {
            get
            {
                // Tests AssignExpression, Next and Previous in turn; if none of them is checked
                // the result is Assignment, whether or not _rbAssign itself is checked.
                if (this._rbAssignExpression.Checked)
                    return ChangeVisuType.AssignExpression;
                else if (this._rbNext.Checked)
                    return ChangeVisuType.Next;
                else if (this._rbPrevious.Checked)
                    return ChangeVisuType.Previous;

                return ChangeVisuType.Assignment;
            }
            set
            {
                // A value outside the four cases leaves the radio selection as it was, but the
                // states are still refreshed below.
                switch (value)
                {
                    case ChangeVisuType.Assignment:
                        this._rbAssign.Checked = true;
                        break;
                    case ChangeVisuType.AssignExpression:
                        this._rbAssignExpression.Checked = true;
                        break;
                    case ChangeVisuType.Previous:
                        this._rbPrevious.Checked = true;
                        break;
                    case ChangeVisuType.Next:
                        this._rbNext.Checked = true;
                        break;
                }
                // Needed when the chosen button was already checked, since no CheckedChanged event
                // fires then.
                UpdateControlStates();
            }
        }
   
        public string AssignValue
        {
            get
            {
                return this._tbAssign.Text;
            }
            set
            {
                this._tbAssign.Text = value;
            }
        }

        public string AssignExpressionValue
        {
            get
            {
                if (this._iecTextEd != null)
                    return this._iecTextEd.Text;
                return this._tbAssignExpr.Text;
            }
            set
            {
                // A null value is stored as an empty string.
                string stValue = value == null ? string.Empty : value;
                if (this._iecTextEd != null)
                    this._iecTextEd.Text = stValue;
                else
                    this._tbAssignExpr.Text = stValue;
            }
        }

		public Guid ObjectGuid
        {
			set
            {
				_gdObject = value;
			}
            get
            {
                return _gdObject;
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// The assign box and the visualization browse button follow _rbAssign; the expression
        /// field and its button follow _rbAssignExpression; in Next or Previous mode all four are
        /// disabled.
        /// </summary>
        private void UpdateControlStates()
        {
            this._tbAssign.Enabled = this._rbAssign.Checked;
            this._btnPossibleVisus.Enabled = this._rbAssign.Checked;
            if (this._iecTextEd != null)
                InputAssistantUtilities.EnableIecTextEditor(this._rbAssignExpression.Checked, this._iecTextEd);
            else
                this._tbAssignExpr.Enabled = this._rbAssignExpression.Checked;
            this._btnPossibleExpressions.Enabled = this._rbAssignExpression.Checked;
        }
        #endregion private methods

        #region event handlers
        
        private void _rbAssign_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void _rbAssignExpression_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();	
        }
        
		private void _rbNext_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

		private void _rbPrevious_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();	
        }

		private void _btnPossibleVisus_Click(object sender, EventArgs e)
        {
            try
            {
				// Opens the input assistant with visualization categories for the primary project
				// and _gdObject as owning object.
				string stVisu = APEnvironment.CreateInputAssistantService().Invoke(
                    Common.GetVisualizationCategoriesNoLogin(),  //categories,
                    null, null, null, null, null,                // formatters
                    APEnvironment.Engine.Projects.PrimaryProject.Handle,      //nProjectHandle,
					_gdObject,                                               //gdOwningObject,
                    this                                        //parent
                );
			
                // A null result leaves the field unchanged; any exception from the service is
                // swallowed by the catch below, with the same effect.
                if (stVisu != null)
                {
                    _tbAssign.Text = stVisu;
                }
			}
            catch
            {
				//no control
			}
		}
        #endregion

        #region UserControl/Controls implementation

        public void InitializeBounds(Rectangle nodeBounds, Rectangle viewBounds)
        {
            // Both rectangle arguments are ignored: the panel always sits at (20, 30) with the
            // scaled size.
            Location = new Point(20, 30);

            Size = _scalingInfo.ResultingSize;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;   //No invisible border here
        }

        /// <summary>
        /// Splits the offset into start and length and selects that range in the field of the
        /// current mode; in Next or Previous mode only the panel itself gets focus.
        /// </summary>
        public void SetPositionOffset(long lPositionOffset, Control control)
        {
            int nStart = 0;
            int nLength = 0;
            ControlPositionHelper.SplitPosition(lPositionOffset, out nStart, out nLength);
            this.Focus();
            if (_rbAssign.Checked)
            {
                _tbAssign.Focus();
                _tbAssign.Select(nStart, nLength);
            }
            else if (_rbAssignExpression.Checked)
            {
                // On the IEC editor path only Select is called, without a Focus call on the
                // editor.
                if (_iecTextEd != null)
                    _iecTextEd.Select(nStart, nLength);
                else
                {
                    _tbAssignExpr.Focus();
                    _tbAssignExpr.Select(nStart, nLength);
                }
            }
        }

        /// <summary>
        /// Counterpart of SetPositionOffset; in Next or Previous mode start and length stay 0, so
        /// the result is CombinePosition(0, 0).
        /// </summary>
        public long GetPositionOffset(Control control)
        {
            int nStart = 0;
            int nLength = 0;
            
            if (_rbAssign.Checked)
            {
                nStart = _tbAssign.SelectionStart;
                nLength = _tbAssign.SelectionLength;
            }
            else if (_rbAssignExpression.Checked)
            {
                if (_iecTextEd != null)
                {
                    nStart = _iecTextEd.SelectionStart;
                    nLength = _iecTextEd.SelectionLength;
                }
                else
                {
                    nStart = _tbAssignExpr.SelectionStart;
                    nLength = _tbAssignExpr.SelectionLength;
                }
            }

            return ControlPositionHelper.CombinePosition(nStart, nLength);
        }

        #endregion
        #region IEditorControlCallback Members
        /// <summary>
        /// Registered in InitializeIntellisense; it uses _gdObject from ObjectGuid rather than the
        /// owning guid passed there, so both should name the same object.
        /// </summary>
        private void EditorIntelliSenseItemsCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            InputAssistantUtilities.GeneralIntellisenseCallbackHelper(stAccessPath, out icons, out texts, out descriptions,
                out bIncludeKeywordsIfAppropriate, _nProjectHandle, _gdObject, false, null);
        }
        #endregion
    }
}
