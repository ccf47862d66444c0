/*
 * Builds cam track objects for the project tree and, if the user asks for it, a cam reference
 * pointing at the new track. The host is expected to call AcceptsParentObject first, which records
 * ParentGuid and ProjectHandle. WizardPage then fills the shared wizard and marks it used. Create
 * checks the wizard input and returns an empty track, and ObjectCreated copies the wizard values
 * into the stored object and adds the reference. Create(string[]) is the batch path: it skips the
 * wizard and reads the name and file content from tagged arguments.
 */
namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Model
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using Lanrovel.PlcDesigner.CamEditor.Contracts;
    using Lanrovel.PlcDesigner.CamEditor.Plugin.Wizard;

    #endregion

    [TypeGuid("{2CC8C4A0-EE90-468D-ABA8-81819F243062}")]
    public class CamTrackFactory : IObjectFactory
    {
        /// <summary>
        /// Batch argument prefixes read by Create(string[]); the text after the tag is either
        /// base64 file content or the object name.
        /// </summary>
        private const string FileContentTag = "/FILECONTENT=";
        private const string NameTag = "/NAME=";
        /// <summary>
        /// One wizard page per factory, shared by WizardPage, Create, ObjectCreated and
        /// ObjectNameControl, so the values the user entered carry over from the dialog to object
        /// creation.
        /// </summary>
        private readonly CamTrackAddWizardPage _wizard = new CamTrackAddWizardPage
                                                             {
                                                                 IsCamRefAssistantPanelVisible
                                                                     = true,
                                                                 IsNameFieldVisible = true
                                                             };

        #region IObjectFactory Members

        /// <summary>
        /// Returns null if any wizard value is out of range, and throws if a name is taken or
        /// invalid. If the wizard was never shown, it returns a plain CamTrack with no checks.
        /// </summary>
        public IObject Create()
        {
            // IsUsed is set only by the WizardPage getter, so interactive creation is checked
            // while other callers skip these checks.
            if (_wizard.IsUsed)
            {
                // The track name must be unique among ICamTrack objects below the device that owns
                // the parent folder.
                if (!Common.IsDeviceUniqueObjectName(this.ProjectHandle,

                        Common.GetParentDeviceObject(this.ProjectHandle, this.ParentGuid).MetaObject.ObjectGuid,
                            _wizard.MotionTrackName.Text, typeof(ICamTrack)))
                {
                    throw new ObjectNameNotUniqueException(this.ProjectHandle, Guid.NewGuid(),
                        _wizard.MotionTrackName.Text);
                }

                if (_wizard.IsCreateCamRefActive)
                {
                    // The reference name is first checked for identifier syntax and then for
                    // clashes with existing references.
                    bool validName = Common.IsValidIdentifier(_wizard.CamRefName);
                    if (!validName)
                    {
                        throw new ObjectNameInvalidException(this.ProjectHandle, Guid.NewGuid(),
                                                             _wizard.CamRefName);
                    }

                    IMetaObject motionDataContainer = Common.GetMotionDataContainer(this.ProjectHandle,
                                                                                    this.ParentGuid);
                    // Looks up every object carrying the chosen reference name, reads each one,
                    // and drops those that cannot be read or have no object.
                    foreach (IMetaObject otherObject in Common.ObjectManager.GetAllObjects(this.ProjectHandle, _wizard.CamRefName).Select(g => Common.ObjectManager.GetObjectToRead(this.ProjectHandle, g)).Where(o => o != null && o.Object != null))
                    {
                        // A clash counts only for cam or tappet references in the same motion data
                        // container; a reference with the same name elsewhere in the project is
                        // allowed.
                        if (otherObject.Object is ITappetRef || otherObject.Object is ICamRef)
                        {
                            if (Common.GetMotionDataContainer(otherObject.ProjectHandle,
                                                              otherObject.ObjectGuid).ObjectGuid ==
                                motionDataContainer.ObjectGuid)
                            {
                                validName = false;
                                break;
                            }
                        }
                    }

                    if (!validName)
                    {
                        throw new ObjectNameNotUniqueException(this.ProjectHandle, Guid.NewGuid(), _wizard.CamRefName);
                    }
                }

                double xMaxRange = _wizard.XMaxRange;
                double xMinRange = _wizard.XMinRange;
                double yMinRange = _wizard.YMinRange;
                double yMaxRange = _wizard.YMaxRange;
                double referenceVelocity = _wizard.ReferenceVelocity;
                int maxSegment = _wizard.MaxSegments;
                int amountOfPoints = _wizard.AmountOfPoints;

                // The ranges must be real numbers with max strictly above min. For example, X from
                // 0 to 360 passes, while X from 360 to 360 or any NaN entry returns null.
                if (Double.IsNaN(xMaxRange)
                    || Double.IsNaN(xMinRange)
                    || Double.IsNaN(yMinRange)
                    || Double.IsNaN(yMaxRange)
                    || xMaxRange <= xMinRange
                    || yMaxRange <= yMinRange)
                {
                    return null;
                }

                // Both axes are limited to -100000..100000; an X maximum of 100001 returns null.
                if (xMaxRange > 100000 || yMaxRange > 100000 || xMinRange < -100000 || yMinRange < -100000)
                {
                    return null;
                }

                if (_wizard.DataModel == DataModel.CamContainer)
                {
                    // The segment count applies only to the container model and must lie in
                    // 1..10000.
                    if (maxSegment < 1 || maxSegment > 10000)
                    {
                        return null;
                    }
                }

                if (_wizard.DataModel == DataModel.CamPoints)
                {
                    // The point count applies only to the points model and must lie in 2..30000,
                    // so a curve has at least two points.
                    if (amountOfPoints < 2 || amountOfPoints > 30000)
                    {
                        return null;
                    }
                }

                // The reference velocity must be above 0.1 and at most 50000; exactly 0.1 is
                // rejected.
                if (Double.IsNaN(referenceVelocity) || referenceVelocity <= 0.1 || referenceVelocity > 50000)
                {
                    return null;
                }
            }

            // The track is returned empty; its settings are applied in ObjectCreated after the
            // host has stored it.
            return new CamTrack();
        }

        /// <summary>
        /// Called after the host has added the object returned by Create. It opens the stored
        /// object for modification, copies the wizard settings, commits them, and can then create
        /// the cam reference.
        /// </summary>
        public void ObjectCreated(Int32 nProjectHandle, Guid guidObject)
        {
            // Nothing is done if the object cannot be opened for modification.
            IMetaObject metaObject = Common.ObjectManager.GetObjectToModify(nProjectHandle, guidObject);
            if (metaObject == null)
            {
                return;
            }

            try
            {
                // Objects that are not a CamTrack are left unchanged; the finally block still
                // releases the modify handle.
                CamTrack camTrackObject = metaObject.Object as CamTrack;
                if (camTrackObject == null)
                {
                    return;
                }

                camTrackObject.XMinRange = _wizard.XMinRange;
                camTrackObject.XMaxRange = _wizard.XMaxRange;
                camTrackObject.XUnit = _wizard.XUnit;
                camTrackObject.YMinRange = _wizard.YMinRange;
                camTrackObject.YMaxRange = _wizard.YMaxRange;
                camTrackObject.YUnit = _wizard.YUnit;
                camTrackObject.DataModel = _wizard.DataModel;
                camTrackObject.ReferenceVelocity = _wizard.ReferenceVelocity;
                camTrackObject.MasterXPositionVariableName = _wizard.MasterXPositionVariableName;

                // In the points model the segment limit is pinned to 10000 and the point settings
                // come from the wizard. In the container model only the segment limit is taken
                // from the wizard.
                if (_wizard.DataModel == DataModel.CamPoints)
                {
                    camTrackObject.MaxSegments = 10000;
                    camTrackObject.AmountOfPoints = _wizard.AmountOfPoints;
                    camTrackObject.PointDistribution = _wizard.XAxisPointDistribution;
                }
                else
                {
                    camTrackObject.MaxSegments = _wizard.MaxSegments;
                }

                // Commits the track with true. The finally block releases it with false only if it
                // is still open for modification, so an exception above does not leave it open.
                Common.ObjectManager.SetObject(metaObject, true);

                ///>| Create a CamRef which points to the new CamTrack.
                if (_wizard.IsCreateCamRefActive)
                {
                    // The reference is created only if a profile reference folder is found in the
                    // motion data container; otherwise the option is skipped without notice.
                    IMetaObject foundfolder = this.FindProfileReferenceFolder();
                    if (foundfolder != null)
                    {
                        var cllFolder = foundfolder.Object as IProfileReferenceFolder;
                        if (cllFolder != null)
                        {
                            // The reference factory is resolved through the component manager by
                            // its type GUID, and it must accept the found folder as parent.
                            IObjectFactory objectFactory = ComponentManager.Singleton.CreateInstance
                                <IObjectFactory>(new Guid("{CACEDF1A-06CF-4658-805F-EAA2EBEDCBD6}"));
                            if (objectFactory != null && objectFactory.AcceptsParentObject(cllFolder))
                            {
                                // The track name is passed as the batch argument for the new
                                // reference.
                                var cllRef =
                                    objectFactory.Create(new[] {_wizard.MotionTrackName.Text}) as ICamRef;
                                if (cllRef != null)
                                {
                                    Guid guid = Guid.NewGuid();
                                    // Adds the reference under the folder with the wizard's
                                    // reference name. The returned GUID, not the one passed in, is
                                    // used to reopen it.
                                    Guid guid1 = Common.ObjectManager.AddObject(nProjectHandle,
                                                                                foundfolder.ObjectGuid,
                                                                                guid,
                                                                                cllRef,
                                                                                _wizard.CamRefName
                                                                                , -1);

                                    IMetaObject cllmetaObject =
                                        Common.ObjectManager.GetObjectToModify(nProjectHandle, guid1);
                                    if (cllmetaObject != null)
                                    {
                                        try
                                        {
                                            cllRef = cllmetaObject.Object as ICamRef;
                                            if (cllRef != null)
                                            {
                                                // The container model derives the point limit from
                                                // the segment count, and the points model derives
                                                // the segment limit from the point count, using the
                                                // helpers on Common.
                                                if (_wizard.DataModel == DataModel.CamContainer)
                                                {
                                                    cllRef.MaximumAmountOfSegments = _wizard.MaxSegments;
                                                    cllRef.MaximumAmountOfPoints =
                                                        Common.CalculateMaxPoints(_wizard.MaxSegments);
                                                }
                                                else
                                                {
                                                    cllRef.MaximumAmountOfPoints = _wizard.AmountOfPoints;
                                                    cllRef.MaximumAmountOfSegments =
                                                        Common.CalculateMaxSegments(_wizard.AmountOfPoints);
                                                }
                                                cllRef.IsReloadable = _wizard.CamRefReloadable;
                                                cllRef.DefaultTrackfileName = _wizard.MotionTrackName.Text;
                                                // Links the reference to the new track by its object
                                                // GUID, then reads the track back through that GUID
                                                // to copy its ranges.
                                                cllRef.CurveTrackGuid = camTrackObject.MetaObject.ObjectGuid;
                                                IMetaObject cllMetaObject =
                                                    Common.ObjectManager.GetObjectToRead(this.ProjectHandle,
                                                                                         cllRef.CurveTrackGuid);

                                                if (cllMetaObject != null)
                                                {
                                                    var track = cllMetaObject.Object as ICamTrack;

                                                    if (track != null)
                                                    {
                                                        // The reference stores the ranges as float, so the
                                                        // values are narrowed from double.
                                                        cllRef.XScaleActualRangeMin =
                                                            Convert.ToSingle(track.XMinRange);
                                                        cllRef.XScaleActualRangeMax =
                                                            Convert.ToSingle(track.XMaxRange);
                                                        cllRef.YScaleActualRangeMin =
                                                            Convert.ToSingle(track.YMinRange);
                                                        cllRef.YScaleActualRangeMax =
                                                            Convert.ToSingle(track.YMaxRange);
                                                    }
                                                }
                                                Common.ObjectManager.SetObject(cllmetaObject, true);
                                            }
                                        }

                                        finally
                                        {
                                            // Releases the reference if it was not committed;
                                            // cllmetaObject is non-null here because of the check
                                            // above.
                                            if (cllmetaObject.IsToModify)
                                            {
                                                Common.ObjectManager.SetObject(cllmetaObject, false);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                if (metaObject.IsToModify)
                {
                    Common.ObjectManager.SetObject(metaObject, false);
                }
            }
        }

        /// <summary>
        /// Walks up from the parent to its parent and then to that object's parent, taken as the
        /// motion data container. Returns the first child of that container that is a profile
        /// reference folder, or null if the first two lookups fail or no such child exists.
        /// </summary>
        private IMetaObject FindProfileReferenceFolder()
        {
            IMetaObject metaObject = Common.ObjectManager.GetObjectToRead(this.ProjectHandle,
                                                                          this.ParentGuid);
            if (metaObject != null)
            {
                IMetaObject motionFolder = Common.ObjectManager.GetObjectToRead(this.ProjectHandle,
                                                                                metaObject.ParentObjectGuid);
                if (motionFolder != null)
                {
                    IMetaObject motionDataContainer =
                        Common.ObjectManager.GetObjectToRead(this.ProjectHandle,
                                                             motionFolder.ParentObjectGuid);
                    foreach (Guid guid in motionDataContainer.SubObjectGuids)
                    {
                        IMetaObject obj =
                            Common.ObjectManager.GetObjectToRead(this.ProjectHandle, guid);
                        if (obj != null && obj.Object is IProfileReferenceFolder)
                        {
                            return obj;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Batch creation. With no arguments the track is returned uninitialized. Otherwise it
        /// starts with an empty byte array and a project-unique name based on CamTrack, and each
        /// tagged argument overrides these, with later arguments winning. For example, {
        /// "/NAME=Track1" } gives the name Track1 and empty content.
        /// </summary>
        public IObject Create(string[] stBatchArguments)
        {
            var onlineFile = new CamTrack();
            if (stBatchArguments.Length > 0)
            {
                var   content = new byte[0];
                string name = Common.FindUniqueObjectName(this.ProjectHandle, "CamTrack");
                // Arguments without a known tag are ignored.
                foreach (string argument in stBatchArguments)
                {
                    if (argument.StartsWith(CamTrackFactory.FileContentTag, StringComparison.CurrentCulture))
                    {
                        // The text after the tag must be valid base64; anything else makes
                        // Convert.FromBase64String throw a FormatException.
                        content = Convert.FromBase64String(argument.Remove(0, CamTrackFactory.FileContentTag.Length));
                    }
                    else if (argument.StartsWith(CamTrackFactory.NameTag, StringComparison.CurrentCulture))
                    {
                        name = argument.Remove(0, CamTrackFactory.NameTag.Length);
                    }
                }

                onlineFile.Initialize(name, content);
            }
            return onlineFile;
        }

        /// <summary>
        /// Set by AcceptsParentObject and read by Create, WizardPage and the folder lookup.
        /// </summary>
        public Guid ParentGuid { get; set; }

        public Int32 ProjectHandle { get; set; }

        /// <summary>
        /// Accepts only cam track folders. As a side effect, it stores the folder's GUID and
        /// project handle for the later calls.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            if (parentObject is ICamTrackFolder)
            {
                this.ParentGuid = parentObject.MetaObject.ObjectGuid;
                this.ProjectHandle = parentObject.MetaObject.ProjectHandle;
                return true;
            }

            return false;
        }

        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        public string Name
        {
            get { return Resources.CamTrackTypeName; }
        }

        public string Description
        {
            get { return Resources.CamTrackDesc; }
        }

        public Icon SmallIcon
        {
            get
            {
                return Resources.CamTrack_16x16;
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return Resources.CamTrack_16x16;
            }
        }

        /// <summary>
        /// Prepares the shared wizard each time it is fetched. It enables the reference option only
        /// if a profile reference folder is found, proposes a unique reference name, and lists the
        /// names of the cam references already in that folder as master position sources. Marking
        /// the wizard used turns on the checks in Create.
        /// </summary>
        public Control WizardPage
        {
            get
            {
                _wizard.IsCreateCamRefEnabled = this.FindProfileReferenceFolder() != null;
                _wizard.CamRefName = Common.FindApplicationUniqueObjectName(this.ProjectHandle, this.ParentGuid,
                                                                              "CamRef");

                var           allExistingMasterSourcesSelection = new List<string>();
                IMetaObject foundfolder = this.FindProfileReferenceFolder();
                if (foundfolder != null)
                {
                    foreach (Guid guid in foundfolder.SubObjectGuids)
                    {
                        IMetaObject otherObject = Common.ObjectManager.GetObjectToRead(this.ProjectHandle,
                                                                          guid);
                        if (otherObject != null)
                        {
                            var obj = otherObject.Object as ICamRef;
                            if (obj != null)
                            {
                                allExistingMasterSourcesSelection.Add(obj.Name);
                            }
                        }
                    }
                }
                _wizard.MasterPositionSourcesSelection = allExistingMasterSourcesSelection.ToArray();
                _wizard.IsUsed = true;
                return _wizard;
            }
        }

        /// <summary>
        /// The wizard's track name box, whose text Create checks for uniqueness and ObjectCreated
        /// passes to the reference.
        /// </summary>
        public Control ObjectNameControl
        {
            get
            {
                return _wizard.MotionTrackName;
            }
        }

        /// <summary>
        /// Proposes a name based on CamTrack that is unique among ICamTrack objects below the
        /// parent's device.
        /// </summary>
        public string ObjectBaseName
        {
            get
            {
                return Common.FindDeviceUniqueObjectName(ProjectHandle, ParentGuid, "CamTrack", typeof(ICamTrack));
            }
        }

        public Type ObjectType
        {
            get { return typeof(CamTrack); }
        }

        public Type[] EmbeddedObjectTypes
        {
            get { return null; }
        }

        /// <summary>
        /// Reads the GUID from the TypeGuid attribute on this class.
        /// </summary>
        public static Guid TypeGuid
        {
            get { return ((TypeGuidAttribute)(Attribute.GetCustomAttribute(typeof(CamTrackFactory), typeof(TypeGuidAttribute), false))).Guid; }
        }

        #endregion
    }
}
