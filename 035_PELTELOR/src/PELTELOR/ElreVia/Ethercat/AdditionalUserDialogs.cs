/*
 * Two dialogs for EtherCAT slave configuration: FormPDOList edits one process data object picked
 * from a list, and FormSyncman edits one sync channel. The caller loads a value into the form with
 * SetPDOForm or SetSync, shows the form, and reads the edited value back with getPDOForm or
 * GetSync. Validation state lives in an ErrorProvider, and the OK handlers set DialogResult.OK
 * only when it holds no error text for the watched controls. Sync channel flag bits and type codes
 * are mapped to radio buttons, check boxes and a combo box index in both directions.
 */
namespace PELTELOR.ElreVia.Ethercat
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.Ethercat.Controls;
	using PELTELOR.ElreVia.Core.LanguageModel;

	#region FormPDOList

	/// <summary>
	/// Container for PDOITEMs
	/// </summary>
	[AssociatedOnlineHelpTopicAttribute("core_EtherCAT_Configuration_Editor.chm::/_ecat_edt_slave_process_data.htm"),
	AssociatedOnlineHelpTopicAttribute("core_EtherCAT_Configuration_Editor.chm::/process_data.htm")]
	public class FormPDOList : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button _btnOK;
		private System.Windows.Forms.Button _btnCancel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.TextBox _tbName;
		private System.Windows.Forms.TextBox _tbIndex;
		private System.Windows.Forms.CheckedListBox _clbExclude;
		private System.Windows.Forms.RadioButton _rbTX;
		private System.Windows.Forms.RadioButton _rbRX;
		private System.Windows.Forms.CheckBox _cbMandatory;
		private System.Windows.Forms.CheckBox _cbFixed;
		private System.Windows.Forms.CheckBox _cbVirtual;
		private System.Windows.Forms.ErrorProvider _errorProvider;
		private System.Windows.Forms.Label label4;
		private PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning _numSyncUnit;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// The item being edited. SetPDOForm sets it and getPDOForm writes the control values back
		/// into it, so SetPDOForm must run first.
		/// </summary>
		private PDOITEM _pdo;
		
		/// <summary>
		/// Chooses the index text format: an IDN string when true, an IEC integer otherwise.
		/// SetPDOForm, getPDOForm and the index validation all read it.
		/// </summary>
		private bool _bIsSercos;

		public FormPDOList()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPDOList));
			this._btnOK = new System.Windows.Forms.Button();
			this._btnCancel = new System.Windows.Forms.Button();
			this._tbName = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this._tbIndex = new System.Windows.Forms.TextBox();
			this._clbExclude = new System.Windows.Forms.CheckedListBox();
			this.label3 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this._rbTX = new System.Windows.Forms.RadioButton();
			this._rbRX = new System.Windows.Forms.RadioButton();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this._cbMandatory = new System.Windows.Forms.CheckBox();
			this._cbFixed = new System.Windows.Forms.CheckBox();
			this._cbVirtual = new System.Windows.Forms.CheckBox();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.label4 = new System.Windows.Forms.Label();
			this._numSyncUnit = new PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._numSyncUnit)).BeginInit();
			this.SuspendLayout();
			// 
			// _btnOK
			// 
			resources.ApplyResources(this._btnOK, "_btnOK");
			this._btnOK.Name = "_btnOK";
			this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
			// 
			// _btnCancel
			// 
			resources.ApplyResources(this._btnCancel, "_btnCancel");
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btnCancel.Name = "_btnCancel";
			// 
			// _tbName
			// 
			resources.ApplyResources(this._tbName, "_tbName");
			this._tbName.Name = "_tbName";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// _tbIndex
			// 
			resources.ApplyResources(this._tbIndex, "_tbIndex");
			this._tbIndex.Name = "_tbIndex";
			this._tbIndex.TextChanged += new System.EventHandler(this._tbIndex_TextChanged);
			// 
			// _clbExclude
			// 
			resources.ApplyResources(this._clbExclude, "_clbExclude");
			this._clbExclude.Name = "_clbExclude";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this._rbTX);
			this.groupBox1.Controls.Add(this._rbRX);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// _rbTX
			// 
			resources.ApplyResources(this._rbTX, "_rbTX");
			this._rbTX.Name = "_rbTX";
			// 
			// _rbRX
			// 
			resources.ApplyResources(this._rbRX, "_rbRX");
			this._rbRX.Name = "_rbRX";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this._cbMandatory);
			this.groupBox2.Controls.Add(this._cbFixed);
			this.groupBox2.Controls.Add(this._cbVirtual);
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// _cbMandatory
			// 
			resources.ApplyResources(this._cbMandatory, "_cbMandatory");
			this._cbMandatory.Name = "_cbMandatory";
			// 
			// _cbFixed
			// 
			resources.ApplyResources(this._cbFixed, "_cbFixed");
			this._cbFixed.Name = "_cbFixed";
			// 
			// _cbVirtual
			// 
			resources.ApplyResources(this._cbVirtual, "_cbVirtual");
			this._cbVirtual.Name = "_cbVirtual";
			// 
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			resources.ApplyResources(this._errorProvider, "_errorProvider");
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// _numSyncUnit
			// 
			resources.ApplyResources(this._numSyncUnit, "_numSyncUnit");
			this._numSyncUnit.Maximum = new decimal(new int[] {
            4,
            0,
            0,
            0});
			this._numSyncUnit.Name = "_numSyncUnit";
			this._numSyncUnit.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
			// 
			// FormPDOList
			// 
			this.AcceptButton = this._btnOK;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this._btnCancel;
			this.Controls.Add(this.label4);
			this.Controls.Add(this._numSyncUnit);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.label3);
			this.Controls.Add(this._clbExclude);
			this.Controls.Add(this._tbIndex);
			this.Controls.Add(this._tbName);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._btnOK);
			this.Name = "FormPDOList";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._numSyncUnit)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Sets this items as data source
		/// </summary>
		/// <param name="iIndex">index of pdo to set</param>
		/// <param name="allpdos">Exclude.ArrayList</param>
		public void SetPDOForm (int iIndex, ArrayList allpdos, bool bIsSercos)
		{
			// This is set before _tbIndex.Text is assigned because that assignment can raise
			// TextChanged, and the validation handler reads this flag.
			this._bIsSercos = bIsSercos;
			_pdo = (PDOITEM) allpdos[iIndex];
			ElreVia.Core.LanguageModel.IConverterToIEC conv = (ElreVia.Core.LanguageModel.IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, ElreVia.Core.LanguageModel.DisplayMode.IECSyntax);
			this._tbName.Text = _pdo.sName;
			if (this._bIsSercos)
			{
				IDN idn = new IDN();
				idn.Bin = (ushort)_pdo.uiIndex;
				this._tbIndex.Text = idn.ToString();
			}
			else
			{
				this._tbIndex.Text = conv.GetInteger(_pdo.uiIndex, ElreVia.Core.LanguageModel.TypeClass.Int);
			}
			if (_pdo.Type == PDOTYPE.RX)
				this._rbRX.Checked = true;
			else
				this._rbTX.Checked = true;
			this._cbFixed.Checked = _pdo.bFixed;
			this._cbMandatory.Checked = _pdo.bMandatory;
			this._cbVirtual.Checked = _pdo.bVirtual;
			int iItemIndex = 0;
			_clbExclude.Items.Clear();
			// Lists every other PDO of the same direction (RX with RX, TX with TX). Any PDO whose
			// index equals the edited one is left out, including the edited item itself.
			foreach (PDOITEM pdo in allpdos)
			{
				if ((_pdo.Type == PDOTYPE.RX && pdo.Type == PDOTYPE.RX) || (_pdo.Type == PDOTYPE.TX && pdo.Type == PDOTYPE.TX))
				{
					if (pdo.uiIndex != _pdo.uiIndex)
					{
						if (this._bIsSercos)
						{
							IDN idn = new IDN();
							idn.Bin = (ushort)pdo.uiIndex;
							this._clbExclude.Items.Add(idn.ToString());
						}
						else
						{
							string s = conv.GetInteger(pdo.uiIndex, ElreVia.Core.LanguageModel.TypeClass.Int);
							this._clbExclude.Items.Add(s);
						}
						// Checks the entry if its index appears in the edited PDO's Exclude list.
						// iItemIndex only advances when an entry is added, so it stays equal to
						// the list position. For example, editing the first of three PDOs typed
						// RX, TX, RX puts only the third one in the list, at position 0.
						foreach(uint uiExclude in _pdo.Exclude)
						{
							if (pdo.uiIndex == uiExclude)
								this._clbExclude.SetItemCheckState(iItemIndex, CheckState.Checked);
						}
						iItemIndex++;
					}
				}
			}
			_numSyncUnit.Minimum = 0;
			_numSyncUnit.Maximum = 4;
			_numSyncUnit.Increment = 1;
			// If the stored sync unit cannot be assigned, for example because it lies outside
			// 0..4, the control keeps its current value.
			try
			{
				this._numSyncUnit.Value = _pdo.iSyncUnit;
			}
			catch {}
		}

		/// <summary>
		/// returns data source; handling of CheckedListBox difficult
		/// </summary>
		/// <returns>_pdo</returns>
		public PDOITEM getPDOForm()
		{
			ElreVia.Core.LanguageModel.IConverterFromIEC conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
			// Any exception ends the update at that point. Fields already written keep their new
			// values, later fields keep their old ones, and _pdo is returned either way.
			try
			{
				_pdo.sName = this._tbName.Text;
				if (_bIsSercos)
				{
					IDN idn = new IDN();
					idn.Parse(this._tbIndex.Text);
					_pdo.uiIndex = idn.Bin;
				}
				else
				{
					ElreVia.Core.LanguageModel.TypeClass tc;
					object o;
					conv.GetInteger(this._tbIndex.Text, out o, out tc);
					ulong ul = (ulong)o;
					// An index above 65535 is turned into a FormatException, so it is handled like
					// unparsable text.
					if (ul < 0 || ul > ushort.MaxValue)
						throw new FormatException();
					_pdo.uiIndex = (uint)ul;
				}
				PDOTYPE oldPDOType = _pdo.Type;
				if (_rbRX.Checked == true)
					_pdo.Type = PDOTYPE.RX;
				else
					_pdo.Type = PDOTYPE.TX;
				_pdo.bFixed = _cbFixed.Checked;
				_pdo.bMandatory = _cbMandatory.Checked;
				_pdo.bVirtual = _cbVirtual.Checked;
				// iSm is reset to -1 only when the RX/TX choice differs from the stored type.
				if(oldPDOType != _pdo.Type)
					_pdo.iSm = -1;
				_pdo.iSyncUnit = (int)_numSyncUnit.Value;
				// Exclude is rebuilt from the checked entries by parsing their text back. This
				// works only because SetPDOForm wrote that text in the same format selected by
				// _bIsSercos.
				_pdo.Exclude.Clear();
				foreach (object item in _clbExclude.CheckedItems)
				{
					uint ui;
					if (_bIsSercos)
					{
						IDN idn = new IDN();
						idn.Parse(item.ToString());
						ui = idn.Bin;
					}
					else
					{
						ElreVia.Core.LanguageModel.TypeClass tc;
						object o;
						conv.GetInteger(item.ToString(), out o, out tc);
						ui = (uint)(ulong)o;
					}
					_pdo.Exclude.Add(ui);
				}
			} catch {}
			return _pdo;
		}

		//
		// Regular methods
		//
		private void _tbIndex_TextChanged(object sender, System.EventArgs e)
		{
			ElreVia.Core.LanguageModel.TypeClass tc;
			object o;
			ElreVia.Core.LanguageModel.IConverterFromIEC conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
			try
			{
				if (this._bIsSercos)
				{
					IDN idn = new IDN();
					idn.Parse(this._tbIndex.Text);
				}
				else
				{
					conv.GetInteger(this._tbIndex.Text, out o, out tc);
					ulong ul = (ulong)o;
					if (ul < 0 || ul > ushort.MaxValue)
						throw new FormatException();
				}
				this._errorProvider.SetError(this._tbIndex, null);
			}
			catch
			{
				this._errorProvider.SetError(this._tbIndex, Strings.Error_Value_not_allowed);
			}
		}

		/// <summary>
		/// Closes with OK only when the index has no error text. Otherwise it clears and then sets
		/// the same message again, so the provider signals it anew.
		/// </summary>
		private void _btnOK_Click(object sender, System.EventArgs e)
		{
			string s = this._errorProvider.GetError(this._tbIndex); 
			if (s == "")
			{
				this.Close();
				this.DialogResult = DialogResult.OK;
			}
			else
			{
				this._errorProvider.SetError(this._tbIndex, null);
				this._errorProvider.SetError(this._tbIndex, s);
			}
		}
	}
	#endregion

	#region FormSyncman

	/// <summary>
	/// Dialog for SyncChannels
	/// </summary>
	[AssociatedOnlineHelpTopicAttribute("core_EtherCAT_Configuration_Editor.chm::/_ecat_edt_slave_fmmu_sync.htm"),
	AssociatedOnlineHelpTopicAttribute("core_EtherCAT_Configuration_Editor.chm::/FMMU_Sync.htm")]
	public class FormSyncman : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private PELTELOR.ElreVia.Ethercat.Controls.NumericalHexControl _tbPhysStartAddr;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.ErrorProvider errorProvider;
		private PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning _tbLength;
		private System.Windows.Forms.CheckBox _ckbEnable;
		private System.Windows.Forms.ComboBox _cbSyncManTyp;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton _rb1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.RadioButton _rbRead;
		private System.Windows.Forms.RadioButton _rbWrite;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.CheckBox _ckbEthercat;
		private System.Windows.Forms.CheckBox _ckbPDI;
		private System.Windows.Forms.RadioButton _rb3;
		private System.Windows.Forms.CheckBox _ckbWatchdog;
		private System.Windows.Forms.Label label3;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public FormSyncman()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// These limits are applied after InitializeComponent, so they replace any range loaded
			// from resources: length 0..4096 and start address 0..0x2FFF.
			_tbLength.Minimum = 0;
			_tbLength.Maximum = 4096;
			_tbPhysStartAddr.Minimum = 0;
			_tbPhysStartAddr.Maximum = 0x2FFF;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}



		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSyncman));
			this._tbPhysStartAddr = new PELTELOR.ElreVia.Ethercat.Controls.NumericalHexControl();
			this._tbLength = new PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._ckbEnable = new System.Windows.Forms.CheckBox();
			this._cbSyncManTyp = new System.Windows.Forms.ComboBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this._rb3 = new System.Windows.Forms.RadioButton();
			this._rb1 = new System.Windows.Forms.RadioButton();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this._rbRead = new System.Windows.Forms.RadioButton();
			this._rbWrite = new System.Windows.Forms.RadioButton();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this._ckbPDI = new System.Windows.Forms.CheckBox();
			this._ckbEthercat = new System.Windows.Forms.CheckBox();
			this._ckbWatchdog = new System.Windows.Forms.CheckBox();
			this.label3 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this._tbPhysStartAddr)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._tbLength)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// _tbPhysStartAddr
			// 
			resources.ApplyResources(this._tbPhysStartAddr, "_tbPhysStartAddr");
			this._tbPhysStartAddr.Hexadecimal = true;
			this.errorProvider.SetIconAlignment(this._tbPhysStartAddr, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_tbPhysStartAddr.IconAlignment"))));
			this._tbPhysStartAddr.Name = "_tbPhysStartAddr";
			// 
			// _tbLength
			// 
			resources.ApplyResources(this._tbLength, "_tbLength");
			this.errorProvider.SetIconAlignment(this._tbLength, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_tbLength.IconAlignment"))));
			this._tbLength.Name = "_tbLength";
			this._tbLength.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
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
			// button1
			// 
			resources.ApplyResources(this.button1, "button1");
			this.button1.Name = "button1";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			resources.ApplyResources(this.button2, "button2");
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.Name = "button2";
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			resources.ApplyResources(this.errorProvider, "errorProvider");
			// 
			// _ckbEnable
			// 
			resources.ApplyResources(this._ckbEnable, "_ckbEnable");
			this._ckbEnable.Name = "_ckbEnable";
			// 
			// _cbSyncManTyp
			// 
			resources.ApplyResources(this._cbSyncManTyp, "_cbSyncManTyp");
			this._cbSyncManTyp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbSyncManTyp.Items.AddRange(new object[] {
            resources.GetString("_cbSyncManTyp.Items"),
            resources.GetString("_cbSyncManTyp.Items1"),
            resources.GetString("_cbSyncManTyp.Items2"),
            resources.GetString("_cbSyncManTyp.Items3"),
            resources.GetString("_cbSyncManTyp.Items4"),
            resources.GetString("_cbSyncManTyp.Items5")});
			this._cbSyncManTyp.Name = "_cbSyncManTyp";
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this._rb3);
			this.groupBox1.Controls.Add(this._rb1);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// _rb3
			// 
			resources.ApplyResources(this._rb3, "_rb3");
			this._rb3.Name = "_rb3";
			// 
			// _rb1
			// 
			resources.ApplyResources(this._rb1, "_rb1");
			this._rb1.Name = "_rb1";
			// 
			// groupBox2
			// 
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Controls.Add(this._rbRead);
			this.groupBox2.Controls.Add(this._rbWrite);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// _rbRead
			// 
			resources.ApplyResources(this._rbRead, "_rbRead");
			this._rbRead.Name = "_rbRead";
			// 
			// _rbWrite
			// 
			resources.ApplyResources(this._rbWrite, "_rbWrite");
			this._rbWrite.Name = "_rbWrite";
			// 
			// groupBox3
			// 
			resources.ApplyResources(this.groupBox3, "groupBox3");
			this.groupBox3.Controls.Add(this._ckbPDI);
			this.groupBox3.Controls.Add(this._ckbEthercat);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.TabStop = false;
			// 
			// _ckbPDI
			// 
			resources.ApplyResources(this._ckbPDI, "_ckbPDI");
			this._ckbPDI.Name = "_ckbPDI";
			// 
			// _ckbEthercat
			// 
			resources.ApplyResources(this._ckbEthercat, "_ckbEthercat");
			this._ckbEthercat.Name = "_ckbEthercat";
			// 
			// _ckbWatchdog
			// 
			resources.ApplyResources(this._ckbWatchdog, "_ckbWatchdog");
			this._ckbWatchdog.Name = "_ckbWatchdog";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// FormSyncman
			// 
			this.AcceptButton = this.button1;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.button2;
			this.Controls.Add(this._ckbWatchdog);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this._cbSyncManTyp);
			this.Controls.Add(this._ckbEnable);
			this.Controls.Add(this._tbPhysStartAddr);
			this.Controls.Add(this._tbLength);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormSyncman";
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this._tbPhysStartAddr)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._tbLength)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Only sets check boxes and radio buttons, never clears them, so it expects a newly
		/// created form. For example, byFlagTypeDir 0x26 (0x20|0x04|0x02) selects write and _rb1
		/// and checks PDI.
		/// </summary>
		internal void SetSync(ETCStructSyncChannel sync)
		{
			// If either assignment throws, the rest of this block is skipped, but the flags below
			// are still loaded.
			try
			{
				this._tbPhysStartAddr.Value = sync.uiPhysStartAdr;
				this._tbLength.Value = sync.uiLength;
			}
			catch{}
			// Only a byFlagCtrl of exactly 1 checks Enable; any other value leaves it unchecked.
			if(sync.byFlagCtrl == 1)
				this._ckbEnable.Checked = true;
			if ((sync.byFlagTypeDir & 0x04) != 0)
				this._rbWrite.Checked = true;
			else
				this._rbRead.Checked = true;
			
			if ((sync.byFlagTypeDir & 0x02) != 0)
				this._rb1.Checked = true;
			else
				this._rb3.Checked = true;
			if ((sync.byFlagTypeDir & 0x10) != 0)
				this._ckbEthercat.Checked = true;
			if ((sync.byFlagTypeDir & 0x20) != 0)
				this._ckbPDI.Checked = true;
			if ((sync.byFlagTypeDir & 0x40) != 0)
				this._ckbWatchdog.Checked = true;
			this.SetSyncManTyp(sync);
		}
		/// <summary>
		/// Maps type codes 0..3 to combo indexes 0..3, and 10 and 11 to indexes 4 and 5. Any other
		/// code leaves the selection unchanged.
		/// </summary>
		private void SetSyncManTyp (ETCStructSyncChannel sync)
		{
			switch (sync.byType)
			{
				case 0:
					this._cbSyncManTyp.SelectedIndex = 0;
					break;
				case 1:
					this._cbSyncManTyp.SelectedIndex = 1;
					break;
				case 2:
					this._cbSyncManTyp.SelectedIndex = 2;
					break;
				case 3:
					this._cbSyncManTyp.SelectedIndex = 3;
					break;
				case 10:
					this._cbSyncManTyp.SelectedIndex = 4;
					break;
				case 11:
					this._cbSyncManTyp.SelectedIndex = 5;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Builds a new channel from the controls, using the same bit masks that SetSync reads, so
		/// loading and then saving keeps those bits.
		/// </summary>
		internal ETCStructSyncChannel GetSync()
		{
			ETCStructSyncChannel sync = new ETCStructSyncChannel();
			
			// An exception here leaves the remaining fields at the values new
			// ETCStructSyncChannel() produced, and the channel is still returned.
			try
			{
			sync.uiPhysStartAdr = (uint)_tbPhysStartAddr.Value;
			sync.uiLength = (uint)_tbLength.Value;
			sync.byFlagCtrl = 0;
			if(this._ckbEnable.Checked)
				sync.byFlagCtrl |= 0x01;
			sync.byFlagTypeDir = 0;
			if (this._rbWrite.Checked)
				sync.byFlagTypeDir |= 0x04;
			if (this._rb1.Checked)
				sync.byFlagTypeDir |= 0x02;
			
			if (this._ckbPDI.Checked)
				sync.byFlagTypeDir |= 0x20;
			if (this._ckbEthercat.Checked)
				sync.byFlagTypeDir |= 0x10;
			if (this._ckbWatchdog.Checked)
				sync.byFlagTypeDir |= 0x40;
			this.GetSyncManType(ref sync);
			}
			catch{}
			return sync;
		}
		/// <summary>
		/// Inverse of SetSyncManTyp. With no selection (index -1) byType is not written.
		/// </summary>
		private void GetSyncManType (ref ETCStructSyncChannel sync)
		{
			switch (this._cbSyncManTyp.SelectedIndex)
			{
				case 0:
					sync.byType = 0;
					break;
				case 1:
					sync.byType = 1;
					break;
				case 2:
					sync.byType = 2;
					break;
				case 3:
					sync.byType = 3;
					break;
				case 4:
					sync.byType = 10; //0x0a
					break;
				case 5:
					sync.byType = 11; //0x0b
					break;
				default:
					break;
			}
		}

		//
		// Regular methods
		//
		private void button1_Click(object sender, System.EventArgs e)
		{
			bool bErr = false;
			Control[] epControl = new Control[] {
				_tbPhysStartAddr,
				_tbLength
			};
			for(int i = 0; i < epControl.Length; i++)
			{
				string s = this.errorProvider.GetError(epControl[i]); 
				if (s !=  "")
				{
					bErr = true;
					this.errorProvider.SetError(epControl[i], null);
					this.errorProvider.SetError(epControl[i], s);
				}
			}
			if(bErr == false)
			{
				this.Close();
				this.DialogResult = DialogResult.OK;
			}
		}
	}
	#endregion
}
