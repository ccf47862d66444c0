using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Lanrovel.PlcDesigner.CamEditor.Contracts;
using TrackType = Lanrovel.Motion.Contracts.EditorFacade.TrackType;
using Lanrovel.PlcDesigner.CamEditor.Plugin.Wizard;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Model
{
    /// <summary>
    /// The factory to create new TappetRef objects.
    /// </summary>
    [TypeGuidAttribute("{6BE3D4F5-ED8D-4172-9B78-E88AE430473B}")]
    public class TappetRefFactory : IObjectFactory
    {
        /// <summary>
        /// Creation stops with an exception when the typed name is already used by another
        /// ITappetRef in the same application, so the wizard can report it before any object
        /// exists.
        /// </summary>
        public IObject Create()
        {
            if (!Common.IsApplicationUniqueObjectName(ProjectHandle,
                                                      Common.FindParentApplication(ProjectHandle, ParentGuid).ObjectGuid,
                                                      _wizard.MotionTappetRefName.Text, typeof(ITappetRef)))
            {
                throw new ObjectNameNotUniqueException(ProjectHandle, Guid.NewGuid(), _wizard.MotionTappetRefName.Text);
            }

            // Without a selected track file name no reference is built and null is returned to the
            // caller.
            if (string.IsNullOrEmpty(_wizard.DefaultTappetTrackFileName))
            {
                return null;
            }

            return new TappetRef();
        }

        /// <summary>
        /// Runs after the platform has added the new object; the wizard's choices are copied in
        /// here because Create only returns an empty TappetRef.
        /// </summary>
        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
            IObjectManager om = Common.ObjectManager;
            IMetaObject mo = om.GetObjectToModify(nProjectHandle, guidObject);
            if (mo != null)
            {
                try
                {
                    if (mo.Object is ITappetRef tappetRef)
                    {
                        // The tappet count is kept at one or more; a wizard value of 0 or below
                        // becomes 1.
                        tappetRef.MaximumAmountOfTappets = _wizard.MaxTappets < 1 ? 1 : _wizard.MaxTappets;
                        tappetRef.DefaultTrackfileName = _wizard.DefaultTappetTrackFileName;
                        tappetRef.TappetTrackGuid = _wizard.SelectedTappetGuid;

                        // The range is read from the chosen track so the reference starts with the
                        // same X axis, for example 0 to 360 for a new track.
                        IMetaObject iTappetMetaObject = Common.ObjectManager.GetObjectToRead(ProjectHandle, tappetRef.TappetTrackGuid);
                        if (iTappetMetaObject != null)
                        {
                            if (iTappetMetaObject.Object is ITappetTrack tappetTrack)
                            {
                                // The track keeps its range as double while the reference holds
                                // float, so precision beyond float is lost here.
                                tappetRef.XScaleActualRangeMin = Convert.ToSingle(tappetTrack.XMinRange);
                                tappetRef.XScaleActualRangeMax = Convert.ToSingle(tappetTrack.XMaxRange);
                            }
                        }

                        // Commits the changed reference and releases the modify lock.
                        om.SetObject(tappetRef.MetaObject, true, this);
                    }
                }
                finally
                {
                    // Releases the lock on every path, including exceptions, if the commit above
                    // has not already done so.
                    if (mo.IsToModify)
                    {
                        Common.ObjectManager.SetObject(mo, false, this);
                    }
                }
            }
        }

        /// <summary>
        /// Batch creation has no wizard, so neither name nor track selection is checked and no
        /// wizard values are copied.
        /// </summary>
        public IObject Create(string[] stBatchArguments)
        {
            // Under BatchBuilt it's not possible to check the TappetTrack, so don't check it
            return new TappetRef();
        }

        /// <summary>
        /// Return true if given parent object type matches object create by this factory.
        /// </summary>
        /// <param name="parentObject">Reference to parent object</param>
        /// <returns>True if the object type is accepted by this object.</returns>
        public bool AcceptsParentObject(IObject parentObject)
        {
            // ParentGuid and ProjectHandle are stored here as a side effect; Create, WizardPage
            // and ObjectBaseName all rely on this call having come first.
            if (parentObject is IProfileReferenceFolder)
            {
                ParentGuid = parentObject.MetaObject.ObjectGuid;
                ProjectHandle = parentObject.MetaObject.ProjectHandle;

                var om = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IObjectManager>();

                if (om != null)
                {
                    IMetaObject metaObject = om.GetObjectToRead(ProjectHandle, ParentGuid);
                    var motionObjectFolder =
                        om.GetObjectToRead(ProjectHandle, metaObject.ParentObjectGuid).Object as
                            IMotionObjectsFolder;

                    // Only offered when the motion objects folder above the reference folder
                    // reports tappet tracks.
                    if (motionObjectFolder != null && motionObjectFolder.HasTappetTracks)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private Guid ParentGuid { get; set; }

        private int ProjectHandle { get; set; }

        #region IObjectFactory Members

        /// <summary>
        /// Gets the guid for namespace - not used.
        /// </summary>
        public Guid Namespace { get { return Guid.Empty; } }

        /// <summary>
        /// Gets the name of the new object.
        /// </summary>
        public string Name { get { return "TappetRef"; } }

        /// <summary>
        /// The description of the object.
        /// </summary>
        public string Description { get { return Resources.TappetRefDesc; } }

        /// <summary>
        /// Gets the image of the icon.
        /// </summary>
        public System.Drawing.Icon SmallIcon { get { return Resources.TappetRef_16x16; } }

        /// <summary>
        /// Gets the image of the icon.
        /// </summary>
        public System.Drawing.Icon LargeIcon { get { return Resources.TappetRef_16x16; } }

        /// <summary>
        /// Gets the general wizard page for the object.
        /// </summary>
        public Control WizardPage {
            // The track list is rebuilt each time the page is fetched, so tracks added or removed
            // since the last call are shown.
            get {
                IObjectManager om = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IObjectManager>();
                IMetaObject iMetaObject = om.GetObjectToRead(ProjectHandle, ParentGuid);
                var motionProfileFolder = om.GetObjectToRead(ProjectHandle, iMetaObject.ParentObjectGuid).Object as IMotionObjectsFolder;

                Guid[] guids = motionProfileFolder.GetTrackGuids(TrackType.Tappet);
                
                // Cleared first so repeated fetches do not list the same track twice.
                _wizard.ClearTappetTrackControl();

                foreach (Guid guid in guids)
                {
                    IMetaObject iTappetMetaObject = om.GetObjectToRead(ProjectHandle, guid);
                    _wizard.SetTrackInfo(iTappetMetaObject);
                }

                return _wizard;
            }
        }

        /// <summary>
        /// Gets the wizard page for entering the name of the object. May be null.
        /// </summary>
        public Control ObjectNameControl {
            get { return _wizard.MotionTappetRefName; }
        }

        /// <summary>
        /// Gets the base object name for the new name proposal for new object. May be null.
        /// </summary>
        public string ObjectBaseName {
            // Proposes a name based on "TappetRef" that is unique within the application.
            get { return Common.FindApplicationUniqueObjectName(ProjectHandle, ParentGuid, "TappetRef"); }
        }

        /// <summary>
        /// Gets the type of the object that is built by this factory.
        /// </summary>
        public Type ObjectType { get { return typeof(TappetRef); } }

        /// <summary>
        /// Gets the embedded types of the object that is built by this factory.
        /// </summary>
        public Type[] EmbeddedObjectTypes { get { return null; } }

        #endregion

        // The object which is generated by the wizard which belongs to this factory
        private readonly TappetRefAddWizardPage _wizard = new TappetRefAddWizardPage
                                                          {
                                                              IsNameFieldVisible = true
                                                          };
    }
}
