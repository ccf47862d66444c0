/*
 * Creates ProfileReferenceFolder objects. Unlike the profile data folder factory it adds no child
 * objects, so ObjectCreated does nothing. AcceptsParentObject allows one such folder per
 * MotionObjectsFolder parent. The shared read-only wizard page supplies both the wizard control
 * and the name box.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System.Windows.Forms;
using System.Drawing;

using Lanrovel.PlcDesigner.CamEditor.Plugin.Wizard;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Model
{
    #region Class ProfileReferenceFolderFactory
    /// <summary>
    /// Factory creating <see cref="ProfileReferenceFolder"/> objects.
    /// </summary>
    [TypeGuid("{FCCD5037-FDEB-4b18-ACAA-7A553CF87ECA}")]
    public class ProfileReferenceFolderFactory : IObjectFactory
    {
        /// <summary>
        /// One read-only page per factory instance; ObjectNameControl hands out this page's
        /// NameTextBox.
        /// </summary>
        private readonly MotionObjectsFolderAddWizardPage wizard = new MotionObjectsFolderAddWizardPage() { Readonly = true };

        public IObject Create()
        {
            return new ProfileReferenceFolder();
        }

        /// <summary>
        /// There is nothing to add after creation, so the new folder starts empty.
        /// </summary>
        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
        }

        /// <summary>
        /// The batch arguments are ignored and a plain folder is returned.
        /// </summary>
        public IObject Create(string[] stBatchArguments)
        {
            return new ProfileReferenceFolder();
        }

        /// <summary>
        /// Rejects null first. It then rejects a parent that already holds a
        /// ProfileReferenceFolder, matching the exact type. Finally it requires the concrete
        /// MotionObjectsFolder class rather than an interface. The duplicate scan is skipped when
        /// the parent has no meta object.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            if (parentObject == null)
            {
                return false;
            }

            if (parentObject.MetaObject != null)
            {
                foreach (Guid subObjectGuid in parentObject.MetaObject.SubObjectGuids)
                {
                    IMetaObject existing = Common.ObjectManager.GetObjectToRead(parentObject.MetaObject.ProjectHandle, subObjectGuid);
                    if ((existing != null) && (existing.Object != null) && (existing.Object.GetType() == typeof(ProfileReferenceFolder)))
                    {
                        return false;
                    }
                }
            }
            return parentObject is MotionObjectsFolder;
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
                return Resources.ProfileReferenceFolderTypeName;
            }
        }

        public string Description
        {
            get
            {
                return Resources.ProfileReferenceFolderDesc;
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
                // This is the same text as ProfileReferenceFolder.FolderInstanceName.
                return "ProfileReference";
            }
        }

        public Type ObjectType
        {
            get
            {
                return typeof(ProfileReferenceFolder);
            }
        }

        public Type[] EmbeddedObjectTypes
        {
            get
            {
                // Returns null rather than an empty array, since this folder has no embedded
                // object types.
                return null;
            }
        }

        public static Guid TypeGuid
        {
            get
            {
                // Reads the GUID from this class's TypeGuid attribute; the [0] index depends on
                // that attribute being present.
                TypeGuidAttribute attribute = (TypeGuidAttribute)typeof(ProfileReferenceFolderFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0];
                return attribute.Guid;
            }
        }
    }
    #endregion
}
