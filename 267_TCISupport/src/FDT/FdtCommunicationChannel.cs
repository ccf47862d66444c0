/*
 * Routes FDT communication requests for one channel device to protocol-specific com services and
 * routes their responses back to the callers. ConnectRequest picks a service factory by the
 * protocol GUID, creates a com service, stores it with the caller's callback and invoke ID, and
 * forwards the connect. Later requests find the service by the communication reference in the
 * fieldbus frame, which OnConnectResponse records on the stored entry. Responses reach the caller
 * through that stored callback, and OnDisconnectResponse removes the entry. So ConnectRequest must
 * come before any other request for a connection. Calls are logged to the message storage when
 * verbose mode is on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.FdtCommunicationManager;
using PELTELOR.ElreVia.DeviceObject;

namespace TCISupport.FDT
{
    public class FdtCommunicationChannel : IFdtCommunicationEventsInternal, IFdtCommunicationInternal, IFdtComServiceCallback
    {
        /// <summary>
        /// Per-channel registry linking each com service to the callback that receives its
        /// responses.
        /// </summary>
        private readonly FdtCommunicationServiceStorage _comServices = new FdtCommunicationServiceStorage();
        private readonly bool _isVerboseMode;
        /// <summary>
        /// Factories keyed by their bus category GUID. They are built lazily by the first
        /// ConnectRequest or GetSupportedProtocols call and reused afterwards.
        /// </summary>
        private Dictionary<Guid, IFdtServiceFactory> _factories;

        public FdtCommunicationChannel(string channelID)
        {
            ChannelID = channelID;
        }

        #region Public Methods

        /// <summary>
        /// The com service is found by the communication reference in the frame alone, and
        /// FindComService records an empty invoke ID on the matched entry. Without a match the
        /// abort is dropped.
        /// </summary>
        public void Abort(string fieldbusFrame)
        {
            LogFdtTciCommunicationMessage(new FdtCommunicationMessage("Aborting", new[] { fieldbusFrame }));

            var comService = _comServices.FindComService(string.Empty, fieldbusFrame);
            if (comService != null)
            {
                comService.Abort(fieldbusFrame);
            }
        }

        public bool ConnectRequest(IFdtCommunicationEventsInternal callBack, string invokeId, string protocolId, string fieldbusFrame)
        {
            LogFdtTciCommunicationMessage(new FdtCommunicationMessage("ConnectRequest", new[] { "<callback>", invokeId, protocolId, fieldbusFrame }));

            if (_factories == null)
            {
                GetFDTFactories();
            }

            // protocolId must be a GUID string, or new Guid throws FormatException. It is matched
            // against the factories' bus categories, and an unknown protocol makes the method
            // return false.
            var key = new Guid(protocolId);
            IFdtServiceFactory serviceFactory;
            _factories.TryGetValue(key, out serviceFactory);

            if (serviceFactory != null)
            {
                IFdtComService comService;
                // Factories implementing IFdtServiceFactory2 also receive this channel as
                // callback. Their services then report back through ConnectResponse and the other
                // IFdtComServiceCallback methods.
                var fdt2 = serviceFactory as IFdtServiceFactory2;
                if (fdt2 != null)
                    comService = fdt2.CreateFdtService(CommunicationChannelDevice, this);
                else
                    comService = serviceFactory.CreateFdtService(CommunicationChannelDevice);
                if (comService != null)
                {
                    // Stored before connecting so that OnConnectResponse can find the caller's
                    // callback by this invoke ID.
                    _comServices.AddNewComServiceToStorage(comService, callBack, invokeId);

                    // The online device is resolved once and cached. The loop walks parent stubs
                    // from the channel device until it reaches the top-level device, whose online
                    // device is taken. Lookup errors are swallowed and leave it null.
                    if (OnlineDevice == null)
                    {
                        try
                        {
                            var deviceStub = APEnvironment.ObjectMgr.GetMetaObjectStub(CommunicationChannelDevice.MetaObject.ProjectHandle, CommunicationChannelDevice.MetaObject.ObjectGuid);
                            for (; deviceStub != null; )
                            {
                                if (deviceStub.ParentObjectGuid == Guid.Empty)
                                {
                                    // TopLevel Device has no Parent-Object
                                    OnlineDevice = APEnvironment.OnlineManager.GetOnlineDevice(deviceStub.ObjectGuid);
                                    break;
                                }

                                deviceStub = APEnvironment.ObjectMgr.GetMetaObjectStub(deviceStub.ProjectHandle, deviceStub.ParentObjectGuid);
                            }
                        }
                        catch { }                        
                    }
                    // Services implementing IFdtComService2 receive the resolved online device
                    // along with the request.
                    var fdt3 = comService as IFdtComService2;
                    if (fdt3 != null)
                        return fdt3.ConnectRequest(this, invokeId, fieldbusFrame, OnlineDevice);
                    return comService.ConnectRequest(this, invokeId, fieldbusFrame);
                    
                }
            }
            return false;
        }

        /// <summary>
        /// String form of the channel device's object GUID; GetFDTDeviceObject parses it with new
        /// Guid.
        /// </summary>
        internal string ChannelID { get; set; }

        /// <summary>
        /// Set by GetFDTDeviceObject; a failed lookup leaves the value loaded before.
        /// </summary>
        internal IDeviceObject CommunicationChannelDevice { get; private set; }

        public bool DisconnectRequest(string invokeId, string fieldbusFrame)
        {
            var message = new FdtCommunicationMessage("DisconnectRequest", new[] { invokeId, fieldbusFrame });
            LogFdtTciCommunicationMessage(message);

            // Matches by the communication reference in the frame and records invokeId on that
            // entry. The entry itself is removed later, in OnDisconnectResponse.
            var comService = _comServices.FindComService(invokeId, fieldbusFrame);
            return comService != null && comService.DisConnectRequest(invokeId, fieldbusFrame);
        }

        public string GetSupportedProtocols()
        {
            string retVal;

            // GetFDTFactories throws InvalidOperationException when no channel device can be
            // established.
            LogFdtTciCommunicationMessage(new FdtCommunicationMessage("GetSupportedProtocols", new string[0]));

            GetFDTFactories();

            // Builds an indented XML document. It has an FDT root with two namespace attributes
            // and one BusCategories element. For each factory that matches the channel device, it
            // holds a BusCategory with the name, the GUID in upper case and one
            // CommunicationTypeEntry. The XML declaration names the UTF-16 encoding of the
            // StringWriter.
            var strWriter = new StringWriter();
            var writer = new XmlTextWriter(strWriter) { Formatting = Formatting.Indented };
            writer.WriteStartDocument();
            writer.WriteStartElement("FDT");

            writer.WriteAttributeString("xmlns", "x-schema:DTMProtocolsSchema.xml");
            writer.WriteAttributeString("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");

            writer.WriteStartElement("fdt:BusCategories");

            foreach (var factory in _factories.Values)
            {
                if (factory.GetMatch(CommunicationChannelDevice))
                {
                    Guid busCategory;
                    string busCategoryName;
                    string comType;
                    factory.GetSupportedProtocol(out busCategory, out busCategoryName, out comType);

                    writer.WriteStartElement("fdt:BusCategory");
                    writer.WriteAttributeString("busCategoryName", busCategoryName);
                    writer.WriteAttributeString("busCategory", busCategory.ToString().ToUpperInvariant());

                    writer.WriteStartElement("fdt:CommunicationTypeEntry");
                    writer.WriteAttributeString("communicationType", comType);
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndDocument();

            retVal = strWriter.ToString();
            return retVal;
        }

        /// <summary>
        /// Sequence calls are only logged and always report success.
        /// </summary>
        public bool SequenceBegin(string fieldbusFrame)
        {
            LogFdtTciCommunicationMessage(new FdtCommunicationMessage("SequenceBegin", new[] { fieldbusFrame }));
            return true;
        }

        public bool SequenceEnd(string fieldbusFrame)
        {
            LogFdtTciCommunicationMessage(new FdtCommunicationMessage("SequenceEnd", new[] { fieldbusFrame }));
            return true;
        }

        public bool SequenceStart(string fieldbusFrame)
        {
            LogFdtTciCommunicationMessage(new FdtCommunicationMessage("SequenceStart", new[] { fieldbusFrame }));
            return true;
        }

        public bool TransactionRequest(string invokeId, string fieldbusFrame)
        {
            // Logged only in verbose mode; the thread tag tells whether the call came in on the UI
            // thread.
            if (_isVerboseMode)
            {
                if (APEnvironment.FrameForm.InvokeRequired)
                {
                    LogFdtTciCommunicationMessage(new FdtCommunicationMessage("[CommThread] TransactionRequest",
                        new[] { invokeId, fieldbusFrame }));
                }
                else
                {
                    LogFdtTciCommunicationMessage(new FdtCommunicationMessage("[MainThread] TransactionRequest",
                        new[] { invokeId, fieldbusFrame }));
                }
            }
            bool result = false;
            // FindComService adds invokeId to the matching entry. When the service rejects the
            // request, the ID is removed again so no stale ID stays behind for later callback
            // lookups.
            var comService = _comServices.FindComService(invokeId, fieldbusFrame);
            if (comService != null)
            {
                result = comService.TransactionRequest(invokeId, fieldbusFrame);
                if (!result)
                {
                    _comServices.RemoveInvokeIDFromComService(invokeId);
                }
            }
            return result;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Routed by the reference passed in directly, not one extracted from a frame, with an
        /// empty invoke ID as the fallback key. Exceptions from the callback are logged and
        /// rethrown.
        /// </summary>
        public void OnAbort(string communicationReference)
        {
            LogFdtTciCommunicationMessage(new FdtCommunicationMessage("OnAbort", new[] { communicationReference }));

            try
            {
                var callback = _comServices.FindCallbackByComRef(string.Empty, communicationReference);
                if (callback != null)
                {
                    callback.OnAbort(communicationReference);
                }
            }
            catch (Exception e)
            {
                LogFdtTciCommunicationMessage(new FdtCommunicationMessage("ExceptionOnAbort", new[] { e.ToString() }, Severity.Error));
                throw;
            }
        }

        /// <summary>
        /// FindAndUpdateCallback finds the entry by its initial invoke ID, ignoring case, and
        /// stores the communication reference from the response. All later traffic for that
        /// connection is routed by that reference. With no matching entry an exception is raised,
        /// logged and rethrown.
        /// </summary>
        public void OnConnectResponse(string invokeId, string response)
        {
            LogFdtTciCommunicationMessage(new FdtCommunicationMessage("OnConnectResponse", new[] { invokeId, response }));
            try
            {
                _comServices.FindAndUpdateCallback(response, invokeId).OnConnectResponse(invokeId, response);
            }
            catch (Exception e)
            {
                LogFdtTciCommunicationMessage(new FdtCommunicationMessage("ExceptionOnConnectRequest", new[] { e.ToString() }, Severity.Error));
                throw;
            }
        }

        /// <summary>
        /// The callback is notified before the entry is deleted, because the lookup needs the
        /// entry. The delete matches by the communication reference in the response.
        /// </summary>
        public void OnDisconnectResponse(string invokeId, string response)
        {
            LogFdtTciCommunicationMessage(new FdtCommunicationMessage("DisconnectResponse", new[] { invokeId, response }));
            try
            {
                _comServices.FindCallback(invokeId, response).OnDisconnectResponse(invokeId, response);
                _comServices.DeleteObsoleteComServiceFromStorage(response);
            }
            catch (Exception e)
            {
                LogFdtTciCommunicationMessage(new FdtCommunicationMessage("ExceptionOnDisonnectRequest", new[] { e.ToString() }, Severity.Error));
                throw;
            }
        }

        public void OnTransactionResponse(string invokeId, string response)
        {
            if (_isVerboseMode)
            {
                if (APEnvironment.FrameForm.InvokeRequired)
                {
                    LogFdtTciCommunicationMessage(new FdtCommunicationMessage("[CommThread] TransactionResponse",
                        new[] { invokeId, response }));
                }
                else
                {
                    LogFdtTciCommunicationMessage(new FdtCommunicationMessage("[MainThread] TransactionResponse",
                        new[] { invokeId, response }));
                }
            }

            try
            {
                // Looks up by communication reference first, then by invoke ID. The fallback also
                // removes that invoke ID from its entry.
                var callback = _comServices.FindCallback(invokeId, response);
                if (callback != null)
                {
                    callback.OnTransactionResponse(invokeId, response);
                }
            }
            catch (Exception e)
            {
                LogFdtTciCommunicationMessage(new FdtCommunicationMessage("ExceptionOnTransactionResponse", new[] { e.ToString() }, Severity.Error));
                throw;
            }
        }

        /// <summary>
        /// Returns false only when there is no primary project or the object read cannot be cast to
        /// IDeviceObject. Nothing is reloaded while the cached device belongs to the primary
        /// project. When ChannelID names no object there, or the object is not a device type, true
        /// is returned and the cached device is left unchanged.
        /// </summary>
        private bool GetFDTDeviceObject()
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return false;
            }

            var projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            if (CommunicationChannelDevice == null || CommunicationChannelDevice.MetaObject == null || CommunicationChannelDevice.MetaObject.ProjectHandle != projectHandle)
            {
                var guid = new Guid(ChannelID);
                if (APEnvironment.ObjectMgr.ExistsObject(projectHandle, guid))
                {
                    var metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
                    if (typeof(IDeviceObject).IsAssignableFrom(metaObject.ObjectType))
                    {
                        CommunicationChannelDevice = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guid).Object as IDeviceObject;
                        if (CommunicationChannelDevice == null)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        private void GetFDTFactories()
        {
            if (!GetFDTDeviceObject())
            {
                throw new InvalidOperationException("No device for communicaiton found!");
            }

            if (_factories == null)
            {
                // ToDictionary throws ArgumentException if two factories report the same bus
                // category.
                _factories = APEnvironment.CreateFdtServiceFactories().ToDictionary(f => f.GetBusCategory);
            }
        }

        private delegate void AddMessageInPrimaryDelegate(IMessageCategory category, FdtCommunicationMessage message);

        /// <summary>
        /// Target of the delegate run on the primary thread, so the message storage is touched only
        /// there.
        /// </summary>
        private void AddMessageInPrimary(IMessageCategory category, FdtCommunicationMessage message)
        {
            APEnvironment.MessageStorage.AddMessage(category, message);
        }

        /// <summary>
        /// Marshals the message to the primary thread. Failures while logging are swallowed so that
        /// logging cannot interrupt communication.
        /// </summary>
        internal void LogFdtTciCommunicationMessage(FdtCommunicationMessage message)
        {
            if (_isVerboseMode)
            {
                try
                {
                    APEnvironment.Engine.InvokeInPrimaryThread(
                    new AddMessageInPrimaryDelegate(AddMessageInPrimary),
                    new object[] { FdtCommMessageCategory.Singleton, message }, true);
                }
                catch
                {
                    // we don't care here!
                }
            }
        }
        #endregion

        /// <summary>
        /// IFdtComServiceCallback entry points for com services created with this channel as their
        /// callback; each one forwards to the matching On method.
        /// </summary>
        public void ConnectResponse(string stInvokeId, string stResponse)
        {
            OnConnectResponse(stInvokeId, stResponse);
        }

        public void DisconnectResponse(string stInvokeId, string stResponse)
        {
            OnDisconnectResponse(stInvokeId, stResponse);
        }

        public void TransactionResponse(string stInvokeId, string stResponse)
        {
            OnTransactionResponse(stInvokeId, stResponse);
        }

        public void TransactionAbort(string stCommunicationReference)
        {
            OnAbort(stCommunicationReference);
        }

        /// <summary>
        /// Online device of the top-level device above the channel device. It is set by the first
        /// ConnectRequest that finds it null.
        /// </summary>
        private IOnlineDevice OnlineDevice { get; set; }
    }
}
