/*
 * Gives axis-reference updates access to the variables of a trend recording stored as a project
 * object. The constructor locates the recording once, by packet name, under the application that
 * owns the visualization. BeginUpdate then checks that object out for modification and returns its
 * packet variables, and Endpdate writes it back. Calls must come in that pair, since the
 * checked-out object is kept in a field between them.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using _3S.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance
{
    sealed class TrendTraceMgrVariableAxisReferenceUpdater : ITraceMgrVariableAxisReferenceUpdater
    {
        IMetaObject _moTrendRecording = null;
        /// <summary>
        /// -1 and Guid.Empty mark that no recording was found; BeginUpdate returns null while
        /// either is unset.
        /// </summary>
        int _iProjectHandle = -1;
        Guid _gdTrendRecording = Guid.Empty;
        
        internal TrendTraceMgrVariableAxisReferenceUpdater(ITraceMgrPacket traceMgrPacket, int iProjectHandle, Guid gdVisualization)
        {
            string packetName = traceMgrPacket.PacketName;
            IMetaObjectStub moApp = APEnvironment.ObjectMgrUtilities.FindOwningObject(iProjectHandle, gdVisualization, typeof(IApplicationObject));
            if (moApp != null)
            {
                List<IMetaObjectStub> lstTrendRecManagers = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(iProjectHandle, typeof(ITrendRecordingManagerObject), moApp.ObjectGuid);
                // Lookup proceeds only when the application has exactly one trend recording
                // manager; none or several leave the updater unresolved.
                if (1 == lstTrendRecManagers.Count)
                {
                    foreach (IMetaObjectStub mosTrenRecs in APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(iProjectHandle, typeof(ITrendRecordingObject2), lstTrendRecManagers[0].ObjectGuid))
                    {
                        // string.Equals compares case-sensitively and ordinally, and the first
                        // matching recording wins.
                        if (mosTrenRecs.Name.Equals(packetName))
                        {
                            _iProjectHandle = iProjectHandle;
                            _gdTrendRecording = mosTrenRecs.ObjectGuid;
                            break;
                        }
                    }
                }
            }
        }
        
        #region ITraceMgrVariableAxisReferenceUpdater Members

        public ITraceMgrVariable[] BeginUpdate()
        {
            ITraceMgrVariable[] atmvResult = null;
	        if (!Guid.Empty.Equals(_gdTrendRecording) && 0 <= _iProjectHandle)
            {
                try
                {
                    _moTrendRecording = APEnvironment.ObjectMgr.GetObjectToModify(_iProjectHandle, _gdTrendRecording);
                    // _moTrendRecording stays set even if its Object is not an
                    // ITrendRecordingObject2, so Endpdate still hands it back.
                    if (_moTrendRecording != null && _moTrendRecording.Object is ITrendRecordingObject2)
                    {
                        ITrendRecordingObject2 tro = (ITrendRecordingObject2)_moTrendRecording.Object;
                        if (tro.Packet != null)
                        {
                            atmvResult = tro.Packet.Variables;
                        }
                    }
                }
                catch
                {}
            }
            return atmvResult;
        }

        public void Endpdate(bool bSomethingChanged)
        {
            // Without a preceding checkout there is nothing to write, so the call does nothing.
            if (_moTrendRecording != null)
            {
                APEnvironment.ObjectMgr.SetObject(_moTrendRecording, bSomethingChanged, null);
            }
        }

        #endregion
    }
}
