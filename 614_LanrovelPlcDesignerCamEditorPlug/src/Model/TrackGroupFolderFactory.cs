/*
 * Supplies the factory that creates track group folder objects and decides where one may be added
 * in the project tree. Placement is checked by AcceptsParentObject, and both Create overloads
 * return a new, empty folder. Display text and icons come from resources, and the base name is
 * fixed. A single read-only wizard page serves as the wizard page, and its name text box serves as
 * the name control.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Lanrovel.PlcDesigner.CamEditor.Plugin.Wizard;
using Lanrovel.PlcDesigner.CamEditor.Plugin.Model;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Model
{
    [TypeGuid("{C49CA2BC-F7D8-4a14-91D2-C36B8BF15CED}")]
    public class TrackGroupFolderFactory : IObjectFactory
    {
        #region IObjectFactory Members
        public IObject Create()
        {
            return new TrackGroupFolder();
        }

        public void ObjectCreated(int nProjectHandle, System.Guid guidObject)
        {
        }

        /// <summary>
        /// The batch arguments are not read, so the result is the same as from the parameterless
        /// Create.
        /// </summary>
        public IObject Create(string[] stBatchArguments)
        {
            return new TrackGroupFolder();
        }

        /// <summary>
        /// A parent is accepted only if it is a motion objects folder that does not already hold a
        /// track group folder, so each such parent gets at most one. A null parent is refused.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            if (parentObject == null)
                return false;

            if (parentObject.MetaObject != null)
            {
                foreach (Guid guid in parentObject.MetaObject.SubObjectGuids)
                {
                    // Children are read by project handle and GUID. A child that cannot be read,
                    // or whose object is null, is skipped. The type comparison is exact, so a
                    // subclass of the folder would not block the add.
                    IMetaObject subMetaObject = Common.ObjectManager.GetObjectToRead(parentObject.MetaObject.ProjectHandle, guid);
                    if (subMetaObject != null && subMetaObject.Object != null && subMetaObject.Object.GetType() == typeof(TrackGroupFolder))
                        return false;
                }
            }
            return parentObject is MotionObjectsFolder;
        }

        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        public string Name
        {
            get { return Resources.TrackGroupFolderTypeName; }
        }

        public string Description
        {
            get { return Resources.TrackGroupFolderDesc; }
        }

        public Icon SmallIcon
        {
            get { return Resources.Directory_closed_16x16; }
        }

        public Icon LargeIcon
        {
            get { return Resources.Directory_closed_16x16; }
        }

        /// <summary>
        /// The factory creates this page once and keeps it for its whole lifetime. WizardPage and
        /// ObjectNameControl both hand out this same instance.
        /// </summary>
        private readonly Wizard.MotionObjectsFolderAddWizardPage wizard = new Wizard.MotionObjectsFolderAddWizardPage() { Readonly = true };
        public System.Windows.Forms.Control WizardPage
        {
            get { return this.wizard; }
        }

        public System.Windows.Forms.Control ObjectNameControl
        {
            get { return wizard.NameTextBox; }
        }

        public string ObjectBaseName
        {
            get { return "TrackGroups"; }
        }

        public Type ObjectType
        {
            get { return typeof(TrackGroupFolder); }
        }

        public Type[] EmbeddedObjectTypes
        {
            get { return null; }
        }

        public static System.Guid TypeGuid
        {
            // Reads the GUID from this class's own TypeGuid attribute. Indexing with [0] relies on
            // that attribute being present on the class.
            get { return ((TypeGuidAttribute)typeof(TrackGroupFolderFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
        }
        #endregion
    }
}
