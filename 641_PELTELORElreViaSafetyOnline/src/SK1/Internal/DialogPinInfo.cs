/*
 * Shows a dialog that compares an application's current pin data (appInfoNew) with the previously
 * recorded pin (appInfoPrev). It picks the message and the visible group boxes from that
 * comparison and from whether the pin is valid. The caller builds the form, calls Initialize and
 * shows it. Initialize fills and truncates the labels, decides the action, resizes the form, and
 * finally hands the chosen message to InitializeTestData. When auto-close is requested, OnShown
 * closes the form as soon as it appears. A manipulation manager, if present, receives the node
 * name, message and dialog id.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.SafetyOnline.SK1.Internal
{
	[ConditionalActivateMessages("AP.Safety")]
	public class DialogPinInfo : Form, IHasAssociatedOnlineHelpTopic
	{
		/// <summary>
		/// Set by Initialize; InitializeTestData and OnShown read it.
		/// </summary>
		private bool _bAutoClose = false;
		private System.Windows.Forms.Button _okButton;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.GroupBox _grpBox;
		private System.Windows.Forms.TextBox _tbCurrNodeName;
		private System.Windows.Forms.Label _lbDevice;
		private System.Windows.Forms.Label _lbAppNameDescr;
		private System.Windows.Forms.Label _lbCreated;
		private System.Windows.Forms.Label _lbCreatedDescr;
		private System.Windows.Forms.Label _lbChecksum;
		private System.Windows.Forms.Label _lbChecksumDescr;
		private System.Windows.Forms.Label _lbRevision;
		private System.Windows.Forms.Label _lbRevisionDescr;
		private System.Windows.Forms.Label _lbPinName;
		private System.Windows.Forms.Label _lbPinNameDescr;
		private System.Windows.Forms.Label _lbActionDescr;
		private System.Windows.Forms.Label _lbApplicationName;
		private System.Windows.Forms.GroupBox _grpLastPin;
		private System.Windows.Forms.Label _lbPrevCreated;
		private System.Windows.Forms.Label _lbPrevCreatedDescr;
		private System.Windows.Forms.Label _lbPrevChecksum;
		private System.Windows.Forms.Label _lbPrevChecksumDescr;
		private System.Windows.Forms.Label _lbPrevRevision;
		private System.Windows.Forms.Label _lbPrevRevisionDescr;
		private System.Windows.Forms.Label _lbPrevPinName;
		private System.Windows.Forms.Label _lbPrevPinNameDescr;
		
		private System.ComponentModel.IContainer components = null;
		
		
		public DialogPinInfo()
		{
			InitializeComponent();
			
			_cancelButton.Focus();	//sets the focus on another control to prevent the auto-selected text in textBox
			//Adapt the colors
			_tbCurrNodeName.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			_grpBox.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			_grpLastPin.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			_lbActionDescr.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			_lbApplicationName.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			_lbAppNameDescr.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			_lbChecksum.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			_lbChecksumDescr.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			_lbCreated.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			_lbCreatedDescr.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			_lbDevice.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			_lbPinName.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			_lbPinNameDescr.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			_lbPrevChecksum.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			_lbPrevChecksumDescr.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			_lbPrevCreated.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			_lbPrevCreatedDescr.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			_lbPrevPinName.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			_lbPrevPinNameDescr.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			_lbPrevRevision.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			_lbPrevRevisionDescr.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			_lbRevision.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			_lbRevisionDescr.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
		}
		
		
		
		/// <summary>
		/// stNodeName, appInfoNew and its ValuePinName and ValueAppName must be non-null, because
		/// their Length is read. appInfoPrev may be null, in which case the last-pin values keep
		/// their designer texts.
		/// </summary>
		internal void Initialize(string stNodeName, string stPinInfo, IAppInfo appInfoNew, InternalApplicationInfoValues appInfoPrev, bool bIsValidPin, bool bIsLoginToPinnedApp, bool bAutoClose)
		{
			_bAutoClose = bAutoClose;

			bool bActionNecessary;
			
			if (stNodeName.Length > 42)
			{
				_tbCurrNodeName.Text = stNodeName.Substring(0, 40) + "(...)";
			}
			else
			{
				_tbCurrNodeName.Text = stNodeName;
			}
			
			Text = ResourcesSK1.DialogCreateBootAppTitle;
			AutoSize = false;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			
			_lbDevice.Text = ResourcesSK1.GenericNodeName+":";
			
			_grpBox.Text = ResourcesSK1.GenericPinCurrent;
			_grpLastPin.Text = ResourcesSK1.GenericPinLastTime;
			
			//Labels
			_lbAppNameDescr.Text  = appInfoNew.LabelAppName;
			_lbChecksumDescr.Text = appInfoNew.LabelPinCrc;
			_lbCreatedDescr.Text  = appInfoNew.LabelLastChange;
			_lbPinNameDescr.Text  = appInfoNew.LabelPinName;
			_lbRevisionDescr.Text = appInfoNew.LabelPinRevision;
			
			// The last-pin captions are also taken from appInfoNew, so both boxes show the same
			// field names.
			_lbPrevChecksumDescr.Text = appInfoNew.LabelPinCrc;
			_lbPrevCreatedDescr.Text  = appInfoNew.LabelLastChange;
			_lbPrevPinNameDescr.Text  = appInfoNew.LabelPinName;
			_lbPrevRevisionDescr.Text = appInfoNew.LabelPinRevision;
			
			//Values
			_lbApplicationName.Text = appInfoNew.ValueAppName;
			// The pin name and application name set here are replaced just below by their
			// truncated forms.
			_lbChecksum.Text		= appInfoNew.ValuePinCrc;
			_lbCreated.Text			= appInfoNew.ValueLastChange;
			_lbPinName.Text			= appInfoNew.ValuePinName;
			_lbRevision.Text		= appInfoNew.ValuePinRevision;
			
			// The same 42/40 rule as for the node name: a name over 42 characters keeps its first
			// 40 characters and gets "(...)".
			if (appInfoNew.ValuePinName.Length > 42)
			{
				_lbPinName.Text = appInfoNew.ValuePinName.Substring(0, 40) + "(...)";
			}
			else
			{
				_lbPinName.Text = appInfoNew.ValuePinName;
			}
			
			if (appInfoNew.ValueAppName.Length > 42)
			{
				_lbApplicationName.Text = appInfoNew.ValueAppName.Substring(0, 40) + "(...)"; ;
			}
			else
			{
				_lbApplicationName.Text = appInfoNew.ValueAppName;
			}
			
			if (appInfoPrev != null)
			{
				// Every field of a non-null previous record is expected to be set before any of
				// them is shown or compared.
				InternalHelper.AssertArgument(appInfoPrev.ValuePinCrc != null);
				InternalHelper.AssertArgument(appInfoPrev.ValueLastChange != null);
				InternalHelper.AssertArgument(appInfoPrev.ValuePinRevision != null);
				InternalHelper.AssertArgument(appInfoPrev.ValuePinName != null);
				
				//Values
				_lbPrevChecksum.Text = appInfoPrev.ValuePinCrc;
				_lbPrevCreated.Text = appInfoPrev.ValueLastChange;
				_lbPrevRevision.Text = appInfoPrev.ValuePinRevision;

				if (appInfoPrev.ValuePinName.Length > 42)
				{
					_lbPrevPinName.Text = appInfoPrev.ValuePinName.Substring(0, 40) + "(...)";
				}
				else
				{
					_lbPrevPinName.Text = appInfoPrev.ValuePinName;
				}
			}
			else
			{
				InternalHelper.DoNothingButRespectCodingRules();
			}

			//Depending on CurrentPin and LastPin, one of the two messages is displayed
			// _lbActionDescr.Text => first text above the boxes
			bActionNecessary = true;
			// Action is needed only when a previous record exists, its CRC is non-empty, and at
			// least one of revision, CRC, last change or pin name differs. A null record or an
			// empty CRC is treated like a matching pin. For example, an equal CRC with revision 3
			// against 4 still counts as outdated.
			if ((appInfoPrev != null) && 
			    (appInfoPrev.ValuePinCrc != string.Empty) && 
			    ((appInfoPrev.ValuePinRevision != appInfoNew.ValuePinRevision) ||
			     (appInfoPrev.ValuePinCrc != appInfoNew.ValuePinCrc) ||
			     (appInfoPrev.ValueLastChange != appInfoNew.ValueLastChange) ||
			     (appInfoPrev.ValuePinName != appInfoNew.ValuePinName)))
			{
				bActionNecessary = true;
			}
			else
			{
				bActionNecessary = false;
			}
			
			// There are three outcomes. An invalid pin removes both boxes. A valid pin that
			// differs keeps both boxes and shows the outdated message. A valid pin that matches
			// removes only the last-pin box.
			if (bIsValidPin)
			{
				if (bActionNecessary)
				{
					_lbActionDescr.Text = ResourcesSK1.DialogBootAppOutdatedPin;
				}
				else
				{
					Size = new Size(Size.Width, Size.Height - _grpLastPin.Height - 10);  //While shrinking this dialog, the height of grpBox determines the necessary height to display edited messages. 
					Controls.Remove(_grpLastPin);										 //Hence, here the height is set correctly
					
					// When logging in to a pinned application, the title, box caption and buttons
					// are relabeled and focus moves to OK, replacing the constructor's focus on
					// Cancel.
					if (bIsLoginToPinnedApp)
					{
						_lbActionDescr.Text = ResourcesSK1.DialogLabelLoginPinned;
						_grpBox.Text = ResourcesSK1.GenericPin;
						Text = ResourcesSK1.DialogTitleLoginPinned;
						_okButton.Text = ResourcesSK1.ButtonOK;
						_cancelButton.Text = ResourcesSK1.ButtonCancel;
						_okButton.Focus();
						_okButton.Select();
					}
					else
					{
						_lbActionDescr.Text = ResourcesSK1.DialogBootAppCorrectPin;
					}
				}	
			}
			else
			{
				// The form shrinks by both box heights plus the same 10-pixel margin used when
				// only the last-pin box is removed.
				Size = new Size(Size.Width, Size.Height - _grpBox.Height - _grpLastPin.Height - 10);
				Controls.Remove(_grpBox);
				Controls.Remove(_grpLastPin);
				_lbActionDescr.Text = ResourcesSK1.DialogBootAppInWork;
			}
			
			// This runs last so that _lbActionDescr.Text already holds the final message chosen
			// above.
			InitializeTestData(stNodeName, "DialogPinInfo");
		}
		
		/// <summary>
		/// Data is passed only when no frame form exists or auto-close is set, and only if a
		/// manipulation manager is available. The list holds the node name, the shown message and
		/// the dialog id, in that order, under the key "StoreShowMessageConfiguration".
		/// </summary>
		internal void InitializeTestData(string stNodeName, string stDialog)
		{
			if ((SosHelper.FrameForm == null) || (_bAutoClose))
			{
				if (SrtsTestHelper.DataManipulationManager != null)
				{
					IList<string> rgstShouldList = new List<string>() {stNodeName, _lbActionDescr.Text, stDialog};
					SrtsTestHelper.DataManipulationManager.ManipulateIncomingObject(rgstShouldList, "StoreShowMessageConfiguration");
				}
			}
		}
		
		#region - IHasAssociatedOnlineHelpTopic
		public string GetOnlineHelpKeyword()
		{
			string stKeyword = null;
			return stKeyword;
		}
		
		public string GetOnlineHelpUrl()
		{
			string stUrl = SrtsOnlineHelpTopics.DIALOG_PIN_INFO;
			return stUrl;
		}
		#endregion
		
		#region + Windows Forms Designer generated code
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// OK is the accept button and Cancel the cancel button. Neither has a Click handler, so
		/// the result reaches the caller only through DialogResult.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogPinInfo));
			this._okButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this._grpBox = new System.Windows.Forms.GroupBox();
			this._lbCreated = new System.Windows.Forms.Label();
			this._lbCreatedDescr = new System.Windows.Forms.Label();
			this._lbChecksum = new System.Windows.Forms.Label();
			this._lbChecksumDescr = new System.Windows.Forms.Label();
			this._lbRevision = new System.Windows.Forms.Label();
			this._lbRevisionDescr = new System.Windows.Forms.Label();
			this._lbPinName = new System.Windows.Forms.Label();
			this._lbPinNameDescr = new System.Windows.Forms.Label();
			this._tbCurrNodeName = new System.Windows.Forms.TextBox();
			this._lbDevice = new System.Windows.Forms.Label();
			this._lbAppNameDescr = new System.Windows.Forms.Label();
			this._lbActionDescr = new System.Windows.Forms.Label();
			this._lbApplicationName = new System.Windows.Forms.Label();
			this._grpLastPin = new System.Windows.Forms.GroupBox();
			this._lbPrevCreated = new System.Windows.Forms.Label();
			this._lbPrevCreatedDescr = new System.Windows.Forms.Label();
			this._lbPrevChecksum = new System.Windows.Forms.Label();
			this._lbPrevChecksumDescr = new System.Windows.Forms.Label();
			this._lbPrevRevision = new System.Windows.Forms.Label();
			this._lbPrevRevisionDescr = new System.Windows.Forms.Label();
			this._lbPrevPinName = new System.Windows.Forms.Label();
			this._lbPrevPinNameDescr = new System.Windows.Forms.Label();
			this._grpBox.SuspendLayout();
			this._grpLastPin.SuspendLayout();
			this.SuspendLayout();
			// 
			// _okButton
			// 
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._okButton.Name = "_okButton";
			this._okButton.UseVisualStyleBackColor = true;
			// 
			// _cancelButton
			// 
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.UseVisualStyleBackColor = true;
			// 
			// _grpBox
			// 
			resources.ApplyResources(this._grpBox, "_grpBox");
			this._grpBox.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			this._grpBox.Controls.Add(this._lbCreated);
			this._grpBox.Controls.Add(this._lbCreatedDescr);
			this._grpBox.Controls.Add(this._lbChecksum);
			this._grpBox.Controls.Add(this._lbChecksumDescr);
			this._grpBox.Controls.Add(this._lbRevision);
			this._grpBox.Controls.Add(this._lbRevisionDescr);
			this._grpBox.Controls.Add(this._lbPinName);
			this._grpBox.Controls.Add(this._lbPinNameDescr);
			this._grpBox.Name = "_grpBox";
			this._grpBox.TabStop = false;
			// 
			// _lbCreated
			// 
			resources.ApplyResources(this._lbCreated, "_lbCreated");
			this._lbCreated.Name = "_lbCreated";
			// 
			// _lbCreatedDescr
			// 
			resources.ApplyResources(this._lbCreatedDescr, "_lbCreatedDescr");
			this._lbCreatedDescr.Name = "_lbCreatedDescr";
			// 
			// _lbChecksum
			// 
			resources.ApplyResources(this._lbChecksum, "_lbChecksum");
			this._lbChecksum.Name = "_lbChecksum";
			// 
			// _lbChecksumDescr
			// 
			resources.ApplyResources(this._lbChecksumDescr, "_lbChecksumDescr");
			this._lbChecksumDescr.Name = "_lbChecksumDescr";
			// 
			// _lbRevision
			// 
			resources.ApplyResources(this._lbRevision, "_lbRevision");
			this._lbRevision.Name = "_lbRevision";
			// 
			// _lbRevisionDescr
			// 
			resources.ApplyResources(this._lbRevisionDescr, "_lbRevisionDescr");
			this._lbRevisionDescr.Name = "_lbRevisionDescr";
			// 
			// _lbPinName
			// 
			resources.ApplyResources(this._lbPinName, "_lbPinName");
			this._lbPinName.Name = "_lbPinName";
			// 
			// _lbPinNameDescr
			// 
			resources.ApplyResources(this._lbPinNameDescr, "_lbPinNameDescr");
			this._lbPinNameDescr.Name = "_lbPinNameDescr";
			// 
			// _tbCurrNodeName
			// 
			resources.ApplyResources(this._tbCurrNodeName, "_tbCurrNodeName");
			this._tbCurrNodeName.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			this._tbCurrNodeName.Name = "_tbCurrNodeName";
			this._tbCurrNodeName.ReadOnly = true;
			this._tbCurrNodeName.TabStop = false;
			// 
			// _lbDevice
			// 
			resources.ApplyResources(this._lbDevice, "_lbDevice");
			this._lbDevice.Name = "_lbDevice";
			// 
			// _lbAppNameDescr
			// 
			resources.ApplyResources(this._lbAppNameDescr, "_lbAppNameDescr");
			this._lbAppNameDescr.Name = "_lbAppNameDescr";
			// 
			// _lbActionDescr
			// 
			resources.ApplyResources(this._lbActionDescr, "_lbActionDescr");
			this._lbActionDescr.Name = "_lbActionDescr";
			// 
			// _lbApplicationName
			// 
			resources.ApplyResources(this._lbApplicationName, "_lbApplicationName");
			this._lbApplicationName.Name = "_lbApplicationName";
			// 
			// _grpLastPin
			// 
			resources.ApplyResources(this._grpLastPin, "_grpLastPin");
			this._grpLastPin.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			this._grpLastPin.Controls.Add(this._lbPrevCreated);
			this._grpLastPin.Controls.Add(this._lbPrevCreatedDescr);
			this._grpLastPin.Controls.Add(this._lbPrevChecksum);
			this._grpLastPin.Controls.Add(this._lbPrevChecksumDescr);
			this._grpLastPin.Controls.Add(this._lbPrevRevision);
			this._grpLastPin.Controls.Add(this._lbPrevRevisionDescr);
			this._grpLastPin.Controls.Add(this._lbPrevPinName);
			this._grpLastPin.Controls.Add(this._lbPrevPinNameDescr);
			this._grpLastPin.Name = "_grpLastPin";
			this._grpLastPin.TabStop = false;
			// 
			// _lbPrevCreated
			// 
			resources.ApplyResources(this._lbPrevCreated, "_lbPrevCreated");
			this._lbPrevCreated.Name = "_lbPrevCreated";
			// 
			// _lbPrevCreatedDescr
			// 
			resources.ApplyResources(this._lbPrevCreatedDescr, "_lbPrevCreatedDescr");
			this._lbPrevCreatedDescr.Name = "_lbPrevCreatedDescr";
			// 
			// _lbPrevChecksum
			// 
			resources.ApplyResources(this._lbPrevChecksum, "_lbPrevChecksum");
			this._lbPrevChecksum.Name = "_lbPrevChecksum";
			// 
			// _lbPrevChecksumDescr
			// 
			resources.ApplyResources(this._lbPrevChecksumDescr, "_lbPrevChecksumDescr");
			this._lbPrevChecksumDescr.Name = "_lbPrevChecksumDescr";
			// 
			// _lbPrevRevision
			// 
			resources.ApplyResources(this._lbPrevRevision, "_lbPrevRevision");
			this._lbPrevRevision.Name = "_lbPrevRevision";
			// 
			// _lbPrevRevisionDescr
			// 
			resources.ApplyResources(this._lbPrevRevisionDescr, "_lbPrevRevisionDescr");
			this._lbPrevRevisionDescr.Name = "_lbPrevRevisionDescr";
			// 
			// _lbPrevPinName
			// 
			resources.ApplyResources(this._lbPrevPinName, "_lbPrevPinName");
			this._lbPrevPinName.Name = "_lbPrevPinName";
			// 
			// _lbPrevPinNameDescr
			// 
			resources.ApplyResources(this._lbPrevPinNameDescr, "_lbPrevPinNameDescr");
			this._lbPrevPinNameDescr.Name = "_lbPrevPinNameDescr";
			// 
			// DialogPinInfo
			// 
			this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._grpLastPin);
			this.Controls.Add(this._lbApplicationName);
			this.Controls.Add(this._lbActionDescr);
			this.Controls.Add(this._lbAppNameDescr);
			this.Controls.Add(this._tbCurrNodeName);
			this.Controls.Add(this._grpBox);
			this.Controls.Add(this._lbDevice);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DialogCreateBootApp";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this._grpBox.ResumeLayout(false);
			this._grpBox.PerformLayout();
			this._grpLastPin.ResumeLayout(false);
			this._grpLastPin.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
			
		}		
		#endregion
		
		/// <summary>
		/// With auto-close set, the form closes right after it is first shown, so a modal call
		/// returns without user input once Initialize has already passed the message on.
		/// </summary>
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);

			if (_bAutoClose)
			{
				Close();
			}
			else
			{
				InternalHelper.DoNothingButRespectCodingRules();
			}
		}
	}
}
