/*
 * Shows the data source's connection state and error while its application is online. The helper
 * creates watches on two runtime variables addressed by the data source's index. On each change it
 * turns the monitoring state string and the numeric error code into localized texts in two labels.
 * Setting OnlineState to true creates the watches, and false releases them. The provider can
 * supply its own text for an error code.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DataSourcesEditor.UtilityControls;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
	/// <summary>
	/// This region contains the DataSourceEditor methods implementing online communication diagnostic indications.
	/// </summary>
	public partial class DataSourceEditor
	{
		/// <summary>
		/// Simplifies the adding and removing of event handler for connection state and connection error variables.
		/// </summary>
		private class OnlineStateHelper
		{


			private DataSourceEditor _parent;
			private Guid _appGuid;
			/// <summary>
			/// The position of this data source among its sorted sibling data sources, computed by
			/// AdaptOnlineMode. It selects the runtime array element to watch.
			/// </summary>
			private Int32 _iSubObjectIndex;
			private IOnlineVarRef2 _onlineVarRefState;
			private IOnlineVarRef2 _onlineVarRefError;
			private Label _connectionState;
			private Label _connectionError;
			/// <summary>
			/// Set only when the provider implements the error-info interface; otherwise the
			/// default texts are used.
			/// </summary>
			private IOnlineConnectionErrorInfoProvider _errorInfoProvider;

			private Boolean _bOnlineState;

			/// <summary>
			/// Creates a provider from the object's current settings just to check whether it can
			/// explain error codes.
			/// </summary>
			internal OnlineStateHelper(DataSourceEditor ed, Guid appGuid, Int32 iSubObjectIndex, Label connectionState, Label connectionError)
			{
				this._parent = ed;
				this._appGuid = appGuid;
				_iSubObjectIndex = iSubObjectIndex;
				_connectionState = connectionState;
				_connectionError = connectionError;

				IProviderFactory factory = Common.FindProviderFactoryBySettings(this._parent.GetImplementationObject(false).ProviderSettings);
				IProvider provider = factory.Create();
				if (provider is IOnlineConnectionErrorInfoProvider)
				{
					_errorInfoProvider = provider as IOnlineConnectionErrorInfoProvider;
				}
			}

			internal Boolean OnlineState
			{
				set
				{
					_bOnlineState = value;
					if (value)
					{
						// The variable path embeds the index. For index 2 the state is read from
						// "__datasourcesInstances.allDatasources[2]._monitoringState".
						String stName = String.Format("__datasourcesInstances.allDatasources[{0}]._monitoringState", _iSubObjectIndex);
						IVarRef varref = APEnvironment.LanguageModelMgr.GetVarReference(_appGuid, stName);
						// A watch is created only when the variable has address information;
						// otherwise its field stays null and the label shows a monitoring error.
						if (varref.AddressInfo != null)
						{
							_onlineVarRefState = (IOnlineVarRef2) APEnvironment.OnlineMgr.CreateWatch(varref);
							_onlineVarRefState.ResumeMonitoring();
							_onlineVarRefState.Changed += OnlineVarRef_Changed;
						}

						stName = String.Format("__datasourcesInstances.allDatasources[{0}]._error", _iSubObjectIndex);
						varref = APEnvironment.LanguageModelMgr.GetVarReference(_appGuid, stName);
						if (varref.AddressInfo != null)
						{
							_onlineVarRefError = (IOnlineVarRef2) APEnvironment.OnlineMgr.CreateWatch(varref);
							_onlineVarRefError.ResumeMonitoring();
							_onlineVarRefError.Changed += OnlineVarRef_Changed;
						}
						// One manual refresh fills the labels at once instead of waiting for the
						// first change.
						OnlineVarRef_Changed(null);
					}
					else
					{
						// Releasing the watches ends monitoring; the labels keep their last text
						// until AdaptOnlineMode clears them.
						if (_onlineVarRefState != null)
						{
							_onlineVarRefState.Release();
							_onlineVarRefState = null;
						}
						if (_onlineVarRefError != null)
						{
							_onlineVarRefError.Release();
							_onlineVarRefError = null;
						}
					}
				}
				get
				{
					return _bOnlineState;
				}
			}

			private void OnlineVarRef_Changed(IOnlineVarRef varRef)
			{
				SetCommunicationInformation();
			}

			/// <summary>
			/// Matches the state's text form exactly. Initialized and Connecting show as
			/// connecting. Ready, Busy and Connected show as connected. The waiting and shut-down
			/// states have their own texts, and any other text shows as shutting down.
			/// </summary>
			private String GetStateInformation(String stState)
			{
				if (stState.Equals("DataSourceMonitoringState.Initialized") || stState.Equals("DataSourceMonitoringState.Connecting"))
				{
					return Strings.DataSourceState_Connecting;
				}
				else if (stState.Equals("DataSourceMonitoringState.Ready") || stState.Equals("DataSourceMonitoringState.Busy") || stState.Equals("DataSourceMonitoringState.Connected"))
				{
					return Strings.DataSourceState_Connected;
				}
				else if (stState.Equals("DataSourceMonitoringState.WaitingForReconnect"))
				{
					return Strings.DataSourceState_WaitingForReconnect;
				}
				else if (stState.Equals("DataSourceMonitoringState.WaitingForCommSetting"))
				{
					return Strings.DataSourceState_WaitingForCommSetting;
				}
				else if (stState.Equals("DataSourceMonitoringState.ShutDown"))
				{
					return Strings.DataSourceState_ShutDown;
				}
				return Strings.DataSourceState_ShuttingDown;
			}

			/// <summary>
			/// The codes GetDefaultErrorInformation translates into resource texts.
			/// </summary>
			internal enum DefaultErrorCodes : uint
			{
				//Error identifiers
				CmpErrors_Errors_ERR_OK = 0x00000000, //OK
				CmpErrors_Errors_ERR_FAILED = 0x00000001, //Error
				CmpErrors_Errors_ERR_PENDING = 0x0000000A,  // Asynchronous call.
				CmpErrors_Errors_ERR_PARAMETER = 0x00000002,  // Illegal input parameter.
				CmpErrors_Errors_ERR_NUMPENDING = 0x0000000B, // No additional asynchronous call possible.
				CmpErrors_Errors_ERR_NOT_SUPPORTED = 0x00000018,  // Operation or interface not supported.
				CmpErrors_Errors_ERR_NOTINITIALIZED = 0x00000003,  // Component not yet initialized.
				CmpErrors_Errors_ERR_NOMEMORY = 0x00000011,  // Unable to allocate memory.

				IDatasources_Errors_ERR_DSD_LOGINFAILED = 0x00002101,
				IDatasources_Errors_ERR_DSD_NOTREACHABLE = 0x00002104,
				IDatasources_Errors_ERR_DSD_DUPLICATE = 0x00002105,
				IDatasources_Errors_ERR_DSD_NOSYMBOLS = 0x00002106,
				IDatasources_Errors_ERR_DSD_BUSY = 0x00002103,
				IDatasources_Errors_ERR_DSD_IDENTITY_MISMATCH = 0x00002100,
				IDatasources_Errors_ERR_DSD_LOGINNECESSARY = 0x00002102,
				IDatasources_Errors_ERR_DSD_CONNECTIONLOST = 0x00002107,
				IDatasources_Errors_ERR_DSD_CONNECTIONDENIED = 0x00002108,
				IDatasources_Errors_ERR_DSD_CONNECTIONDENIED_SRVRESOURCES = 0x00002109
			}

			/// <summary>
			/// A code not in the table gets the generic failure text.
			/// </summary>
			private String GetDefaultErrorInformation(uint uiError)
			{
				switch (uiError)
				{
					case (uint)DefaultErrorCodes.CmpErrors_Errors_ERR_OK:
						return Strings.CmpErrors_Errors_ERR_OK;
					case (uint)DefaultErrorCodes.CmpErrors_Errors_ERR_FAILED:
						return Strings.CmpErrors_Errors_ERR_FAILED;
					case (uint)DefaultErrorCodes.CmpErrors_Errors_ERR_PENDING:
						return Strings.CmpErrors_Errors_ERR_PENDING;
					case (uint)DefaultErrorCodes.CmpErrors_Errors_ERR_PARAMETER:
						return Strings.CmpErrors_Errors_ERR_PARAMETER;
					case (uint)DefaultErrorCodes.CmpErrors_Errors_ERR_NUMPENDING:
						return Strings.CmpErrors_Errors_ERR_NUMPENDING;
					case (uint)DefaultErrorCodes.CmpErrors_Errors_ERR_NOT_SUPPORTED:
						return Strings.CmpErrors_Errors_ERR_NOT_SUPPORTED;
					case (uint)DefaultErrorCodes.CmpErrors_Errors_ERR_NOTINITIALIZED:
						return Strings.CmpErrors_Errors_ERR_NOTINITIALIZED;
					case (uint)DefaultErrorCodes.CmpErrors_Errors_ERR_NOMEMORY:
						return Strings.CmpErrors_Errors_ERR_NOMEMORY;


					case (uint)DefaultErrorCodes.IDatasources_Errors_ERR_DSD_LOGINFAILED:
						return Strings.IDatasources_Errors_ERR_DSD_LOGINFAILED;
					case (uint)DefaultErrorCodes.IDatasources_Errors_ERR_DSD_NOTREACHABLE:
						return Strings.IDatasources_Errors_ERR_DSD_NOTREACHABLE;
					case (uint)DefaultErrorCodes.IDatasources_Errors_ERR_DSD_DUPLICATE:
						return Strings.IDatasources_Errors_ERR_DSD_DUPLICATE;
					case (uint)DefaultErrorCodes.IDatasources_Errors_ERR_DSD_NOSYMBOLS:
						return Strings.IDatasources_Errors_ERR_DSD_NOSYMBOLS;
					case (uint)DefaultErrorCodes.IDatasources_Errors_ERR_DSD_BUSY:
						return Strings.IDatasources_Errors_ERR_DSD_BUSY;
					case (uint)DefaultErrorCodes.IDatasources_Errors_ERR_DSD_IDENTITY_MISMATCH:
						return Strings.IDatasources_Errors_ERR_DSD_IDENTITY_MISMATCH;
					case (uint)DefaultErrorCodes.IDatasources_Errors_ERR_DSD_LOGINNECESSARY:
						return Strings.IDatasources_Errors_ERR_DSD_LOGINNECESSARY;
					case (uint)DefaultErrorCodes.IDatasources_Errors_ERR_DSD_CONNECTIONLOST:
						return Strings.IDatasources_Errors_ERR_DSD_CONNECTIONLOST;
					case (uint)DefaultErrorCodes.IDatasources_Errors_ERR_DSD_CONNECTIONDENIED:
						return Strings.IDatasources_Errors_ERR_DSD_CONNECTIONDENIED;
					case (uint)DefaultErrorCodes.IDatasources_Errors_ERR_DSD_CONNECTIONDENIED_SRVRESOURCES:
						return Strings.IDatasources_Errors_ERR_DSD_CONNECTIONDENIED_SRVRESOURCES;
					default:
						return Strings.CmpErrors_Errors_ERR_FAILED;
				}
			}

			/// <summary>
			/// Each label is filled in its own try block so a failure on one does not block the
			/// other. A missing watch or an unreadable value gives the monitoring error text.
			/// </summary>
			private void SetCommunicationInformation()
			{
				try
				{
					String stTemp = _onlineVarRefState.Value.ToString();
					_connectionState.Text = GetStateInformation(stTemp);
				}
				catch (Exception)
				{
					_connectionState.Text = Strings.MonitoringStateOnlineVarRef_Error;
				}

				try
				{
					// The unboxing cast works only when the value is boxed as a uint; any other
					// type throws and the error label shows the monitoring error text.
					uint uiTemp = (uint)_onlineVarRefError.Value;
					String stErrorText = GetDefaultErrorInformation(uiTemp);

					if (_errorInfoProvider != null)
					{
						String stProviderError = String.Empty;
						// The provider's text replaces the default only when it reports that it
						// knows the code.
						if (_errorInfoProvider.GetErrorInformation(uiTemp, out stProviderError))
						{
							stErrorText = stProviderError;
						}
					}

					// A non-zero code adds a second line with the numeric id, so code 0 shows only
					// the OK text.
					if (uiTemp != 0)
					{
						stErrorText = stErrorText + Environment.NewLine + String.Format(Strings.ErrorId, uiTemp);
					}

					_connectionError.Text = stErrorText;
				}
				catch (Exception)
				{
					_connectionError.Text = Strings.MonitoringErrorOnlineVarRef_Error;
				}
			}


		}
	}
}
