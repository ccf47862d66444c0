/*
 * Adds tappet tracks through a wizard page, and can also add a matching tappet reference. The
 * wizard page is built once per factory instance and is read at two points. First, Create() checks
 * the entered names and ranges. Later, ObjectCreated() copies the same values into the stored
 * track and, if asked, into the new reference. AcceptsParentObject() records ParentGuid and
 * ProjectHandle, and WizardPage, ObjectBaseName, Create() and FindProfileReferenceFolder() all
 * read those values. So AcceptsParentObject() must succeed on an ITappetTrackFolder before any of
 * them is used.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Lanrovel.PlcDesigner.CamEditor.Contracts;
using Lanrovel.PlcDesigner.CamEditor.Plugin.Wizard;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Model
{
    [TypeGuid("{589E78CF-D56A-4D19-BBE7-ACEC2663C7B1}")]
    public class TappetTrackFactory : IObjectFactory
    {
        #region Fields

        /// <summary>
        /// One wizard page is shared by every call on this factory. Values typed into it are read
        /// in Create() and then again in ObjectCreated(), so both calls see the same input.
        /// </summary>
        private readonly TappetTrackAddWizardPage _wizard = new TappetTrackAddWizardPage
                                                            {
                                                                IsTappetRefAssistantPanelVisible = true,
                                                                IsNameFieldVisible = true
                                                            };

        #endregion Fields

        #region IObjectFactory Members

        /// <summary>
        ///     Create tappet track
        /// If there wasn't possible to create useful tappet track it will return null
        /// 		<see cref="IObjectFactory.Create()" />
        /// </summary>
        public IObject Create()
        {
            // IsUsed is set only by the WizardPage getter. If the page was never fetched, every
            // check below is skipped and a plain TappetTrack is returned.
            if (_wizard.IsUsed)
            {
                // The track name must be unique among ITappetTrack objects of the device above
                // ParentGuid. If it is not, creation stops with an exception instead of returning
                // null.
                if (!Common.IsDeviceUniqueObjectName(ProjectHandle, Common.GetParentDeviceObject(ProjectHandle, ParentGuid).MetaObject.ObjectGuid, _wizard.MotionTappetTrackName.Text, typeof(ITappetTrack)))
                {
                    throw new ObjectNameNotUniqueException(ProjectHandle, Guid.NewGuid(), _wizard.MotionTappetTrackName.Text);
                }

                if (_wizard.IsCreateTappetRefActive)
                {
                    // This starts as the result of the identifier check. The loop below can only
                    // turn it false, never true.
                    var hasValidTappetRefName = Common.IsValidIdentifier(_wizard.TappetRefName);
                    var motionDataContainer = Common.GetMotionDataContainer(ProjectHandle, ParentGuid);
                    // Every object in the project with the requested reference name is read, and
                    // unreadable entries are skipped. The name counts as taken only if an
                    // ITappetRef or ICamRef with that name sits in the same motion data container
                    // as the new track.
                    foreach (var obj in Common.ObjectManager.GetAllObjects(ProjectHandle, _wizard.TappetRefName).Select(g => Common.ObjectManager.GetObjectToRead(ProjectHandle, g)).Where(o => o != null && o.Object != null))
                    {
                        if (obj.Object is ITappetRef || obj.Object is ICamRef)
                        {
                            if (Common.GetMotionDataContainer(obj.ProjectHandle, obj.ObjectGuid).ObjectGuid == motionDataContainer.ObjectGuid)
                            {
                                hasValidTappetRefName = false;
                                break;
                            }
                        }
                    }
                    if (!hasValidTappetRefName)
                    {
                        throw new ObjectNameNotUniqueException(ProjectHandle, Guid.NewGuid(), _wizard.TappetRefName);
                    }
                }

                // A failed range check returns null rather than throwing. For example, XMinRange
                // 10 with XMaxRange 10 fails because maxX <= minX, and so does a NaN from an empty
                // field.
                var maxX = _wizard.XMaxRange;
                var minX = _wizard.XMinRange;
                var referenceVelocity = _wizard.ReferenceVelocity;
                var maxTappets = _wizard.MaxTappets;

                if (Double.IsNaN(maxX) || Double.IsNaN(minX) || maxX <= minX)
                {
                    return null;
                }

                if (maxX > 100000d || minX < -100000d)
                {
                    return null;
                }

                // Zero tappets is allowed; the accepted range is 0 through 10000 inclusive.
                if (maxTappets < 0 || maxTappets > 10000)
                {
                    return null;
                }

                // The lower bound is exclusive, so 0.1 itself is rejected and 0.11 is accepted.
                // The upper bound 50000 is accepted.
                if (Double.IsNaN(referenceVelocity) || referenceVelocity <= 0.1 || referenceVelocity > 50000d)
                {
                    return null;
                }
            }

            return new TappetTrack();
        }

        /// <summary>
        ///     Called after tappet track created
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="guidObject"></param>
        public void ObjectCreated(Int32 nProjectHandle, Guid guidObject)
        {
            // The new track is opened for modification and filled from the same wizard values that
            // Create() checked.
            var tappetTrackObj = Common.ObjectManager.GetObjectToModify(nProjectHandle, guidObject);
            // This stays Guid.Empty unless the track is found and committed. Whatever it holds is
            // later stored in the reference's TappetTrackGuid.
            var tappetTrackGuid = new Guid();
            if (tappetTrackObj != null)
            {
                try
                {
                    var tappetTrack = tappetTrackObj.Object as ITappetTrack;
                    if (tappetTrack == null)
                    {
                        return;
                    }

                    tappetTrack.XMinRange = _wizard.XMinRange;
                    tappetTrack.XMaxRange = _wizard.XMaxRange;
                    tappetTrack.XUnit = _wizard.XUnit;
                    tappetTrack.MaxTappets = _wizard.MaxTappets;
                    tappetTrack.ReferenceVelocity = _wizard.ReferenceVelocity;
                    tappetTrack.MasterXPositionVariableName = String.Empty;
                    tappetTrackGuid = tappetTrack.MetaObject.ObjectGuid;
                    // The finally block hands the object back with false whenever it is still
                    // flagged IsToModify. That way an early return or an exception does not leave
                    // it open for modification.
                    Common.ObjectManager.SetObject(tappetTrack.MetaObject, true, this);
                }
                finally
                {
                    if (tappetTrackObj.IsToModify)
                    {
                        Common.ObjectManager.SetObject(tappetTrackObj, false, this);
                    }
                }
            }


            // Everything from here on builds the optional tappet reference. Any missing piece (no
            // folder, no factory, rejected parent, null object) ends the method quietly without an
            // error.
            if (_wizard.IsCreateTappetRefActive.Equals(false))
            {
                return;
            }

            var profileReferenceFolder = FindProfileReferenceFolder();
            if (profileReferenceFolder == null)
            {
                return;
            }

            var parentObject = profileReferenceFolder.Object as IProfileReferenceFolder;
            if (parentObject == null)
            {
                return;
            }

            // Creates the IObjectFactory identified by this GUID. It is then asked whether it
            // accepts the profile reference folder as parent before anything is created.
            var tappetRefClass = ComponentManager.Singleton.CreateInstance<IObjectFactory>(new Guid("{6BE3D4F5-ED8D-4172-9B78-E88AE430473B}"));
            if (tappetRefClass == null || !tappetRefClass.AcceptsParentObject(parentObject))
            {
                return;
            }

            // The track name is passed as the batch argument. The reference's DefaultTrackfileName
            // is also set from it below.
            var tappetRef = tappetRefClass.Create(new[] { _wizard.MotionTappetTrackName.Text }) as ITappetRef;
            if (tappetRef == null)
            {
                return;
            }

            var tappetRefGuid = Guid.NewGuid();
            // The reference is added under the profile reference folder using the name the user
            // checked in Create(). It is then reopened for modification, because its properties
            // can only be set on the stored copy.
            var tappetRefObjectGuid = Common.ObjectManager.AddObject(nProjectHandle, profileReferenceFolder.ObjectGuid, tappetRefGuid, tappetRef, _wizard.TappetRefName, -1);
            var tappeRefEt = Common.ObjectManager.GetObjectToModify(nProjectHandle, tappetRefObjectGuid);
            if (tappeRefEt == null)
            {
                return;
            }

            try
            {
                tappetRef = tappeRefEt.Object as ITappetRef;
                if (tappetRef == null)
                {
                    return;
                }

                tappetRef.MaximumAmountOfTappets = _wizard.MaxTappets;
                tappetRef.IsReloadable = _wizard.IsReloadable;
                tappetRef.DefaultTrackfileName = _wizard.MotionTappetTrackName.Text;
                // This links the reference to the track committed above by the track's ObjectGuid.
                tappetRef.TappetTrackGuid = tappetTrackGuid;

                Common.ObjectManager.SetObject(tappetRef.MetaObject, true, this);
            }
            finally
            {
                if (tappeRefEt.IsToModify)
                {
                    Common.ObjectManager.SetObject(tappeRefEt, false, this);
                }
            }
        }

        /// <summary>
        /// Starts at the object at ParentGuid and goes up two parent levels. It then returns the
        /// first child of that object which is an IProfileReferenceFolder, or null if there is
        /// none. This decides whether the wizard offers to create a reference.
        /// </summary>
        private IMetaObject FindProfileReferenceFolder()
        {
            var parentObject = Common.ObjectManager.GetObjectToRead(ProjectHandle, ParentGuid);

            if (parentObject != null)
            {
                var containerObject = Common.ObjectManager.GetObjectToRead(ProjectHandle, parentObject.ParentObjectGuid);
                if (containerObject != null)
                {
                    var dataObject = Common.ObjectManager.GetObjectToRead(ProjectHandle, containerObject.ParentObjectGuid);
                    var subObjectGuids = dataObject.SubObjectGuids;
                    foreach (var metaObject in subObjectGuids.Select(g => Common.ObjectManager.GetObjectToRead(ProjectHandle, g)))
                    {
                        if (metaObject != null && metaObject.Object is IProfileReferenceFolder)
                        {
                            return metaObject;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        ///     Creates object by using parameters
        /// </summary>
        /// <param name="stBatchArguments">pass custom parameters in array</param>
        /// <returns></returns>
        public IObject Create(string[] stBatchArguments)
        {
            return new TappetTrack();
        }

        public Guid ParentGuid { get; set; }
        public int ProjectHandle { get; set; }

        /// <summary>
        /// Controls if factory accepts provided parent object
        /// </summary>
        /// <param name="parentObject"></param>
        /// <returns></returns>
        public bool AcceptsParentObject(IObject parentObject)
        {
            if (parentObject is ITappetTrackFolder)
            {
                ParentGuid = parentObject.MetaObject.ObjectGuid;
                ProjectHandle = parentObject.MetaObject.ProjectHandle;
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
            get { return Resources.TappetTrackTypeName; }
        }

        public string Description
        {
            get { return Resources.TappetTrackDesc; }
        }

        public Icon SmallIcon
        {
            get { return Resources.TappetTrack_16x16; }
        }

        public Icon LargeIcon
        {
            get { return Resources.TappetTrack_16x16; }
        }

        public Control WizardPage
        {
            get
            {
                // Each time the page is fetched, it is refreshed. The reference option is enabled
                // only if a profile reference folder exists, a unique reference name based on
                // "TappetRef" is filled in, and the page is marked as used so that Create() will
                // validate it.
                _wizard.IsCreateTappetRefEnabled = FindProfileReferenceFolder() != null;
                _wizard.TappetRefName = Common.FindApplicationUniqueObjectName(ProjectHandle, ParentGuid, "TappetRef");
                _wizard.IsUsed = true;
                return _wizard;
            }
        }

        public Control ObjectNameControl
        {
            get { return _wizard.MotionTappetTrackName; }
        }

        public string ObjectBaseName
        {
            // Proposes a track name based on "TappetTrack" that is unique among ITappetTrack
            // objects of the device.
            get { return Common.FindDeviceUniqueObjectName(ProjectHandle, ParentGuid, "TappetTrack", typeof(ITappetTrack)); }
        }

        public Type ObjectType
        {
            get { return typeof(TappetTrack); }
        }

        public Type[] EmbeddedObjectTypes
        {
            get { return null; }
        }

        #endregion IObjectFactory Members

        public static Guid TypeGuid
        {
            get
            {
                // Reads the TypeGuid attribute declared on this class, so the first entry of the
                // attribute list is always present.
                var oAttributes = typeof(TappetTrackFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false);
                var oAttr = (TypeGuidAttribute)oAttributes[0];
                return oAttr.Guid;
            }
        }
    }
}
