/*
 * Shows a device's driver-info settings in a WinForms options page and writes user changes back to
 * the device. Reload copies the driver info into the controls, showing, hiding or locking each
 * control depending on which driver-info interfaces and target settings exist and whether an
 * application is logged in. Change handlers call SaveSettings, which asks for confirmation, writes
 * every setting the driver info supports, saves the editor and rebuilds the affected language
 * models. The end of an undo compound action and online-state changes both trigger Reload, and a
 * pending-editor-reload flag can schedule a reload of other open editors on the same device at the
 * next idle. Initialize and DeviceEditorFrame must both be set before any load or save can work.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.IEC61131;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.NamingPolicy;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Views;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor {
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_edt_device_plc_settings.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/plc_settings.htm")]
	public partial class PLCOptionsPage : UserControl, IEditorPage, IEditorPageAppearance2, IEditorPageAppearance {

		#region private member
		/// <summary>
		/// Set by Initialize; SaveSettings saves through this editor's frame, so Initialize must
		/// run before any change is saved.
		/// </summary>
		DeviceCommunicationEditor _comEditor = null;
		/// <summary>
		/// Source of the device object for every read and write; while null, nearly every method
		/// here does nothing.
		/// </summary>
		IDeviceEditorFrame _deviceEditor = null;
		/// <summary>
		/// Kept so the compound-action handler can be detached again from the same manager it was
		/// attached to.
		/// </summary>
		IUndoManager4 _undoMgr = null;
		/// <summary>
		/// True while Reload writes into the controls; change handlers check it so that values set
		/// by code are not saved back as user edits.
		/// </summary>
		bool _bReloadActive = false;
		/// <summary>
		/// Separate guard for the I/O application combo, because FillIoApplicationList also runs
		/// outside Reload, from the combo's own change handler.
		/// </summary>
		bool _bDuringFillIoApplicationList = false;
		/// <summary>
		/// Set by handlers whose setting affects other editors; the next undo compound action then
		/// schedules ReloadEditor on idle, which clears it again.
		/// </summary>
		bool _bReloadEditors = false;
		/// <summary>
		/// Set by SaveSettings when the user declines the prompt; the I/O application handler
		/// clears it before saving and reads it afterwards to roll back.
		/// </summary>
		bool _bSaveRefused = false;
		#endregion

		#region Win designer
		private System.ComponentModel.IContainer components = null;
		private CheckBox _ckbUpdateIO;
		private GroupBox groupBox1;
		private ComboBox _comboIoApp;
		private Label label3;
		private Label label1;
		/// <summary>
		/// Index 0, 1 and 2 stand for KeepCurrentValues, SetToDefault and ExecuteProgram; the third
		/// item may be removed by Reload.
		/// </summary>
		private ComboBox _comboStopBehaviour;
		private TextBox _tbUserProgram;
		private Button _btSelectUserProgram;
		private Label label2;
		/// <summary>
		/// Holds BusTaskItem entries; index 0 is the default-task entry, whose guid is Guid.Empty.
		/// </summary>
		private ComboBox _cbBusCycle;
		private GroupBox groupBox2;
		private GroupBox _grpAdditional;
		private CheckBox _ckbGenForce;
		private CheckBox _ckkEnableDiagnosis;
		private CheckBox _ckbEnableAdditionaParams;
		private Label label5;
		/// <summary>
		/// Index 0 means no always-mapping, 1 only-if-unused and 2 always in the bus cycle; the
		/// third item may be removed by LoadAlwaysMapping.
		/// </summary>
		private ComboBox _comboUpdateVariables;
		private CheckBox _ckbWarningAsError;
		private Panel panel1;
		private Panel panel4;
		private Panel _panelIoApplication;
		private CheckBox _ckbSymbolic;


		public PLCOptionsPage() {
			InitializeComponent();
		}
		#endregion

		#region public methods
		/// <summary>
		/// Must be called before the first user change, since SaveSettings needs the communication
		/// editor to save.
		/// </summary>
		public void Initialize(DeviceCommunicationEditor comEditor) {
			_comEditor = comEditor;
		}
		#endregion

		#region IDeviceEditorPage Members
		public IDeviceEditorFrame DeviceEditorFrame {
			get { return _deviceEditor; }
			// Detaches from the previous frame and its undo manager before attaching to the new
			// one, so assigning the same frame twice does not add duplicate handlers.
			set {
				if (_deviceEditor != null) {
					if (_undoMgr != null) {
						_undoMgr.AfterEndCompoundAction2 -= _undoMgr_AfterEndCompoundAction;
						_undoMgr = null;
					}
					_deviceEditor.OnlineStateChanged -= OnOnlineStateChanged;
				}
				_deviceEditor = value;
				if (_deviceEditor != null) {
					if (_deviceEditor.Editor != null) {
						// If the frame has no editor yet, or the manager lacks IUndoManager4, no
						// undo handler is attached and undo steps will not reload the page.
						_undoMgr = APEnvironment.ObjectMgr.GetUndoManager(_deviceEditor.Editor.ProjectHandle) as IUndoManager4;
						if (_undoMgr != null) {
							_undoMgr.AfterEndCompoundAction2 += _undoMgr_AfterEndCompoundAction;
						}
					}
					_deviceEditor.OnlineStateChanged += OnOnlineStateChanged;
				}
			}
		}

		/// <summary>
		/// Detaches both event handlers so the frame and undo manager no longer call into the
		/// disposed page.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (_undoMgr != null) {
					_undoMgr.AfterEndCompoundAction2 -= _undoMgr_AfterEndCompoundAction;
					_undoMgr = null;
				}
				if (_deviceEditor != null) {
					_deviceEditor.OnlineStateChanged -= OnOnlineStateChanged;
					_deviceEditor = null;
				}
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Detaches as soon as the window handle is gone, even if Dispose comes later; the page
		/// then stays inert until DeviceEditorFrame is set again.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e) {
			if (_undoMgr != null) {
				_undoMgr.AfterEndCompoundAction2 -= _undoMgr_AfterEndCompoundAction;
				_undoMgr = null;
			}
			if (_deviceEditor != null) {
				_deviceEditor.OnlineStateChanged -= OnOnlineStateChanged;
				_deviceEditor = null;
			}
			base.OnHandleDestroyed(e);
		}

		public string PageName {
			get { return Strings.PLCSettingsPageName; }
		}


		public Icon Icon {
			get { return null; }
		}

		public System.Windows.Forms.Control Control {
			get { return this; }
		}

		/// <summary>
		/// Reload re-evaluates IsOnline, so controls are locked or unlocked whenever the online
		/// state changes.
		/// </summary>
		internal void OnOnlineStateChanged(object sender, EventArgs e) {
			Reload();
		}

		/// <summary>
		/// Writes the control state into the driver info and saves it. Any exception is caught by
		/// the empty catch at the end, so a failed save shows no message.
		/// </summary>
		void SaveSettings() {
			try {
				if (_deviceEditor != null) {
					// The prompt defaults to No; only Yes proceeds, while No marks the save
					// refused and reloads, which restores the controls from the unchanged driver
					// info.
					if (APEnvironment.MessageService.Prompt(Strings.WarningNoDownloadPossible, PromptChoice.YesNo, PromptResult.No, "WarningNoDownloadPossible") == PromptResult.Yes) {
						// The true argument appears on every path in this page that writes to the
						// device; read-only paths pass false.
						IDeviceObject2 deviceObject = _deviceEditor.GetDeviceObject(true) as IDeviceObject2;
						if (deviceObject != null) {
							IDriverInfo5 drvInfo5 = deviceObject.DriverInfo as IDriverInfo5;
							// Each optional interface check writes only the setting that interface
							// exposes; missing interfaces simply leave those settings untouched.
							if (drvInfo5 is IDriverInfo7) {
								(drvInfo5 as IDriverInfo7).CreateForceVariables = _ckbGenForce.Checked;
							}
							if (drvInfo5 is IDriverInfo8) {
								(drvInfo5 as IDriverInfo8).EnableDiagnosis = _ckkEnableDiagnosis.Checked;
							}
							if (drvInfo5 is IDriverInfo9) {
								// Reverses Reload's mapping: an invisible box saves Hidden,
								// unchecked saves Disabled, checked and enabled saves Enabled,
								// checked but disabled saves EnabledFixed. Example: a box loaded
								// as EnabledFixed is checked and disabled, so it saves
								// EnabledFixed again.
								AdditionalParameterEnum val = AdditionalParameterEnum.Hidden;
								if (_ckbEnableAdditionaParams.Visible) {
									if (_ckbEnableAdditionaParams.Checked) {
										if (_ckbEnableAdditionaParams.Enabled) {
											val = AdditionalParameterEnum.Enabled;
										} else {
											val = AdditionalParameterEnum.EnabledFixed;
										}
									} else {
										val = AdditionalParameterEnum.Disabled;
									}
								}
								(drvInfo5 as IDriverInfo9).AdditionalParameterSetting = val;
							}
							if (drvInfo5 is IDriverInfo12) {
								(drvInfo5 as IDriverInfo12).PlcCreateWarningsAsErros = _ckbWarningAsError.Checked;
							}
							if (drvInfo5 is IDriverInfo15) {
								// Same four-way mapping as the additional-parameter box, applied
								// to the symbolic-access check box.
								SymbolicAccessMode val = SymbolicAccessMode.Hidden;
								if (_ckbSymbolic.Visible) {
									if (_ckbSymbolic.Checked) {
										if (_ckbSymbolic.Enabled) {
											val = SymbolicAccessMode.Enabled;
										} else {
											val = SymbolicAccessMode.EnabledFixed;
										}
									} else {
										val = SymbolicAccessMode.Disabled;
									}
								}
								(drvInfo5 as IDriverInfo15).SymbolicAccess = val;
							}
							// Without IDriverInfo5 none of the core settings are written and the
							// editor is not saved.
							if (drvInfo5 != null) {
								drvInfo5.UpdateIOsInStop = _ckbUpdateIO.Checked;
								SaveAlwaysMapping(drvInfo5);
								// Only index 2 writes the user program name; indexes 0 and 1 leave
								// the stored program name as it was.
								switch (_comboStopBehaviour.SelectedIndex) {
								case 0:
									drvInfo5.StopResetBehaviourSetting = StopResetBehaviour.KeepCurrentValues;
									break;
								case 1:
									drvInfo5.StopResetBehaviourSetting = StopResetBehaviour.SetToDefault;
									break;
								case 2:
									drvInfo5.StopResetBehaviourSetting = StopResetBehaviour.ExecuteProgram;
									drvInfo5.StopResetBehaviourUserProgram = _tbUserProgram.Text;
									break;
								}
								// FillBusCycleList always selects an item, so the cast has a
								// target; the default entry writes Guid.Empty plus its display
								// text. Both guid and name are stored because FillBusCycleList
								// matches on either.
								drvInfo5.BusCycleTaskGuid = ((BusTaskItem)_cbBusCycle.SelectedItem).ObjectGuid;
								drvInfo5.BusCycleTask = ((BusTaskItem)_cbBusCycle.SelectedItem).ToString();
								int handleOfProject = deviceObject.MetaObject.ProjectHandle;
								IMetaObject metaDevice = deviceObject.MetaObject;
								{
									// Clears the download context of every visible application
									// object anywhere below the device before the save.
									LList<Guid> liGuids = new LList<Guid>();
									CollectObjectGuids(liGuids, metaDevice.ProjectHandle, metaDevice.SubObjectGuids, typeof(IApplicationObject), true);
									foreach (Guid favConfigurationGuid in liGuids)
										APEnvironment.LanguageModelMgr.ClearDownloadContext(favConfigurationGuid);
								}
								// The device's language model is removed before the save and
								// rebuilt afterwards, together with those of all descendant
								// devices and connectors.
								APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(handleOfProject, metaDevice.ObjectGuid);
								_comEditor.DeviceEditorFrame.Editor.Save(true);
								UpdateLanguageModelAll(handleOfProject, metaDevice.ObjectGuid);
								{
									// Task configurations below the device get their language
									// model put with the flag set to true, which the existing note
									// links to forcing creation.
									LList<Guid> liGuids = new LList<Guid>();
									CollectObjectGuids(liGuids, metaDevice.ProjectHandle, metaDevice.SubObjectGuids, typeof(ITaskConfigObject), true);
									foreach (Guid guid in liGuids) {
										IMetaObject metaObjectToRead = APEnvironment.ObjectMgr.GetObjectToRead(handleOfProject, guid);
										if (metaObjectToRead != null && metaObjectToRead.Object is ITaskConfigObject) {
											ITaskConfigObject taskConfigObject = (ITaskConfigObject)metaObjectToRead.Object;
											// to force the creation of the language model
											APEnvironment.LanguageModelMgr.PutLanguageModel(taskConfigObject, true);
										}
									}
								}
							}
						} else {
							// EditorReload
							Reload();
						}
					} else {
						// Reload settings
						_bSaveRefused = true;
						// Reloading puts the controls back to the stored values the user declined
						// to change.
						Reload();
					}
				}
			} catch {
			}
		}

		/// <summary>
		/// Recurses into the sub-objects first, then puts the host's own model, so descendants are
		/// handled before the host. The host object is cast to ILanguageModelProvider without a
		/// type check.
		/// </summary>
		internal static void UpdateLanguageModelAll(int nProjectHandle, Guid objectGuid) {
			IMetaObjectStub mosHost = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
			if (mosHost != null) {
				UpdateLanguageModelAll(nProjectHandle, mosHost.SubObjectGuids);
				ILanguageModelProvider theObject = (ILanguageModelProvider)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object;
				APEnvironment.LanguageModelMgr.PutLanguageModel(theObject, false);
			}
		}

		/// <summary>
		/// Only device and explicit-connector objects get a model, but recursion descends through
		/// every sub-object whatever its type; a guid without a stub is skipped together with its
		/// subtree.
		/// </summary>
		internal static void UpdateLanguageModelAll(int nProjectHandle, Guid[] objectGuids) {
			foreach (Guid myGuid in objectGuids) {
				IMetaObjectStub mosMy = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, myGuid);
				if (mosMy != null) {
					if (typeof(IDeviceObject).IsAssignableFrom(mosMy.ObjectType) || typeof(IExplicitConnector).IsAssignableFrom(mosMy.ObjectType)) {
						ILanguageModelProvider theObject = (ILanguageModelProvider)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, myGuid).Object;
						APEnvironment.LanguageModelMgr.PutLanguageModel(theObject, false);
					}
				}
				if (mosMy != null) {
					UpdateLanguageModelAll(nProjectHandle, mosMy.SubObjectGuids);
				}
			}

		}

		/// <summary>
		/// Shared by several check boxes and the update-variables combo. The flag becomes true only
		/// for the symbolic box, so any other change here resets a pending editor reload to false.
		/// </summary>
		void _changedSettings(object sender, EventArgs e) {
			if (!_bReloadActive) {
				_bReloadEditors = sender == _ckbSymbolic;
				SaveSettings();
			}
		}

		/// <summary>
		/// The enable logic runs during Reload too, so loading index 0 or 1 also clears the user
		/// program text box.
		/// </summary>
		private void comboBox1_SelectedIndexChanged(object sender, EventArgs e) {
			switch (_comboStopBehaviour.SelectedIndex) {
			case 0:
			case 1:
				_tbUserProgram.Enabled = false;
				_tbUserProgram.Text = string.Empty;
				_btSelectUserProgram.Enabled = false;
				break;
			case 2:
				_tbUserProgram.Enabled = true;
				_btSelectUserProgram.Enabled = true;
				break;
			}
			// Only user changes save, and a stop-behaviour change always requests a reload of
			// other editors on the device.
			if (!_bReloadActive) {
				_bReloadEditors = true;
				SaveSettings();
			}
		}
		/// <summary>
		/// Works only when an I/O application is assigned and still exists. It opens the input
		/// assistant restricted to Program POUs, scoped to that application; an empty or null
		/// result leaves everything unchanged, otherwise the name is shown and saved.
		/// </summary>
		private void _btSelectUserProgram_Click(object sender, EventArgs e) {
			{
				Guid guidIoApplication = Guid.Empty;
				int nProjectHandle = -1;
				if (_deviceEditor != null) {
					IDeviceObject2 deviceObject = _deviceEditor.GetDeviceObject(false) as IDeviceObject2;
					if (deviceObject != null) {
						nProjectHandle = deviceObject.MetaObject.ProjectHandle;
						guidIoApplication = ((IDriverInfo2)deviceObject.DriverInfo).IoApplication;
					}
					if (guidIoApplication != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guidIoApplication)) {
						IInputAssistantService inputAssService = APEnvironment.CreateInputAssistantService();
						IInputAssistantCategory[] arInputAssCategories = new IInputAssistantCategory[1];
						IPOUsInputAssistantCategory myCategory = APEnvironment.CreatePOUsInputAssistantCategory();
						myCategory.Name = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Programs");
						((IInputAssistantCategory2)myCategory).SetFlag(CategoryFlags.NoVariables, false);
						myCategory.POUTypes = new Operator[] { Operator.Program };
						arInputAssCategories[0] = myCategory;
						string attribute = inputAssService.Invoke(arInputAssCategories, null, null, null, null, null, nProjectHandle, guidIoApplication, this);
						if (attribute == null || attribute == string.Empty)
							return;
						
						_tbUserProgram.Text = attribute;
						SaveSettings();
					}
				}
			}
		}

		/// <summary>
		/// Searches two levels below the device, the same depth at which FillIoApplicationList
		/// finds applications under the PLC logic child, and returns the first application whose
		/// online counterpart is logged in. Any exception, or no match, yields an empty state.
		/// </summary>
		internal ApplicationOnlineState OnlineState {
			get {
				try {
					IDeviceObject deviceObject = _deviceEditor.GetDeviceObject(false);
					if (deviceObject != null && deviceObject.MetaObject != null) {
						foreach (Guid hostGuid in deviceObject.MetaObject.SubObjectGuids) {
							IMetaObjectStub mosHost = APEnvironment.ObjectMgr.GetMetaObjectStub(deviceObject.MetaObject.ProjectHandle, hostGuid);
							if (mosHost != null) {
								foreach (Guid plcGuid in mosHost.SubObjectGuids) {
									IMetaObjectStub mosPlc = APEnvironment.ObjectMgr.GetMetaObjectStub(deviceObject.MetaObject.ProjectHandle, plcGuid);
									if (mosPlc != null && typeof(IApplicationObject).IsAssignableFrom(mosPlc.ObjectType)) {
										IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(plcGuid);
										if (app != null && app.IsLoggedIn) {
											return new ApplicationOnlineState { OnlineApplication = plcGuid };
										}
									}
								}
							}
						}
					}
				} catch {
				}
				return new ApplicationOnlineState();
			}
		}

		/// <summary>
		/// True when OnlineState found a logged-in application, that is, a guid other than
		/// Guid.Empty.
		/// </summary>
		internal bool IsOnline {
			get {
				return OnlineState.OnlineApplication != Guid.Empty;
			}
		}

		/// <summary>
		/// Copies the driver info into the controls with the reload guard set, so the change
		/// handlers that fire do not save. Interface checks decide which controls appear, and the
		/// target settings decide which options exist.
		/// </summary>
		public void Reload() {
			_bReloadActive = true;
			try {
				if (_deviceEditor != null) {
					IDeviceObject2 deviceObject = _deviceEditor.GetDeviceObject(false) as IDeviceObject2;
					if (deviceObject != null) {
						bool bEnablePlcOptionsStopProgram = false;
						bool bEnableAddParam = false;
						bool bDiagDriverInfo = false;
						// Target settings are looked up by the device identification without
						// simulation; if none are found, the stop-program option, the additional
						// settings and diagnosis all stay off.
						ITargetSettings tsCurrent = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(((IDeviceObject5)deviceObject).DeviceIdentificationNoSimulation);
						if (tsCurrent != null) {
							bEnablePlcOptionsStopProgram = LocalTargetSettings.EnablePlcOptionsStopProgram.GetBoolValue(tsCurrent);
							bEnableAddParam = LocalTargetSettings.EnableAdditionalSettings.GetBoolValue(tsCurrent);
							// Device diagnosis can only be loaded when the target setting at this
							// library-management path is non-empty.
							if (!string.IsNullOrEmpty(tsCurrent.GetStringValue(@"library-management\placeholder-libraries\CAA Device Diagnosis", string.Empty))) {
								bDiagDriverInfo = true;
							}
						}
						// Items are only ever removed, never added back, so once the third stop
						// option is gone it stays gone for this control's lifetime.
						if (!bEnablePlcOptionsStopProgram) {
							if (_comboStopBehaviour.Items.Count > 2) {
								_comboStopBehaviour.Items.RemoveAt(2);
							}
						}
						// Nothing in this page re-enables the force box once it is disabled here.
						if (!bEnableAddParam) {
							_ckbGenForce.Enabled = false;
						}
						// Online locks the controls; the offline branch does not re-enable the
						// user program box or button, which is left to the stop-behaviour handling
						// below and in its change handler.
						if (IsOnline) {
							_comboIoApp.Enabled = false;
							_comboStopBehaviour.Enabled = false;
							_tbUserProgram.Enabled = false;
							_btSelectUserProgram.Enabled = false;
							_ckbUpdateIO.Enabled = false;
							_cbBusCycle.Enabled = false;
							_comboUpdateVariables.Enabled = false;
							_ckkEnableDiagnosis.Enabled = false;
							_ckbWarningAsError.Enabled = false;
						} else {
							_comboIoApp.Enabled = true;
							_comboStopBehaviour.Enabled = true;
							_ckbUpdateIO.Enabled = true;
							_cbBusCycle.Enabled = true;
							_comboUpdateVariables.Enabled = true;
							_ckkEnableDiagnosis.Enabled = true;
							_ckbWarningAsError.Enabled = true;
						}
						IDriverInfo4 drvInfo4 = (IDriverInfo4)deviceObject.DriverInfo;
						if (drvInfo4 != null) {
							_ckbUpdateIO.Checked = drvInfo4.UpdateIOsInStop;
							LoadAlwaysMapping(drvInfo4);

							// A stored ExecuteProgram shows as index 0 when the target forbids it,
							// because the third item was removed above.
							switch (drvInfo4.StopResetBehaviourSetting) {
							case StopResetBehaviour.KeepCurrentValues:
								_comboStopBehaviour.SelectedIndex = 0;
								break;
							case StopResetBehaviour.SetToDefault:
								_comboStopBehaviour.SelectedIndex = 1;
								break;
							case StopResetBehaviour.ExecuteProgram:
								if (bEnablePlcOptionsStopProgram) {
									_comboStopBehaviour.SelectedIndex = 2;
									_tbUserProgram.Text = drvInfo4.StopResetBehaviourUserProgram;
									_tbUserProgram.Enabled = true;
									_btSelectUserProgram.Enabled = true;
								} else {
									_comboStopBehaviour.SelectedIndex = 0;
								}
								break;
							}
						}
						if (drvInfo4 is IDriverInfo7) {
							_ckbGenForce.Checked = (drvInfo4 as IDriverInfo7).CreateForceVariables;
						} else {
							_ckbGenForce.Enabled = false;
						}
						if (drvInfo4 is IDriverInfo13) {
							switch ((drvInfo4 as IDriverInfo13).DiagnosisCheckboxMode) {
							case DiagnosisCheckboxEnum.Enabled:
								_ckkEnableDiagnosis.Enabled = true;
								_ckkEnableDiagnosis.Visible = true;
								break;
							case DiagnosisCheckboxEnum.Hidden:
								_ckkEnableDiagnosis.Enabled = false;
								_ckkEnableDiagnosis.Visible = false;
								break;
							case DiagnosisCheckboxEnum.Readonly:
								_ckkEnableDiagnosis.Enabled = false;
								_ckkEnableDiagnosis.Visible = true;
								break;
							}
						}
						// Evaluated after the mode switch, so a missing interface or an empty
						// diagnosis-library setting disables the box whatever mode was read.
						if (drvInfo4 is IDriverInfo8 && bDiagDriverInfo) {
							_ckkEnableDiagnosis.Checked = (drvInfo4 as IDriverInfo8).EnableDiagnosis;
						} else {
							_ckkEnableDiagnosis.Enabled = false;
						}
						// Visible and Enabled are reset to true first so that state left by an
						// earlier Reload does not remain; the switch mirrors SaveSettings'
						// four-way mapping.
						if (drvInfo4 is IDriverInfo9) {
							_ckbEnableAdditionaParams.Visible = true;
							_ckbEnableAdditionaParams.Enabled = true;
							switch ((drvInfo4 as IDriverInfo9).AdditionalParameterSetting) {
							case AdditionalParameterEnum.Hidden:
								_ckbEnableAdditionaParams.Visible = false;
								break;
							case AdditionalParameterEnum.Disabled:
								_ckbEnableAdditionaParams.Checked = false;
								break;
							case AdditionalParameterEnum.Enabled:
								_ckbEnableAdditionaParams.Checked = true;
								break;
							case AdditionalParameterEnum.EnabledFixed:
								_ckbEnableAdditionaParams.Checked = true;
								_ckbEnableAdditionaParams.Enabled = false;
								break;
							}
						} else {
							_ckbEnableAdditionaParams.Visible = false;
						}
						if (drvInfo4 is IDriverInfo12) {
							_ckbWarningAsError.Checked = (drvInfo4 as IDriverInfo12).PlcCreateWarningsAsErros;
						}
						if (drvInfo4 is IDriverInfo15) {
							_ckbSymbolic.Visible = true;
							_ckbSymbolic.Enabled = true;
							switch ((drvInfo4 as IDriverInfo15).SymbolicAccess) {
							case SymbolicAccessMode.Hidden:
								_ckbSymbolic.Visible = false;
								break;
							case SymbolicAccessMode.Disabled:
								_ckbSymbolic.Checked = false;
								break;
							case SymbolicAccessMode.Enabled:
								_ckbSymbolic.Checked = true;
								break;
							case SymbolicAccessMode.EnabledFixed:
								_ckbSymbolic.Checked = true;
								_ckbSymbolic.Enabled = false;
								break;
							}
						} else {
							_ckbSymbolic.Visible = false;
						}
					}
				}
			} catch {
			}
			// Runs outside the try block, so the lists are refilled even if loading failed, and
			// still under the reload guard so the bus-cycle selection is not saved.
			FillIoApplicationList();
			FillBusCycleList();
			_bReloadActive = false;
		}

		/// <summary>
		/// Maps the flag and mode to an index: false gives 0, true with OnlyIfUnused gives 1, true
		/// with AlwaysInBusCycle gives 2. Without IDriverInfo11 the mode stays OnlyIfUnused and the
		/// third item is removed.
		/// </summary>
		private void LoadAlwaysMapping(IDriverInfo driverInfo) {
			AlwaysMappingMode mappingMode = AlwaysMappingMode.OnlyIfUnused;
			bool bPlcAlwaysMapping = DriverInfo_GetPlcAlwaysMapping(driverInfo);
			if (driverInfo is IDriverInfo11) {
				mappingMode = (driverInfo as IDriverInfo11).PlcAlwaysMappingMode;
			}
			else {
				if (_comboUpdateVariables.Items.Count > 2) {
					_comboUpdateVariables.Items.RemoveAt(2);
				}
			}
			if (bPlcAlwaysMapping) {
				switch (mappingMode) {
				case AlwaysMappingMode.OnlyIfUnused:
					_comboUpdateVariables.SelectedIndex = 1;
					break;
				case AlwaysMappingMode.AlwaysInBusCycle:
					_comboUpdateVariables.SelectedIndex = 2;
					break;
				}
			} else {
				_comboUpdateVariables.SelectedIndex = 0;
			}
			// The target can remove the third item, but only when the stored mode is not
			// AlwaysInBusCycle, so a stored value of 2 still has an item to show.
			if (mappingMode != AlwaysMappingMode.AlwaysInBusCycle) {
				IDeviceObject5 dev5 = _deviceEditor.GetDeviceObject(false) as IDeviceObject5;
				if(dev5 != null) {
					ITargetSettings tsCurrent = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(dev5.DeviceIdentificationNoSimulation);
					if (LocalTargetSettings.RemoveAlwaysUpdateInBusTask.GetBoolValue(tsCurrent)){
						if (_comboUpdateVariables.Items.Count > 2) {
							_comboUpdateVariables.Items.RemoveAt(2);
						}
					}
				}
			}
		}

		/// <summary>
		/// Inverse of LoadAlwaysMapping; a selected index of -1 matches no case and writes nothing.
		/// </summary>
		private void SaveAlwaysMapping(IDriverInfo driverInfo) {
			switch (_comboUpdateVariables.SelectedIndex) {
			case 0: 
				DriverInfo_SetPlcAlwaysMapping(driverInfo, false);
				break;
			case 1:
				DriverInfo_SetPlcAlwaysMapping(driverInfo, true);
				if (driverInfo is IDriverInfo11) {
					(driverInfo as IDriverInfo11).PlcAlwaysMappingMode = AlwaysMappingMode.OnlyIfUnused;
				}
				break;
			case 2:
				DriverInfo_SetPlcAlwaysMapping(driverInfo, true);
				if (driverInfo is IDriverInfo11) {
					(driverInfo as IDriverInfo11).PlcAlwaysMappingMode = AlwaysMappingMode.AlwaysInBusCycle;
				}
				break;
			}
		}

		/// <summary>
		/// Climbs ParentObjectGuid links until one is empty and returns that top-level stub;
		/// returns null for an empty or unknown guid.
		/// </summary>
		internal static IMetaObjectStub GetHostStub(int nProjectHandle, Guid ObjectGuid) {
			if (ObjectGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, ObjectGuid)) {
				IMetaObjectStub mosObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, ObjectGuid);
				// find parent objectguid empty
				while (mosObject.ParentObjectGuid != Guid.Empty) {
					mosObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mosObject.ParentObjectGuid);
				}
				return mosObject;
			} else
				return null;
		}

		/// <summary>
		/// Guarded by the fill flag rather than the reload flag. The new guid is written before
		/// SaveSettings so the save carries it; if the user declines, the old guid is restored and
		/// the page reloaded. The bus-cycle list is refilled because its tasks come from the I/O
		/// application.
		/// </summary>
		private void _comboIoApp_SelectedIndexChanged(object sender, EventArgs e) {
			if (!_bDuringFillIoApplicationList) {
				if (_deviceEditor != null) {
					IDeviceObject2 deviceObject = _deviceEditor.GetDeviceObject(true) as IDeviceObject2;
					if (deviceObject != null) {
						IDriverInfo2 drvInfo = (IDriverInfo2)deviceObject.DriverInfo;
						if (drvInfo != null) {
							Guid guidOldIoApp = drvInfo.IoApplication;
							drvInfo.IoApplication = ((IoApplicationItem)_comboIoApp.SelectedItem).ApplicationGuid;
							_bSaveRefused = false;
							SaveSettings();
							if (_bSaveRefused) {
								drvInfo.IoApplication = guidOldIoApp;
								Reload();
							}
						} else {
							FillIoApplicationList();
						}
						FillBusCycleList();
					}
					else {
						Reload();
					}
				}
			}
		}
		/// <summary>
		/// Hides the panel when the driver cannot set an I/O application or no PLC logic child
		/// exists. Otherwise it lists the visible application children, sorted by the items' own
		/// comparison, behind a leading no-application entry. Example: children A and B with stored
		/// guid C gives the entries no-application, A and B, with no-application selected.
		/// </summary>
		void FillIoApplicationList() {
			_bDuringFillIoApplicationList = true;
			try {
				if (_deviceEditor != null) {
					IDeviceObject2 deviceObject = _deviceEditor.GetDeviceObject(false) as IDeviceObject2;
					if (deviceObject != null) {
						IDriverInfo2 drvInfo = (IDriverInfo2)deviceObject.DriverInfo;
						if (drvInfo == null || !drvInfo.CanSetIoApplication) {
							_panelIoApplication.Hide();
							return;
						}
						IMetaObject metaPLC = GetPlcLogic();
						if (metaPLC == null) {
							_panelIoApplication.Hide();
							return;
						}
						ArrayList arrayList = new ArrayList();
						IoApplicationItem item = null;
						// Loops over a copy of the sub-object guids rather than the live array.
						LList<Guid> liSubObjectGuids = new LList<Guid>(metaPLC.SubObjectGuids);
						for (int i = 0; i < liSubObjectGuids.Count; i++) {
							Guid guid = liSubObjectGuids[i];
							IMetaObject moChild = APEnvironment.ObjectMgr.GetObjectToRead(metaPLC.ProjectHandle, guid);
							// A child is left out if it is an IHiddenObject or any registered
							// adorner reports it as hidden.
							if (!(moChild.Object is IHiddenObject) && !APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(moChild.Object))) {
								if (moChild.Object is IApplicationObject) {
									IoApplicationItem myItem = new IoApplicationItem(guid, moChild.Name);
									arrayList.Add(myItem);
									if (guid == drvInfo.IoApplication) {
										item = myItem;
									}
								}
							}
						}
						arrayList.Sort();
						IoApplicationItem myItemNoAss = new IoApplicationItem(Guid.Empty, Strings.ItemNoIoApplication);
						arrayList.Insert(0, myItemNoAss);
						if (item == null) {
							item = myItemNoAss;
						}
						_comboIoApp.Items.Clear();
						_comboIoApp.Items.AddRange(arrayList.ToArray());
						_comboIoApp.SelectedItem = item;
						_panelIoApplication.Show();
					}
				}
			} catch {
			} finally {
				// Cleared in finally, so early returns and exceptions do not leave the combo
				// handler blocked.
				_bDuringFillIoApplicationList = false;
			}
		}

		/// <summary>
		/// Returns the first direct child of the device whose object is an IPlcLogicObject, or null
		/// if there is none.
		/// </summary>
		internal IMetaObject GetPlcLogic() {
			if (_deviceEditor != null) {
				IDeviceObject2 deviceObject = _deviceEditor.GetDeviceObject(false) as IDeviceObject2;
				IMetaObject metaDevice = deviceObject.MetaObject;
				if (metaDevice == null) {
					return null;
				}
				foreach (Guid childGuid in metaDevice.SubObjectGuids) {
					IMetaObject moChild = APEnvironment.ObjectMgr.GetObjectToRead(metaDevice.ProjectHandle, childGuid);
					if (moChild.Object is IPlcLogicObject) {
						return moChild;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Depth-first, parent before children. A hidden object is skipped together with its whole
		/// subtree, while a visible object of another type is still searched when bRecursive is
		/// set. Guids are appended without a duplicate check.
		/// </summary>
		internal static void CollectObjectGuids(LList<Guid> liGuids, int nProjectHandle, Guid[] subGuids, Type objectType, bool bRecursive) {
			foreach (Guid guidSubObject in subGuids) {
				IMetaObjectStub mosSub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidSubObject);
				if (typeof(IHiddenObject).IsAssignableFrom(mosSub.ObjectType)) {
					continue;
				}
				if (APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(mosSub))) {
					continue;
				}
				if (objectType.IsAssignableFrom(mosSub.ObjectType)) {
					liGuids.Add(guidSubObject);
				}
				if (bRecursive) {
					CollectObjectGuids(liGuids, nProjectHandle, mosSub.SubObjectGuids, objectType, bRecursive);
				}
			}
		}

		/// <summary>
		/// Follows the device's I/O application to its direct task-configuration children and then
		/// to their direct task children. Example: application App holding TaskConfig holding tasks
		/// T1 and T2 returns T1 and T2. With no device object, no application or a missing
		/// application it returns an empty list.
		/// </summary>
		internal static LList<Guid> GetTasks(IMetaObject metaHost) {
			LList<Guid> liGuids = new LList<Guid>();
			if ((metaHost?.Object) is IDeviceObject2) {
				Guid guidAss = ((metaHost.Object as IDeviceObject2).DriverInfo as IDriverInfo2).IoApplication;
				if (guidAss != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(metaHost.ProjectHandle, guidAss)) {
					IMetaObjectStub mosAss = APEnvironment.ObjectMgr.GetMetaObjectStub(metaHost.ProjectHandle, guidAss);
					LList<Guid> liTaskConfigs = new LList<Guid>();
					CollectObjectGuids(liTaskConfigs, metaHost.ProjectHandle, mosAss.SubObjectGuids, typeof(ITaskConfigObject), false);
					if (liTaskConfigs.Count > 0) {
						foreach (Guid guidTaskConfig in liTaskConfigs) {
							IMetaObjectStub mosTaskConfig = APEnvironment.ObjectMgr.GetMetaObjectStub(metaHost.ProjectHandle, guidTaskConfig);
							CollectObjectGuids(liGuids, metaHost.ProjectHandle, mosTaskConfig.SubObjectGuids, typeof(ITaskObject), false);
						}
					}
				}
			}
			return liGuids;
		}

		/// <summary>
		/// Index 0 is always the default entry with Guid.Empty. The stored task matches by guid or
		/// by name, and the last match wins; with no match the default is selected. Exceptions
		/// leave the list as it was.
		/// </summary>
		private void FillBusCycleList() {
			try {
				if (_deviceEditor != null) {
					IDeviceObject3 dev3 = _deviceEditor.GetDeviceObject(false) as IDeviceObject3;
					if (dev3 != null) {
						LList<Guid> tasks = GetTasks(dev3.MetaObject);
						ArrayList arrayList = new ArrayList();
						BusTaskItem defValue = null;
						IDriverInfo5 driverInfo = (IDriverInfo5)dev3.DriverInfo;
						// From Objects
						foreach (Guid guidMetaTask in tasks) {
							IMetaObject metaTask = APEnvironment.ObjectMgr.GetObjectToRead(dev3.MetaObject.ProjectHandle, guidMetaTask);
							if (metaTask.Object is ITaskObject) {
								ITaskObject task = (ITaskObject)metaTask.Object;
								BusTaskItem busItem = new BusTaskItem(task.MetaObject.ObjectGuid, task.Name);
								arrayList.Add(busItem);
								if (driverInfo != null && (driverInfo.BusCycleTaskGuid == task.MetaObject.ObjectGuid || driverInfo.BusCycleTask == task.Name)) {
									defValue = busItem;
								}
							}
						}
						arrayList.Sort();
						BusTaskItem myDefItem = new BusTaskItem(Guid.Empty, Strings.DefaultBusTask);
						arrayList.Insert(0, myDefItem);
						if (defValue == null) {
							defValue = myDefItem;
						}
						_cbBusCycle.Items.Clear();
						_cbBusCycle.Items.AddRange(arrayList.ToArray());
						// default item is set in every case!
						_cbBusCycle.SelectedItem = defValue;
					}
				}
			} catch {
			}
		}

		/// <summary>
		/// Saves only when the selection differs from the stored guid or name, so refilling the
		/// list outside Reload, as the I/O application handler does, does not trigger a prompt.
		/// </summary>
		private void _cbBusCycle_SelectedIndexChanged(object sender, EventArgs e) {
			if (!_bReloadActive) {
				if (_deviceEditor != null) {
					IDeviceObject2 deviceObject = _deviceEditor.GetDeviceObject(false) as IDeviceObject2;
					if (deviceObject != null) {
						IDriverInfo5 drvInfo = (IDriverInfo5)deviceObject.DriverInfo;
						if (drvInfo == null) {
							FillBusCycleList();
						} else {
							Guid guidLastSelect = ((BusTaskItem)_cbBusCycle.SelectedItem).ObjectGuid;
							if ((drvInfo).BusCycleTaskGuid != guidLastSelect || drvInfo.BusCycleTask != _cbBusCycle.Text) {
								SaveSettings();
							}
						}
					}
				}
			}
		}

		#endregion

		#region Undo Handling

		private void ObjectAdded(object sender, ObjectEventArgs e) {
			if (!_bReloadActive) {
				try {
					Reload();
				} catch {
				} 
			}
		}
		private void ObjectRemoved(object sender, ObjectRemovedEventArgs e) {
			if (!_bReloadActive) {
				try {
					Reload();
				} catch {
				} 
			}
		}


		/// <summary>
		/// Reloads after every undo compound action that ends outside a reload; a pending
		/// editor-reload request is deferred to idle.
		/// </summary>
		private void _undoMgr_AfterEndCompoundAction(object sender, EventArgs e) {
			if (!_bReloadActive) {
				if (_bReloadEditors) {
					Application.Idle += Application_Idle;
				}
				try {
					Reload();
				} catch {
				} 
			}
		}

		/// <summary>
		/// Unsubscribes after running, so each request reloads the editors at most once.
		/// </summary>
		private void Application_Idle(object sender, EventArgs e) {
			ReloadEditor();
			Application.Idle -= Application_Idle;
		}

		/// <summary>
		/// Clears the flag first, then reloads every open editor whose top-level object is this
		/// device and is a device or explicit-connector type.
		/// </summary>
		private void ReloadEditor() {
			if (!_bReloadEditors) {
				return;
			}
			_bReloadEditors = false;
			IDeviceObject devObj = _deviceEditor?.GetDeviceObject(false);
			if (devObj == null) {
				return;
			}
			foreach (var iEditor in APEnvironment.Engine.EditorManager.GetEditors()) {
				IMetaObjectStub mosHost = GetHostStub(iEditor.ProjectHandle, iEditor.ObjectGuid);
				if (mosHost.ObjectGuid == devObj.MetaObject.ObjectGuid) {
					if (typeof(IDeviceObject).IsAssignableFrom(mosHost.ObjectType) || typeof(IExplicitConnector).IsAssignableFrom(mosHost.ObjectType)) {
						iEditor.Reload();
					}
				}

			}
		}

		#endregion


		#region IEditorPage Members

		/// <summary>
		/// Fixed identifier for this page, independent of the localized PageName.
		/// </summary>
		public string PageIdentifier {
			get {
				return "PLCOptionsPage";
			}
		}

		#endregion

		#region _ DriverInfo interfcae mix
		/// <summary>
		/// Prefers IDriverInfo6. Otherwise it calls the generic GetPlcAlwaysMapping function with
		/// an empty Input element and parses the root text with XmlConvert.ToBoolean, which accepts
		/// true, false, 1 or 0. If neither is available the result is false.
		/// </summary>
		bool DriverInfo_GetPlcAlwaysMapping(IDriverInfo driverinfo) {
			 if (driverinfo is IDriverInfo6) {
				return (driverinfo as IDriverInfo6).PlcAlwaysMapping;
			} else if (driverinfo is IGenericInterfaceExtensionProvider) {
				if ((driverinfo as IGenericInterfaceExtensionProvider).IsFunctionAvailable("GetPlcAlwaysMapping")) {
					XmlDocument input = new XmlDocument();
					input.AppendChild(input.CreateElement("Input"));
					XmlDocument ires = (driverinfo as IGenericInterfaceExtensionProvider).CallFunction("GetPlcAlwaysMapping", input);
					return XmlConvert.ToBoolean(ires.DocumentElement.InnerText);
				} else {
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Sends the value as Input/value text, for example true; if neither IDriverInfo6 nor the
		/// generic function is available, nothing is written.
		/// </summary>
		void DriverInfo_SetPlcAlwaysMapping(IDriverInfo driverinfo, bool value) {
			if (driverinfo is IDriverInfo6) {
				(driverinfo as IDriverInfo6).PlcAlwaysMapping = value;
			} else if (driverinfo is IGenericInterfaceExtensionProvider) {
				if ((driverinfo as IGenericInterfaceExtensionProvider).IsFunctionAvailable("SetPlcAlwaysMapping")) {
					XmlDocument input = new XmlDocument();
					input.AppendChild(input.CreateElement("Input"));
					input.DocumentElement.AppendChild(input.CreateElement("value"));
					input.DocumentElement["value"].InnerText = XmlConvert.ToString(value);
					(driverinfo as IGenericInterfaceExtensionProvider).CallFunction("SetPlcAlwaysMapping", input);
				}
			}
		}

		#endregion

		#region IEditorPageAppearance2 Members

		/// <summary>
		/// Tells the editor host that this page also appears in online mode, where Reload locks its
		/// controls.
		/// </summary>
		public bool HasOnlineMode {
			get {
				return true;
			}
		}

		#endregion

		/// <summary>
		/// Unlike _changedSettings, always requests a reload of other editors on the device before
		/// saving.
		/// </summary>
		private void _ckkEnableDiagnosis_CheckedChanged(object sender, EventArgs e) {
			if (!_bReloadActive) {
				_bReloadEditors = true;
				SaveSettings();
			}
		}

	}
}
