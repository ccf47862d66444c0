/*
 * Creates track group objects for the project tree and fills the wizard page that collects their
 * settings. AcceptsParentObject has to run first, because it stores ParentGuid and ProjectHandle,
 * which WizardPage, FindProfileReferenceFolder, ObjectBaseName and ObjectCreated all read.
 * WizardPage loads the shared wizard with the regular and tappet tracks and the cam reference
 * names found under the parent folder's own parent. Create rejects an out-of-range reference
 * velocity, and ObjectCreated copies the wizard's choices and the first cam track's axis ranges
 * into the new object. Disposing the factory disposes the wizard.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

using NLog;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Lanrovel.PlcDesigner.CamEditor.Contracts;
using TrackType = Lanrovel.Motion.Contracts.EditorFacade.TrackType;
using Lanrovel.PlcDesigner.CamEditor.Plugin.Wizard;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Model
{
    [TypeGuid("{905467B2-9FC3-4f92-8A92-7C19EA947673}")]
    public class TrackGroupFactory : IObjectFactory, IDisposable
    {
        /// <summary>
        /// One wizard instance serves every creation this factory performs, and WizardPage clears
        /// and refills it on each read.
        /// </summary>
        [SuppressMessage("ReSharper", "NotAccessedField.Local")]
        private readonly TrackGroupAddWizardPage _wizard = new TrackGroupAddWizardPage();

        /// <summary>
        /// Set by Dispose(bool) so that a second Dispose call does not dispose the wizard again.
        /// </summary>
        private bool disposed;

        #region IObjectFactory Members

        public IObject Create()
        {
            double nReferenceVelocity = _wizard.ReferenceVelocity;
            // Only velocities in the half-open range (0.1, 50000] pass. For example, 0.1 and NaN
            // return null, while 0.11 and 50000 produce a new TrackGroup.
            if (Double.IsNaN(nReferenceVelocity) || nReferenceVelocity <= 0.1 || nReferenceVelocity > 50000)
            {
                return null;
            }

            IObject trackGroup = new TrackGroup();
            return trackGroup;
        }

        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
            // The cam track list always holds exactly one entry, the curve selected in the wizard,
            // which the range lookup below reads back as index 0.
            var lstCamTrackGuids = new List<Guid> { _wizard.SelectedCurve };
            List<Guid> lstTappetTrackGuids = _wizard.SelectedTappetTracks;
            double nReferenceVelocity = _wizard.ReferenceVelocity;
            String strMasterPositionVariableName = _wizard.MasterXPositionVariableName;

            // The object is fetched for writing, and the finally block releases it with
            // SetObject(..., false, ...) if it is still in modify state, including when a step
            // inside the try throws.
            IMetaObject trackMetaObject = Common.ObjectManager.GetObjectToModify(nProjectHandle, guidObject);
            if (trackMetaObject != null)
            {
                try
                {
                    var trackGroup = trackMetaObject.Object as ITrackGroup;

                    if (trackGroup != null)
                    {
                        trackGroup.CamTrackGuids = lstCamTrackGuids;
                        trackGroup.TappetTrackGuids = lstTappetTrackGuids;
                        trackGroup.ReferenceVelocity = nReferenceVelocity;
                        trackGroup.MasterXPositionVariableName = strMasterPositionVariableName;

                        // This reads with the ProjectHandle stored by AcceptsParentObject, not
                        // with the nProjectHandle parameter. If the curve cannot be read or is not
                        // an ICamTrack, the scale ranges keep whatever values the TrackGroup
                        // already had.
                        IMetaObject camTrackMetaObject = Common.ObjectManager.GetObjectToRead(ProjectHandle, trackGroup.CamTrackGuids[0]);
                        if (camTrackMetaObject != null)
                        {
                            var camTrack = camTrackMetaObject.Object as ICamTrack;
                            if (camTrack != null)
                            {
                                // The cam track's ranges are converted to float for the group's X
                                // and Y scale limits.
                                trackGroup.XScaleActualRangeMin = Convert.ToSingle(camTrack.XMinRange);
                                trackGroup.XScaleActualRangeMax = Convert.ToSingle(camTrack.XMaxRange);
                                trackGroup.YScaleActualRangeMin = Convert.ToSingle(camTrack.YMinRange);
                                trackGroup.YScaleActualRangeMax = Convert.ToSingle(camTrack.YMaxRange);
                            }
                        }
                        // Writes the changes back with the second argument true, after all
                        // properties and ranges are set.
                        Common.ObjectManager.SetObject(trackGroup.MetaObject, true, this);
                    }
                }
                finally
                {
                    if (trackMetaObject.IsToModify)
                    {
                        Common.ObjectManager.SetObject(trackMetaObject, false, this);
                    }
                }
            }
        }

        /// <summary>
        /// Batch creation ignores its arguments and skips the reference velocity check that the
        /// parameterless Create performs.
        /// </summary>
        public IObject Create(String[] stBatchArguments)
        {
            IObject trackGroup = new TrackGroup();
            return trackGroup;
        }

        #endregion

        #region IObjectFactory Members

        /// <summary>
        /// Returns true only when the parent is an ITrackGroupFolder whose own parent is an
        /// IMotionObjectsFolder reporting HasCamTracks. ParentGuid and ProjectHandle are stored as
        /// soon as the folder type matches, even when the result later turns out false.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            var group = parentObject as ITrackGroupFolder;
            if (group != null)
            {
                ParentGuid = parentObject.MetaObject.ObjectGuid;
                ProjectHandle = parentObject.MetaObject.ProjectHandle;
                bool bFound = false;

                // Resolves the object manager through the component manager here, while the other
                // members use Common.ObjectManager.
                var manager = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IObjectManager>();

                IMetaObject myObj = manager.GetObjectToRead(ProjectHandle, ParentGuid);
                IMetaObject parent = manager.GetObjectToRead(ProjectHandle, myObj.ParentObjectGuid);

                if (parent.Object is IMotionObjectsFolder parentObj)
                {
                    bFound = parentObj.HasCamTracks;
                }
                return bFound;
            }
            return false;
        }

        #endregion

        #region IObjectFactory Members

        /// <summary>
        /// Both are assigned only in AcceptsParentObject and stay at Guid.Empty and 0 until it
        /// accepts an ITrackGroupFolder.
        /// </summary>
        private Guid ParentGuid { get; set; }
        private Int32 ProjectHandle { get; set; }

        public Guid Namespace { get { return Guid.Empty; } }
        public String Name { get { return Resources.TrackGroupTypeName; } }
        public String Description { get { return Resources.TrackGroupDesc; } }
        public Icon SmallIcon { get { return Resources.TrackGroup_16x16; } }
        public Icon LargeIcon { get { return Resources.TrackGroup_16x16; } }

        /// <summary>
        /// Every read rebuilds the wizard's contents from the grandparent motion objects folder.
        /// Regular tracks are added first, then tappet tracks, all in one list, and the master
        /// position choices come from the cam references in the profile reference folder.
        /// </summary>
        public Control WizardPage
        {
            get
            {
                List<IMetaObject> selectedTracks = new List<IMetaObject>();

                IMetaObject myObj = Common.ObjectManager.GetObjectToRead(ProjectHandle, ParentGuid);
                IMetaObject parent = Common.ObjectManager.GetObjectToRead(ProjectHandle, myObj.ParentObjectGuid);
                var groupAndTrackFolder = parent.Object as IMotionObjectsFolder;
                var camTracks = groupAndTrackFolder.GetTrackGuids(TrackType.RegularTrack);
                
                // Clearing before SetTrackObjects keeps repeated reads of this property from
                // piling up track entries.
                _wizard.ClearTrackControl();
                
                foreach (var camTrackGuid in camTracks)
                {
                    IMetaObject mo = Common.ObjectManager.GetObjectToRead(ProjectHandle, camTrackGuid);
                    selectedTracks.Add(mo);
                }
                
                var tappetTracks = groupAndTrackFolder.GetTrackGuids(TrackType.TappetTrack);
                
                foreach (var tappetTrackGuid in tappetTracks)
                {
                    IMetaObject mo = Common.ObjectManager.GetObjectToRead(ProjectHandle, tappetTrackGuid);
                    selectedTracks.Add(mo);
                }
                
                _wizard.SetTrackObjects(selectedTracks);

                //Find profile reference folder
                var camRefNames = new List<string>();
                IMetaObject profileRefFolder = FindProfileReferenceFolder();

                // Without a profile reference folder, the master position selection becomes an
                // empty array.
                if (profileRefFolder != null)
                {
                    foreach (var objGuid in profileRefFolder.SubObjectGuids)
                    {
                        IMetaObject refCamFolder = Common.ObjectManager.GetObjectToRead(ProjectHandle, objGuid);
                        if (refCamFolder != null)
                        {
                            // Only ICamRef children contribute names, and any other child object
                            // is skipped.
                            if (refCamFolder.Object is ICamRef refCam)
                            {
                                camRefNames.Add(refCam.Name);
                            }
                        }
                    }
                }

                _wizard.MasterPositionSourcesSelection = camRefNames.ToArray();

                return _wizard;
            }
        }

        /// <summary>
        /// Searches the children of the parent folder's parent, which are the track group folder
        /// and its siblings, and returns the first one holding an IProfileReferenceFolder. Returns
        /// null if the stored parent cannot be read or no such child exists.
        /// </summary>
        private IMetaObject FindProfileReferenceFolder()
        {
            IMetaObject myObj = Common.ObjectManager.GetObjectToRead(ProjectHandle, ParentGuid);
            if (myObj != null)
            {
                IMetaObject parent = Common.ObjectManager.GetObjectToRead(ProjectHandle, myObj.ParentObjectGuid);

                foreach (var subObj in parent.SubObjectGuids)
                {
                    IMetaObject iSubObj = Common.ObjectManager.GetObjectToRead(ProjectHandle, subObj);
                    if (iSubObj != null)
                    {
                        if (iSubObj.Object is IProfileReferenceFolder)
                        {
                            return iSubObj;
                        }
                    }
                }
            }
            return null;
        }

        public Control ObjectNameControl { get { return _wizard.MotionProjectName; } }
        /// <summary>
        /// Produces a name unique within the application, built from the base "TrackGroup" under
        /// the stored parent.
        /// </summary>
        public String ObjectBaseName { get { return Common.FindApplicationUniqueObjectName(ProjectHandle, ParentGuid, "TrackGroup"); } }
        public Type ObjectType { get { return typeof(TrackGroup); } }
        /// <summary>
        /// Track groups declare no embedded object types.
        /// </summary>
        public Type[] EmbeddedObjectTypes { get { return null; } }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Dispose the specialized control
        /// </summary>
        /// <param name="disposing">
        /// True if it is called from Dispose,
        /// False if it was called for destructor.
        /// </param>
        /// <remarks>
        /// This code added to correctly implement the disposable pattern.
        /// </remarks>
        protected virtual void Dispose(bool disposing)
        {
            // The wizard is disposed only on the first call that has disposing set to true. The
            // disposed flag is set afterward in every case.
            if (!disposed)
            {
                if (disposing)
                {
                    _wizard.Dispose();
                }
            }
            disposed = true;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <remarks>
        /// This code added to correctly implement the disposable pattern.
        /// </remarks>
        public void Dispose()
        {
            Dispose(true);
            // Tells the garbage collector it does not need to finalize this object, because its
            // resources have already been released.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
