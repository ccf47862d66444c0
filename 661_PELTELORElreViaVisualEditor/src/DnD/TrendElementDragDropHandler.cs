/*
 * Drop handler for trend elements that refer to a trend recording by the name stored in their
 * "m_sTrendRecording" member. The recording is found by a fixed path: the application owning the
 * current visualization, then that application's single trend recording manager, then the
 * manager's recording whose name matches exactly. The object modified is that recording's meta
 * object, opened for modification, and the packet is the recording's Packet.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualEditor.DnD
{
    [TypeGuid("{9CCC0755-B9F4-4E0A-9577-42C70325B379}")]
    internal sealed class TrendElementDragDropHandler : TraceMgrPacketElementDragDropHandler
    {
        /// <summary>
        /// Returns null at the first missing step: an empty name, no current visual object, no
        /// owning application, a manager count other than one (so 0 or 2 managers both give null),
        /// or no recording with that name.
        /// </summary>
        private ITrendRecordingObject2 GetReferencedTrendRecordingObject(IVisualElem elem)
        {
            ITrendRecordingObject2 trendRec = null;
            string stDeviceTrendRecordingName = null;
            IVisualElemMember membTrendRecordingName = elem.GetVisualElemMember("m_sTrendRecording");
            if (membTrendRecordingName != null)
            {
                stDeviceTrendRecordingName = membTrendRecordingName.Value as string;
            }
            if (!string.IsNullOrEmpty(stDeviceTrendRecordingName))
            {
                IMetaObject moVisu = this._visualEditor.CurrentVisualMetaObject;
                if (moVisu != null)
                {
                    IMetaObjectStub moStubApplication = APEnvironment.ObjectMgrUtilities.FindOwningObject(moVisu.ProjectHandle, moVisu.ObjectGuid, typeof(IApplicationObject));
                    if (moStubApplication != null)
                    {
                        List<IObject> lstTrendRecordingManagerObject = APEnvironment.ObjectMgrUtilities.GetAllObjects(moVisu.ProjectHandle, typeof(ITrendRecordingManagerObject), moStubApplication.ObjectGuid);
                        if ((lstTrendRecordingManagerObject != null) && (lstTrendRecordingManagerObject.Count == 1))
                        {
                            List<IObject> lstTrendRecordingObjects = APEnvironment.ObjectMgrUtilities.GetAllObjects(moVisu.ProjectHandle, typeof(ITrendRecordingObject2), lstTrendRecordingManagerObject[0].MetaObject.ObjectGuid);
                            if (lstTrendRecordingObjects != null)
                            {
                                bool bFound = false;
                                int i = 0;
                                while ((!bFound) && (i < lstTrendRecordingObjects.Count))
                                {
                                    // string.Equals makes this a case-sensitive match, and the
                                    // first recording with the name wins.
                                    bFound = lstTrendRecordingObjects[i].MetaObject.Name.Equals(stDeviceTrendRecordingName);
                                    if (!bFound)
                                    {
                                        ++i;
                                    }
                                }
                                if (bFound)
                                {
                                    trendRec = (ITrendRecordingObject2)lstTrendRecordingObjects[i];
                                }
                            }
                        }
                    }
                }
            }
            return trendRec;
        }

        internal override IMetaObject GetObjectToModify(IVisualElem elem)
        {
            ITrendRecordingObject2 trendRec = this.GetReferencedTrendRecordingObject(elem);
            if (trendRec != null)
            {
                // This object is later handed back by AddTraceMgrVariableAction through SetObject.
                return APEnvironment.ObjectMgr.GetObjectToModify(trendRec.MetaObject);
            }
            return null;
        }

        /// <summary>
        /// With a null object, as HandleDropped passes, the recording is looked up from the
        /// element; otherwise the packet comes from the given object only when it holds an
        /// ITrendRecordingObject2.
        /// </summary>
        internal override ITraceMgrPacket GetTraceMgrPacketToModify(IMetaObject moObjectToModify, IVisualElem elem)
        {
            ITraceMgrPacket trendPacket = null;
            ITrendRecordingObject2 trendRec = null;
            if(moObjectToModify == null)
            {
                trendRec = this.GetReferencedTrendRecordingObject(elem);
            }
            else
            {
                if (moObjectToModify.Object is ITrendRecordingObject2)
                {
                    trendRec = (ITrendRecordingObject2)moObjectToModify.Object;
                }
            }
            if (trendRec != null)
            {
                trendPacket = trendRec.Packet;
            }
            return trendPacket;
        }
    }
}
