/*
 * Answers two questions about a cam track object for the editor. Each property read looks the
 * object up afresh by project handle and GUID, so the answers follow the current stored state.
 * Both properties throw DataHandlerException when the object is missing and return false when it
 * does not implement the interface they need.
 */
namespace Lanrovel.PlcDesigner.CamEditor.Plugin.CamEditor
{
    using System;

    using PELTELOR.ElreVia.Core;

    using Lanrovel.Motion.Contracts.EditorFacade;
    using Lanrovel.PlcDesigner.CamEditor.Contracts;
    using DataModel = Lanrovel.PlcDesigner.CamEditor.Contracts.DataModel;

    internal class CamTrackEditorDataObject : ICamTrackEditorDataObject
    {
        private readonly int _projectHandle;
        private readonly Guid _camTrackObjectGuid;

        internal CamTrackEditorDataObject(int projectHandle, Guid camTrackObjectGuid)
        {
            this._projectHandle = projectHandle;
            this._camTrackObjectGuid = camTrackObjectGuid;
        }

        public bool IsDataModelPointBased
        {
            get
            {
                var camTrackObject = Common.ObjectManager.GetObjectToRead(this._projectHandle, this._camTrackObjectGuid);
                if (camTrackObject == null)
                {
                    throw new DataHandlerException("Cam track object not available.");
                }

                // An object that exists but is not an ICamTrack counts as not point based rather
                // than as an error.
                var camTrack = camTrackObject.Object as ICamTrack;
                if (camTrack == null)
                {
                    return false;
                }

                return camTrack.DataModel == DataModel.PointBased;
            }
        }

        public bool IsPointAmountExceeded
        {
            get
            {
                var camTrackObject = Common.ObjectManager.GetObjectToRead(this._projectHandle, this._camTrackObjectGuid);
                if (camTrackObject == null)
                {
                    throw new DataHandlerException("Cam track object not available.");
                }

                var camTrack = camTrackObject.Object as ICamTrack2;
                if (camTrack == null)
                {
                    return false;
                }

                // True only when more points are required than are present, for example 120
                // required against 100 held; equal counts give false.
                return camTrack.RequiredAmountOfPoints > camTrack.AmountOfPoints;
            }
        }
    }
}
