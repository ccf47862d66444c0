/*
 * Creates ProfileDataFolder objects and, once the host has stored a new folder, fills it with two
 * child folders named CamTracks and TappetTracks. Each child is built by its own factory, which is
 * looked up by type GUID. The parent check allows at most one ProfileDataFolder under any
 * IMotionObjectsFolder. A single read-only wizard page serves as both the wizard control and the
 * source of the name box.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

using Lanrovel.PlcDesigner.CamEditor.Contracts;
using Lanrovel.PlcDesigner.CamEditor.Plugin.Wizard;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Model
{
    #region Class ProfileDataFolderFactory
    /// <summary>
    /// Factory creating <see cref="ProfileDataFolder"/> objects together with their
    /// cam track and tappet track sub folders.
    /// </summary>
    [TypeGuid("{AA7F1977-2378-45BA-A917-08F2E83A2F07}")]
    public class ProfileDataFolderFactory : IObjectFactory
    {
        /// <summary>
        /// One read-only page per factory instance: WizardPage returns it and ObjectNameControl
        /// returns its NameTextBox, so both properties belong to the same control tree.
        /// </summary>
        private readonly MotionObjectsFolderAddWizardPage wizard = new MotionObjectsFolderAddWizardPage() { Readonly = true };

        /// <summary>
        /// Returns a new folder with no children; they are added later in ObjectCreated, once the
        /// folder has a project handle and a GUID.
        /// </summary>
        public IObject Create()
        {
            return new ProfileDataFolder();
        }

        /// <summary>
        /// guidObject is the GUID of the folder just created, and it becomes the parent of both
        /// child folders.
        /// </summary>
        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
            // The child factories are resolved through the component manager by their TypeGuid
            // properties instead of being constructed directly.
            IObjectFactory camTrackFolderFactory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(CamTrackFolderFactory.TypeGuid);
            IObjectFactory tappetTrackFolderFactory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(TappetTrackFolderFactory.TypeGuid);

            IObject camTrackFolder = camTrackFolderFactory.Create();
            // Each child is added under the new folder with a fresh GUID and a fixed name before
            // its factory's ObjectCreated runs, because that call needs the GUID returned by
            // AddObject. CamTracks passes 0 and TappetTracks passes 1 as the last argument.
            Guid camTrackFolderGuid = Common.ObjectManager.AddObject(nProjectHandle, guidObject, Guid.NewGuid(), camTrackFolder, "CamTracks", 0);
            camTrackFolderFactory.ObjectCreated(nProjectHandle, camTrackFolderGuid);
            // Afterwards the in-memory child is linked to its stored entry by assigning the meta
            // object read back from the manager.
            camTrackFolder.MetaObject = Common.ObjectManager.GetObjectToRead(nProjectHandle, camTrackFolderGuid);

            IObject tappetTrackFolder = tappetTrackFolderFactory.Create();
            Guid tappetTrackFolderGuid = Common.ObjectManager.AddObject(nProjectHandle, guidObject, Guid.NewGuid(), tappetTrackFolder, "TappetTracks", 1);
            tappetTrackFolderFactory.ObjectCreated(nProjectHandle, tappetTrackFolderGuid);
            tappetTrackFolder.MetaObject = Common.ObjectManager.GetObjectToRead(nProjectHandle, tappetTrackFolderGuid);
        }

        /// <summary>
        /// The batch arguments are ignored, so the result is the same as Create().
        /// </summary>
        public IObject Create(string[] stBatchArguments)
        {
            return new ProfileDataFolder();
        }

        /// <summary>
        /// Rejects null and any parent that is not an IMotionObjectsFolder. It also rejects a
        /// parent that already holds a ProfileDataFolder; the type comparison is exact, so
        /// subclasses do not count. A parent without a meta object skips the duplicate scan and is
        /// accepted.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            if (parentObject == null)
            {
                return false;
            }

            if (!(parentObject is IMotionObjectsFolder))
            {
                return false;
            }

            if (parentObject.MetaObject != null)
            {
                foreach (Guid subObjectGuid in parentObject.MetaObject.SubObjectGuids)
                {
                    IMetaObject existing = Common.ObjectManager.GetObjectToRead(parentObject.MetaObject.ProjectHandle, subObjectGuid);
                    if ((existing != null) && (existing.Object != null) && (existing.Object.GetType() == typeof(ProfileDataFolder)))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public Guid Namespace
        {
            get
            {
                return Guid.Empty;
            }
        }

        public string Name
        {
            get
            {
                return Resources.ProfileDataFolderTypeName;
            }
        }

        public string Description
        {
            get
            {
                return Resources.ProfileDataFolderDesc;
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return Resources.Directory_closed_16x16;
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return Resources.Directory_closed_16x16;
            }
        }

        public Control WizardPage
        {
            get
            {
                return wizard;
            }
        }

        public Control ObjectNameControl
        {
            get
            {
                return wizard.NameTextBox;
            }
        }

        public string ObjectBaseName
        {
            get
            {
                return "ProfileData";
            }
        }

        public Type ObjectType
        {
            get
            {
                return typeof(ProfileDataFolder);
            }
        }

        public Type[] EmbeddedObjectTypes
        {
            get
            {
                return null;
            }
        }

        public static Guid TypeGuid
        {
            get
            {
                // Reads the GUID from this class's own TypeGuid attribute, so the value is
                // declared in one place; the [0] index depends on that attribute being present.
                TypeGuidAttribute attribute = (TypeGuidAttribute)typeof(ProfileDataFolderFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0];
                return attribute.Guid;
            }
        }
    }
    #endregion
}
