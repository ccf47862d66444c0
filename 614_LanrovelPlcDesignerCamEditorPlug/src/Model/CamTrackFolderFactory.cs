/*
 * Factory that creates the cam track folder beneath a profile data folder. Both Create overloads
 * return a new empty folder, and ObjectCreated does no follow-up work. The wizard page is shown
 * read-only, and the proposed name is the folder's fixed name.
 */
namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Model
{
    #region Using Directives

    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using global::PELTELOR.ElreVia.Core.Components;
    using global::PELTELOR.ElreVia.Core.Objects;
    using Lanrovel.PlcDesigner.CamEditor.Plugin.Wizard;

    #endregion

    [TypeGuid("{C570C9C0-23AB-4060-B64F-452A70451A48}")]
    public class CamTrackFolderFactory : IObjectFactory
    {
        /// <summary>
        /// Read-only page; its NameTextBox is the name control handed to the host.
        /// </summary>
        private readonly MotionObjectsFolderAddWizardPage _wizard = new MotionObjectsFolderAddWizardPage
                                                                  {
                                                                      Readonly = true
                                                                  };

        public IObject Create()
        {
            return new CamTrackFolder();
        }

        public void ObjectCreated(Int32 nProjectHandle, Guid guidObject)
        {
        }

        public IObject Create(string[] stBatchArguments)
        {
            return new CamTrackFolder();
        }

        /// <summary>
        /// Rejects a null parent and any parent that already has a CamTrackFolder child, then
        /// accepts only a ProfileDataFolder. A parent without a MetaObject skips the duplicate
        /// check.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            if (parentObject == null)
            {
                return false;
            }

            if (parentObject.MetaObject != null)
            {
                foreach (Guid guid in parentObject.MetaObject.SubObjectGuids)
                {
                    IMetaObject obj = Common.ObjectManager.GetObjectToRead(parentObject.MetaObject.ProjectHandle, guid);
                    if (obj != null && obj.Object != null && obj.Object.GetType() == typeof(CamTrackFolder))
                    {
                        return false;
                    }
                }
            }

            return parentObject is ProfileDataFolder;
        }

        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        public string Name
        {
            get { return Resources.CamTrackFolderTypeName; }
        }

        public string Description
        {
            get { return Resources.CamTrackFolderDesc; }
        }

        public Icon SmallIcon
        {
            get { return Resources.Directory_closed_16x16; }
        }

        public Icon LargeIcon
        {
            get { return Resources.Directory_closed_16x16; }
        }

        public Control WizardPage
        {
            get { return _wizard; }
        }

        public Control ObjectNameControl
        {
            get { return _wizard.NameTextBox; }
        }

        public string ObjectBaseName
        {
            // Must match CamTrackFolder.CheckName, which accepts only this name.
            get { return CamTrackFolder.FolderInstanceName; }
        }

        public Type ObjectType
        {
            get { return typeof(CamTrackFolder); }
        }

        public Type[] EmbeddedObjectTypes
        {
            get { return null; }
        }

        public static Guid TypeGuid
        {
            get { return ((TypeGuidAttribute) (Attribute.GetCustomAttribute(typeof (CamTrackFolderFactory), typeof (TypeGuidAttribute), false))).Guid; }
        }
    }
}
