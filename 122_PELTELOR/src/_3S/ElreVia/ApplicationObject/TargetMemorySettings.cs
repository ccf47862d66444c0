using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ApplicationObject
{
	/// <summary>
	/// Edits are written straight into the object to modify on every text change, so Save has
	/// nothing left to do.
	/// </summary>
	public class TargetMemorySettings : UserControl, IPropertiesEditorView, IEditor
	{
		private IEditor _editor;
		// used to detect changes while editing
		private bool _reloading;
		/// <summary>
		/// Stays true for the life of this view once the prompt is answered OK; a Cancel leaves it
		/// false, so the next edit prompts again.
		/// </summary>
		private bool _changesConfirmed;
		private InputFields _inputs;

		/// <summary>  
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private CheckBox _cbSettingsEnabled;
		private Label label1;
		private TextBox _tbInputSize;
		private TextBox _tbOutputSize;
		private Label label2;
		private TextBox _tbMemorySize;
		private Label label3;
		private Label label4;
		private Label label5;
		private Label label6;
		private ErrorProvider _errorProvider;
		private Label _lbStaticBytes;
		private TextBox _tbStaticSize;
		private Label _lbStaticSize;
		private TextBox _tbOEMInfo;

		public TargetMemorySettings()
		{
			InitializeComponent();
			// These names are resolved by reflection in CheckAndSetValue, so each must match an
			// ApplicationObject property exactly; list order is write order.
			_inputs = new InputFields
			{
					{ _tbInputSize, "TargetInputSize" }, 
					{ _tbOutputSize, "TargetOutputSize" }, 
					{ _tbMemorySize, "TargetMemorySize" }, 
					{ _tbStaticSize, "TargetStaticSize" }
			};
		}

		#region Event handler
		private void UpdateStatus()
		{
			_tbMemorySize.Enabled = _tbStaticSize.Enabled = _tbOutputSize.Enabled = _tbInputSize.Enabled = _cbSettingsEnabled.Checked;
		}
		private void _cbSettingsEnabled_CheckedChanged(object sender, EventArgs e)
		{
			// Reload sets Checked itself; without this guard that would prompt and write back.
			if (_reloading)
				return;

			// UpdateApplication runs first so the prompt and override flag come before
			// RestoreDefaults replaces all four sizes with the device defaults and redisplays
			// them.
			UpdateApplication();
			if (_changesConfirmed)
				RestoreDefaults();
		}
		private void HandleKeyDown(KeyPressEventArgs e)
		{
			// Control characters pass so Backspace works, and no minus sign gets through; pasted
			// text bypasses KeyPress, which is why CheckAndSetValue still validates.
			if (!Char.IsControl(e.KeyChar) && !Char.IsDigit(e.KeyChar))
				e.Handled = true;
		}
		private void _tbInputSize_KeyPress(object sender, KeyPressEventArgs e)
		{
			HandleKeyDown(e);
		}
		private void _tbOutputSize_KeyPress(object sender, KeyPressEventArgs e)
		{
			HandleKeyDown(e);
		}
		private void _tbMemorySize_KeyPress(object sender, KeyPressEventArgs e)
		{
			HandleKeyDown(e);
		}
		private void _tbStaticSize_KeyPress(object sender, KeyPressEventArgs e)
		{
			HandleKeyDown(e);
		}
		#endregion
		#region IPropertiesEditorView Interface
		public void Initialize(IEditor editor)
		{
			// Every IEditor member delegates to _editor, so none of them may be called before
			// this.
			if (editor == null)
				throw new ArgumentNullException("editor");
			_editor = editor;
		}
		/// <summary>
		/// Gets the project handle of the edited object.
		/// </summary>
		/// <value>The project handle.</value>
		/// <remarks>
		/// <see cref="IEditor"/> Interface member
		/// </remarks>
		public int ProjectHandle
		{
			get { return _editor.ProjectHandle; }
		}
		/// <summary>
		/// Gets the object GUID of the edited object.
		/// </summary>
		/// <value>The object GUID.</value>
		/// <remarks>
		/// <see cref="IEditor"/> Interface member
		/// </remarks>
		public Guid ObjectGuid
		{
			get { return _editor.ObjectGuid; }
		}
		/// <summary>
		/// Sets the specified object.
		/// </summary>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="objectGuid">The object GUID.</param>
		/// <remarks>
		/// <see cref="IEditor"/> Interface member
		/// </remarks>
		public void SetObject(int nProjectHandle, System.Guid objectGuid)
		{
			// do nothing
		}

		private void SetOEMCustomizationText()
		{
			// Hidden and cleared first so a failed lookup cannot leave earlier text showing.
			_tbOEMInfo.Visible = false;
			_tbOEMInfo.Text = string.Empty;
			try
			{
				var oem = APEnvironment.Engine.OEMCustomization;
				if (oem != null && oem.HasValue("Application","TargetMemorySettingInfo"))
				{
					_tbOEMInfo.Text = oem.GetStringValue("Application", "TargetMemorySettingInfo");
				}
			}
			catch
			{
				// do nothing
			}
			_tbOEMInfo.Visible = !String.IsNullOrWhiteSpace(_tbOEMInfo.Text);
		}
		/// <summary>
		/// Notifies the view that the underlying object has changed.
		/// </summary>
		/// <remarks>
		/// <see cref="IEditor"/> Interface member
		/// </remarks>
		public void Reload()
		{
			// Setting Checked and Text below raises CheckedChanged and TextChanged; the flag makes
			// those handlers, and nested Reload calls, return at once.
			if (_reloading)
				return;
			_reloading = true;

			try
			{
				IMetaObject moApp = GetObjectToRead();

				ApplicationObject app = moApp.Object as ApplicationObject;
				// With override off, or all four sizes zero, the boxes show the device defaults;
				// without a device object the stored values stay.
				if ((app.TargetInputSize == 0 && app.TargetOutputSize == 0 && app.TargetMemorySize == 0 && app.TargetStaticSize == 0) || (app.OverrideTargetMemorySizes == false))
				{
					// start value if none is setup
					int memory = 0, input = 0, output = 0, statics = 0;
					if (GetMemorySettingsFromDeviceDescription(moApp, out memory, out input, out output, out statics))
					{
						app.TargetMemorySize = memory;
						app.TargetInputSize = input;
						app.TargetOutputSize = output;
						app.TargetStaticSize = statics;
					}
				}
				_cbSettingsEnabled.Checked = app.OverrideTargetMemorySizes;
				_tbInputSize.Text = app.TargetInputSize.ToString();
				_tbOutputSize.Text = app.TargetOutputSize.ToString();
				_tbMemorySize.Text = app.TargetMemorySize.ToString();
				_tbStaticSize.Text = app.TargetStaticSize.ToString();
				// The static size row is shown only when the application allows a user-defined
				// static size.
				_tbStaticSize.Visible = _lbStaticBytes.Visible = _lbStaticSize.Visible = app.AllowUserDefinedStaticSize;
				SetOEMCustomizationText();
			}
			catch
			{ }
			finally
			{
				// Runs after exceptions too, so the guard never stays set and the boxes' enabled
				// state follows the checkbox.
				_reloading = false;
				UpdateStatus();
			}
		}
		/// <summary>
		/// Check if value is numeric and set it if so. Mark fields as invalid otherwise 
		/// </summary>
		/// <param name="tb"></param>
		/// <param name="app"></param>
		private void CheckAndSetValue(TextBox tb, string property, ApplicationObject app)
		{
			int temp;
			// Empty text or a value above Int32.MaxValue, such as "3000000000", fails and is
			// flagged; the property keeps its previous value.
			if (Int32.TryParse(tb.Text, out temp))
			{
				if (app != null)
				{
					// The Debug.Assert below only fires in debug builds.
					PropertyInfo pi = app.GetType().GetProperty(property);
					System.Diagnostics.Debug.Assert(pi != null);
					// If the property type is narrower than int, Convert.ChangeType throws for
					// values outside its range.
					pi.SetValue(app, Convert.ChangeType(temp, pi.PropertyType), null);
				}
			}
			else
			{
				string help = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TargetMemoryInvalidInput");
				_errorProvider.SetError(tb, help);
			}
		}
		/// <summary>
		/// Hand over given values to the application. Warn if download is needed
		/// </summary>
		private void UpdateApplication()
		{
			if (_reloading)
				return;

			if (_changesConfirmed == false) // only ask once per dialog
			{
				string m = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TargetMemorySettingsRequiresCleanAll");
				PromptResult res = APEnvironment.MessageService.Prompt(m, PromptChoice.OKCancel, PromptResult.Unknown, "TargetMemorySettingsRequiresCleanAll");
				_changesConfirmed = res == PromptResult.OK;
			}
			// Reload puts the stored values back into the boxes, and its guard keeps the resulting
			// TextChanged events from prompting again.
			if (_changesConfirmed == false)
			{
				// restore original value
				Reload();
				return;
			}

			IMetaObject moApp = GetObjectToModify();
			var app = moApp.Object as ApplicationObject;

			// clear fields every time update application is called
			_errorProvider.Clear();
			// check values from input fields first - write value if ok, remember valid status otherwise
			foreach (var tuple in _inputs)
			{
				// Each field is checked on its own; valid fields are written even when another is
				// flagged.
				CheckAndSetValue(tuple.Item1, tuple.Item2, app);
			}
			app.OverrideTargetMemorySizes = _cbSettingsEnabled.Checked;

			// enforce recompile, if the view has made this happen
			APEnvironment.LanguageModelMgr.ClearDownloadContext(moApp.ObjectGuid);

			// enable editing text boxes or not
			UpdateStatus();
		}
		/// <summary>
		/// Retrieve memory settings from device object and target settings manager
		/// </summary>
		/// <param name="moApp">The application object - required to retrieve device object</param>
		/// <param name="iMemorySize">Memory size for PLC target</param>
		/// <param name="iInputSize">Input size for PLC target</param>
		/// <param name="iOutputSize">Output size for PLC target</param>
		/// <param name="iStaticSize">Static size or user defined size for PLC target</param>
		private bool GetMemorySettingsFromDeviceDescription(IMetaObject moApp, out int iMemorySize, out int iInputSize, out int iOutputSize, out int iStaticSize)
		{
			// Zeroed first so a false return still yields defined values of 0.
			iMemorySize = 0;
			iInputSize = 0;
			iOutputSize = 0;
			iStaticSize = 0;
			bool bSettingsExist = false;

			ApplicationObject app = moApp.Object as ApplicationObject;
			if (app != null)
			{
				// get device
				IMetaObject moDevice = APEnvironment.ObjectMgr.GetObjectToRead(moApp.ProjectHandle, app.DeviceGuid);
				IDeviceObject device = moDevice.Object as IDeviceObject; // device is a control

				// free adressing has no suppliers, which would throw errors
				if (device != null )
				{
					ITargetSettings itarSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);
					iMemorySize = LocalTargetSettings.MemorySize.GetIntValue(itarSettings);
					iInputSize = LocalTargetSettings.InputSize.GetIntValue(itarSettings);
					iOutputSize = LocalTargetSettings.OutputSize.GetIntValue(itarSettings);
					iStaticSize = LocalTargetSettings.StaticAreaSize.GetIntValue(itarSettings);

					// True only says a device was found, not that its settings hold non-zero
					// sizes.
					bSettingsExist = true;
				}
			}
			return bSettingsExist;
		}

		/// <summary>
		/// Write ApplicationObject Memory sizes and reload
		/// </summary>
		private void RestoreDefaults()
		{
			try
			{
				IMetaObject moApp = GetObjectToModify();
				int iMemorySize = 0;
				int iInputSize = 0;
				int iOutputSize = 0;
				int iStaticSize = 0;

				if (GetMemorySettingsFromDeviceDescription(moApp, out iMemorySize, out iInputSize, out iOutputSize, out iStaticSize))
				{
					ApplicationObject app = moApp.Object as ApplicationObject;

					app.TargetMemorySize = iMemorySize;
					app.TargetInputSize = iInputSize;
					app.TargetOutputSize = iOutputSize;
					app.TargetStaticSize = iStaticSize;

				}
			}
			catch { } // do nothing if no dataprojcet is open
			// Runs whether or not the write succeeded, so the page always shows the stored state.
			Reload();
		}
		/// <summary>
		/// Save the changes made on the UI element into the edited object.
		/// </summary>
		/// <param name="bCommit">if set to <c>true</c>, let the <see cref="IEditor"/> commit its data&#59; otherwise don't commit.</param>
		/// <remarks>
		/// See <see cref="IEditor"/> Interface member
		/// </remarks>
		public void Save(bool bCommit)
		{
			// Changes are already written to the object to modify during editing.
			return;
		}
		/// <summary>
		/// Gets the object that is read only.
		/// </summary>
		/// <returns></returns>
		/// <remarks>
		/// See IEditor Interface member
		/// </remarks>
		public IMetaObject GetObjectToRead()
		{
			return _editor.GetObjectToRead();
		}
		/// <summary>
		/// Gets the object to modify.
		/// </summary>
		/// <returns></returns>
		/// <remarks>
		/// See IEditor Interface member
		/// </remarks>
		public IMetaObject GetObjectToModify()
		{
			return _editor.GetObjectToModify();
		}
		/// <summary>
		/// Gets the control of the version abstraction to embed it.
		/// </summary>
		/// <value>The control.</value>
		/// <remarks>
		/// See IPropertiesEditorView Interface member
		/// </remarks>
		public System.Windows.Forms.Control Control
		{
			get { return this; }
		}
		#endregion

		private void _tbInputSize_TextChanged(object sender, EventArgs e)
		{
			// Each keystroke rewrites all four sizes and clears the download context.
			UpdateApplication();
		}

		private void _tbOutputSize_TextChanged(object sender, EventArgs e)
		{
			UpdateApplication();
		}

		private void _tbMemorySize_TextChanged(object sender, EventArgs e)
		{
			UpdateApplication();
		}

		private void _tbStaticSize_TextChanged(object sender, EventArgs e)
		{
			UpdateApplication();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) 
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TargetMemorySettings));
			this._cbSettingsEnabled = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this._tbInputSize = new System.Windows.Forms.TextBox();
			this._tbOutputSize = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this._tbMemorySize = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._lbStaticBytes = new System.Windows.Forms.Label();
			this._tbStaticSize = new System.Windows.Forms.TextBox();
			this._lbStaticSize = new System.Windows.Forms.Label();
			this._tbOEMInfo = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// _cbSettingsEnabled
			// 
			resources.ApplyResources(this._cbSettingsEnabled, "_cbSettingsEnabled");
			this._cbSettingsEnabled.Name = "_cbSettingsEnabled";
			this._cbSettingsEnabled.UseVisualStyleBackColor = true;
			this._cbSettingsEnabled.CheckedChanged += new System.EventHandler(this._cbSettingsEnabled_CheckedChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _tbInputSize
			// 
			resources.ApplyResources(this._tbInputSize, "_tbInputSize");
			this._tbInputSize.Name = "_tbInputSize";
			this._tbInputSize.TextChanged += new System.EventHandler(this._tbInputSize_TextChanged);
			this._tbInputSize.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._tbInputSize_KeyPress);
			// 
			// _tbOutputSize
			// 
			resources.ApplyResources(this._tbOutputSize, "_tbOutputSize");
			this._tbOutputSize.Name = "_tbOutputSize";
			this._tbOutputSize.TextChanged += new System.EventHandler(this._tbOutputSize_TextChanged);
			this._tbOutputSize.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._tbOutputSize_KeyPress);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// _tbMemorySize
			// 
			resources.ApplyResources(this._tbMemorySize, "_tbMemorySize");
			this._tbMemorySize.Name = "_tbMemorySize";
			this._tbMemorySize.TextChanged += new System.EventHandler(this._tbMemorySize_TextChanged);
			this._tbMemorySize.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._tbMemorySize_KeyPress);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			// 
			// _lbStaticBytes
			// 
			resources.ApplyResources(this._lbStaticBytes, "_lbStaticBytes");
			this._lbStaticBytes.Name = "_lbStaticBytes";
			// 
			// _tbStaticSize
			// 
			resources.ApplyResources(this._tbStaticSize, "_tbStaticSize");
			this._tbStaticSize.Name = "_tbStaticSize";
			this._tbStaticSize.TextChanged += new System.EventHandler(this._tbStaticSize_TextChanged);
			this._tbStaticSize.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._tbStaticSize_KeyPress);
			// 
			// _lbStaticSize
			// 
			resources.ApplyResources(this._lbStaticSize, "_lbStaticSize");
			this._lbStaticSize.Name = "_lbStaticSize";
			// 
			// _tbOEMInfo
			// 
			resources.ApplyResources(this._tbOEMInfo, "_tbOEMInfo");
			this._tbOEMInfo.BackColor = System.Drawing.SystemColors.Info;
			this._tbOEMInfo.Name = "_tbOEMInfo";
			this._tbOEMInfo.ReadOnly = true;
			// 
			// TargetMemorySettings
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._tbOEMInfo);
			this.Controls.Add(this._lbStaticBytes);
			this.Controls.Add(this._tbStaticSize);
			this.Controls.Add(this._lbStaticSize);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this._tbMemorySize);
			this.Controls.Add(this.label3);
			this.Controls.Add(this._tbOutputSize);
			this.Controls.Add(this.label2);
			this.Controls.Add(this._tbInputSize);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._cbSettingsEnabled);
			this.Name = "TargetMemorySettings";
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
