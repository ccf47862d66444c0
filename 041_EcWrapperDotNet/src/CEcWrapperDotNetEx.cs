/*
 * Extends the wrapper so that one Init call can bring up a master, simulator, monitor or one of
 * several client roles, plus companion RAS and mailbox gateway server instances, each held in its
 * own CEcWrapperDotNet. Which parameter objects are non-null chooses the role in a fixed order,
 * and the shorter Init overloads fill the later parameters with null. Servers are started around
 * this instance's own InitInstance and torn down again on failure. Deinit runs in reverse order:
 * gateway, then this instance, then RAS. Notifications raised by the servers are forwarded through
 * this instance's Report* methods, so subscribers here receive them too.
 */
namespace EcWrapperDotNet
{
    public class CEcWrapperDotNetEx : CEcWrapperDotNet
    {
        /// <summary>
        /// Set only by the master, simulator and monitor branches of Init. It is cleared when those
        /// branches undo a failed start and when Deinit finishes with it.
        /// </summary>
        private CEcWrapperDotNet _rasServer;
        /// <summary>
        /// Created only in the master branch, after this instance's own InitInstance has succeeded.
        /// </summary>
        private CEcWrapperDotNet _mbxGatewayServer;

        #region Start / Stop
        public ECError Init(uint dwMasterInstanceId, DN_EC_T_INIT_MASTER_PARMS oInitMaster,    DN_EC_T_INITRASPARAMS oRasParms, DN_EC_T_INIT_MBXGATEWAY_PARMS oMbxGatewayParms, bool bStartTimingTask)
        {
            // The shortest overload: no simulator, monitor, DAQ or DAQ reader. Each overload adds
            // one parameter and forwards to the next longer one.
            return Init(dwMasterInstanceId, oInitMaster, oRasParms, oMbxGatewayParms, false, null, bStartTimingTask);
        }

        public ECError Init(uint dwMasterInstanceId, DN_EC_T_INIT_MASTER_PARMS oInitMaster,    DN_EC_T_INITRASPARAMS oRasParms, DN_EC_T_INIT_MBXGATEWAY_PARMS oMbxGatewayParms, bool bSimulator, DN_EC_T_SIMULATOR_INIT_PARMS oSimulatorParms, bool bStartTimingTask)
        {
            return Init(dwMasterInstanceId, oInitMaster, oRasParms, oMbxGatewayParms, bSimulator, oSimulatorParms, null, bStartTimingTask);
        }

        public ECError Init(uint dwMasterInstanceId, DN_EC_T_INIT_MASTER_PARMS oInitMaster,    DN_EC_T_INITRASPARAMS oRasParms, DN_EC_T_INIT_MBXGATEWAY_PARMS oMbxGatewayParms, bool bSimulator, DN_EC_T_SIMULATOR_INIT_PARMS oSimulatorParms, DN_EC_T_MONITOR_INIT_PARMS oMonitorParms, bool bStartTimingTask)
        {
            return Init(dwMasterInstanceId, oInitMaster, oRasParms, oMbxGatewayParms, bSimulator, oSimulatorParms, oMonitorParms, null, bStartTimingTask);
        }

        public ECError Init(uint dwMasterInstanceId, DN_EC_T_INIT_MASTER_PARMS oInitMaster,    DN_EC_T_INITRASPARAMS oRasParms, DN_EC_T_INIT_MBXGATEWAY_PARMS oMbxGatewayParms, bool bSimulator, DN_EC_T_SIMULATOR_INIT_PARMS oSimulatorParms, DN_EC_T_MONITOR_INIT_PARMS oMonitorParms, DN_EC_T_DAQ_INIT_PARMS oDaqParms, bool bStartTimingTask)
        {
            return Init(dwMasterInstanceId, oInitMaster, oRasParms, oMbxGatewayParms, bSimulator, oSimulatorParms, oMonitorParms, oDaqParms, null, bStartTimingTask);
        }

        /// <summary>
        /// Role order: oInitMaster, then bSimulator, then oMonitorParms, then oRasParms alone as a
        /// RAS client, then oMbxGatewayParms as a gateway client, then oDaqParms, then
        /// oDaqReaderParms, else InitInstance(null). Example: with no master, no simulator and no
        /// monitor, but both oRasParms and oDaqParms set, a RAS client starts and oDaqParms is
        /// ignored.
        /// </summary>
        public ECError Init(uint dwMasterInstanceId, DN_EC_T_INIT_MASTER_PARMS oInitMaster, DN_EC_T_INITRASPARAMS oRasParms, DN_EC_T_INIT_MBXGATEWAY_PARMS oMbxGatewayParms, bool bSimulator, DN_EC_T_SIMULATOR_INIT_PARMS oSimulatorParms, DN_EC_T_MONITOR_INIT_PARMS oMonitorParms, DN_EC_T_DAQ_INIT_PARMS oDaqParms, DN_EC_T_DAQ_READER_PARMS oDaqReaderParms, bool bStartTimingTask)
        {
            ECError dwRes = ECError.EC_ERROR;

            // These checks run before anything is created, so a rejected combination leaves no
            // server to undo.
            if (bSimulator && oMbxGatewayParms != null)
            {
                return ECError.EC_INVALIDPARM;
            }

            if (oMonitorParms != null && oMbxGatewayParms != null)
            {
                return ECError.EC_INVALIDPARM;
            }

            // Master branch. oSimulatorParms, oMonitorParms, oDaqParms and oDaqReaderParms are not
            // used here, though a non-null monitor with a gateway was already rejected above.
            if(oInitMaster != null)
            {
                /* init */
                if (oRasParms != null)
                {
                    DN_EC_T_INIT_PARMS_MASTER_RAS_SERVER oRasInitParms = new DN_EC_T_INIT_PARMS_MASTER_RAS_SERVER();

                    oRasInitParms.oRas = oRasParms;
                
                    _rasServer = new CEcMasterRasServerDotNet();
                    // Handlers are attached before InitInstance, so notifications the server
                    // raises while starting are already forwarded.
                    RegisterNotificationHandlers(_rasServer);
                    dwRes = _rasServer.InitInstance(oRasInitParms, bStartTimingTask);
                    if (ECError.EC_NOERROR != dwRes)
                    {
                        // Only the handlers are detached here, because this instance has not been
                        // started yet and there is nothing else to undo.
                        UnregisterNotificationHandlers(_rasServer);
                        return dwRes;
                    }
                }

                DN_EC_T_INIT_PARMS_MASTER oInitParamsMaster = new DN_EC_T_INIT_PARMS_MASTER();
                oInitParamsMaster.dwMasterInstanceId = dwMasterInstanceId;
                oInitParamsMaster.oMaster = oInitMaster;


                // This instance starts only after the RAS server is running.
                dwRes = InitInstance(oInitParamsMaster, bStartTimingTask);
                if (ECError.EC_NOERROR != dwRes)
                {
                    // Undoes the RAS server: deinitialize it, detach its handlers and clear the
                    // field.
                    if (_rasServer != null)
                    {
                        _rasServer.DeinitInstance();
                        UnregisterNotificationHandlers(_rasServer);
                        _rasServer = null;
                    }
                    return dwRes;
                }

                if (oMbxGatewayParms != null)
                {
                    DN_EC_T_INIT_PARMS_MBXGATEWAY_SERVER oMbxGatewayInitParms = new DN_EC_T_INIT_PARMS_MBXGATEWAY_SERVER();
                    // The gateway server gets the same instance id as the master it serves.
                    oMbxGatewayInitParms.dwMasterInstanceId = dwMasterInstanceId;
                    oMbxGatewayInitParms.oMbxGateway = oMbxGatewayParms;

                    _mbxGatewayServer = new CEcMasterMbxGatewayServerDotNet();
                    RegisterNotificationHandlers(_mbxGatewayServer);
                    dwRes = _mbxGatewayServer.InitInstance(oMbxGatewayInitParms, bStartTimingTask);
                    // Undo runs in reverse order: gateway handlers, then the RAS server, then this
                    // instance's own DeinitInstance.
                    if (ECError.EC_NOERROR != dwRes)
                    {
                        UnregisterNotificationHandlers(_mbxGatewayServer);
                        if (_rasServer != null)
                        {
                            _rasServer.DeinitInstance();
                            UnregisterNotificationHandlers(_rasServer);
                            _rasServer = null;
                        }
                        DeinitInstance();
                        return dwRes;
                    }
                }

                return ECError.EC_NOERROR;
            }
            else if (bSimulator)
            {
                if (oRasParms != null)
                {
                    DN_EC_T_INIT_PARMS_SIMULATOR_RAS_SERVER oRasInitParms = new DN_EC_T_INIT_PARMS_SIMULATOR_RAS_SERVER();

                    oRasInitParms.oRas = oRasParms;
                
                    // Same RAS-first sequence as the master branch, but with simulator parameter
                    // and server types.
                    _rasServer = new CEcSimulatorRasServerDotNet();
                    RegisterNotificationHandlers(_rasServer);
                    dwRes = _rasServer.InitInstance(oRasInitParms, bStartTimingTask);
                    if (ECError.EC_NOERROR != dwRes)
                    {
                        UnregisterNotificationHandlers(_rasServer);
                        return dwRes;
                    }
                }

                DN_EC_T_INIT_PARMS_SIMULATOR oSimulatorInitParms = new DN_EC_T_INIT_PARMS_SIMULATOR();
                // The shared instance id parameter becomes the simulator's id. oSimulatorParms is
                // passed through as given.
                oSimulatorInitParms.dwSimulatorInstanceId = dwMasterInstanceId;
                oSimulatorInitParms.oSimulator = oSimulatorParms;

                dwRes = InitInstance(oSimulatorInitParms, bStartTimingTask);
                if (ECError.EC_NOERROR != dwRes)
                {
                    if (_rasServer != null)
                    {
                        _rasServer.DeinitInstance();
                        UnregisterNotificationHandlers(_rasServer);
                        _rasServer = null;
                    }
                    return dwRes;
                }

                return ECError.EC_NOERROR;
            }
            else if (oMonitorParms != null)
            {
                if (oRasParms != null)
                {
                    DN_EC_T_INIT_PARMS_MONITOR_RAS_SERVER oRasInitParms = new DN_EC_T_INIT_PARMS_MONITOR_RAS_SERVER();

                    oRasInitParms.oRas = oRasParms;
                
                    // Same RAS-first sequence, built with monitor types. No gateway can appear
                    // here, since monitor plus gateway is rejected at the top.
                    _rasServer = new CEcMonitorRasServerDotNet();
                    RegisterNotificationHandlers(_rasServer);
                    dwRes = _rasServer.InitInstance(oRasInitParms, bStartTimingTask);
                    if (ECError.EC_NOERROR != dwRes)
                    {
                        UnregisterNotificationHandlers(_rasServer);
                        return dwRes;
                    }
                }

                DN_EC_T_INIT_PARMS_MONITOR oMonitorInitParms = new DN_EC_T_INIT_PARMS_MONITOR();
                oMonitorInitParms.dwMonitorInstanceId = dwMasterInstanceId;
                oMonitorInitParms.oMonitor = oMonitorParms;

                dwRes = InitInstance(oMonitorInitParms, bStartTimingTask);
                if (ECError.EC_NOERROR != dwRes)
                {
                    if (_rasServer != null)
                    {
                        _rasServer.DeinitInstance();
                        UnregisterNotificationHandlers(_rasServer);
                        _rasServer = null;
                    }
                    return dwRes;
                }

                return ECError.EC_NOERROR;
            }
            else if (oRasParms != null)
            {
                // Reached only with no master, simulator or monitor. No server object is created,
                // so Deinit only deinitializes this instance.
                DN_EC_T_INIT_PARMS_RAS_CLIENT oInitParmsRasClient = new DN_EC_T_INIT_PARMS_RAS_CLIENT();

                oInitParmsRasClient.dwMasterInstanceId = dwMasterInstanceId;
                oInitParmsRasClient.oRas = oRasParms;

                return InitInstance(oInitParmsRasClient, bStartTimingTask);
            }
            else if (oMbxGatewayParms != null)
            {
                DN_EC_T_INIT_PARMS_MBXGATEWAY_CLIENT oInitParmsMbxGatewayClient = new DN_EC_T_INIT_PARMS_MBXGATEWAY_CLIENT();

                // Unlike the other roles, no instance id is set on the gateway client parameters.
                oInitParmsMbxGatewayClient.oMbxGateway = oMbxGatewayParms;
                
                return InitInstance(oInitParmsMbxGatewayClient, bStartTimingTask);
            }
            else if (oDaqParms != null)
            {
                DN_EC_T_INIT_PARMS_DAQ oInitParmsDaq = new DN_EC_T_INIT_PARMS_DAQ();
                
                oInitParmsDaq.oDaq = oDaqParms;

                return InitInstance(oInitParmsDaq, bStartTimingTask);
            }
            else if (oDaqReaderParms != null)
            {
                DN_EC_T_INIT_PARMS_DAQ_READER oInitParmsDaqReader = new DN_EC_T_INIT_PARMS_DAQ_READER();

                oInitParmsDaqReader.oDaqReader = oDaqReaderParms;

                return InitInstance(oInitParmsDaqReader, bStartTimingTask);
            }

            // With no role parameters at all, InitInstance receives null.
            return InitInstance(null, bStartTimingTask);
        }

        public ECError Deinit()
        {
            // The initial EC_ERROR is always overwritten by DeinitInstance before any return.
            ECError dwRes = ECError.EC_ERROR;

            // Each step returns at its first failure, leaving later parts running and their fields
            // set. For example, if this instance's DeinitInstance fails, the gateway is already
            // gone but the RAS server is still up.
            if (_mbxGatewayServer != null)
            {
                dwRes = _mbxGatewayServer.DeinitInstance();
                if (ECError.EC_NOERROR != dwRes)
                {
                    return dwRes;
                }

                UnregisterNotificationHandlers(_mbxGatewayServer);
                _mbxGatewayServer = null;
            }

            dwRes = DeinitInstance();
            if (ECError.EC_NOERROR != dwRes)
            {
                return dwRes;
            }

            if (_rasServer != null)
            {
                dwRes = _rasServer.DeinitInstance();
                if (ECError.EC_NOERROR != dwRes)
                {
                    return dwRes;
                }

                UnregisterNotificationHandlers(_rasServer);
                _rasServer = null;
            }
            // Returns the last step's result. Without a RAS server, that is this instance's
            // EC_NOERROR.
            return dwRes;
        }

        #endregion

        #region Notification handling

        private void RegisterNotificationHandlers(CEcWrapperDotNet instance)
        {
            // Each server event is routed to a handler on this instance, which re-raises it
            // through the matching Report* method.
            instance.OnEcNotification += new EcNotification(EcNotificationHandler);
            instance.OnRasNotification += new RasNotification(RasNotificationHandler);
            instance.OnDbgMsgNotification += new DbgMsgNotification(DbgMsgNotificationHandler);
        }

        private void UnregisterNotificationHandlers(CEcWrapperDotNet instance)
        {
            // Unregister delegates
            instance.OnEcNotification -= new EcNotification(EcNotificationHandler);
            // Removal works because C# delegates compare equal when they have the same target and
            // method, so a new delegate matches the one added earlier.
            instance.OnRasNotification -= new RasNotification(RasNotificationHandler);
            instance.OnDbgMsgNotification -= new DbgMsgNotification(DbgMsgNotificationHandler);
        }

        private void EcNotificationHandler(DN_NotifyType type, DN_NotifyCode code, object data, string[] errMsgs)
        {
            // Passes type, code, data and messages through unchanged, so subscribers cannot tell
            // which server raised the event.
            ReportEcNotification(type, code, data, errMsgs);
        }

        private void RasNotificationHandler(DN_NotifyType type, DN_RasNotifyCode code, object data, string[] errMsgs)
        {
            ReportRasNotification(type, code, data, errMsgs);
        }

        private void DbgMsgNotificationHandler(DN_EC_LOG_TYPE type, DN_EC_LOG_LEVEL severity, string msg)
        {
            ReportDbgMsgNotification(type, severity, msg);
        }

        #endregion
    }
}
