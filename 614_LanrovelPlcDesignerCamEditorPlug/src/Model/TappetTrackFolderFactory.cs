/*
 * Creates tappet track folders. Both Create overloads ignore their input and return an empty
 * TappetTrackFolder, and ObjectCreated does nothing afterwards. The name is fixed: the wizard page
 * is read-only and the base name is TappetTrackFolder.FolderInstanceName, the only name the
 * folder's CheckName accepts. AcceptsParentObject repeats the folder's own placement rule, one
 * folder per parent and only under a profile data folder. Unlike the tappet track factory, it
 * keeps no parent or project state.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Lanrovel.PlcDesigner.CamEditor.Plugin.Wizard;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Model
{
    [TypeGuid("{801F429D-E78F-427b-B86E-4C0CEEDAC9AC}")]
    public class TappetTrackFolderFactory : IObjectFactory
    {
        #region Fields

        /// <summary>
        /// The page is read-only, so the user cannot change the fixed name that ObjectBaseName
        /// supplies.
        /// </summary>
        private readonly MotionObjectsFolderAddWizardPage _wizard = new MotionObjectsFolderAddWizardPage { Readonly = true };

        #endregion Fields

        #region IObjectFactory Members

        /// <summary>
        /// <see cref="IObjectFactory.Create()"/>
        /// </summary>
        public IObject Create()
        {
            return new TappetTrackFolder();
        }

        /// <summary>
        /// <see cref="IObjectFactory.ObjectCreated"/>
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="guidObject"></param>
        public void ObjectCreated(Int32 nProjectHandle, Guid guidObject)
        {
        }

        /// <summary>
        /// <see cref="IObjectFactory.Create(String[])"/>
        /// </summary>
        /// <param name="stBatchArguments"></param>
        /// <returns></returns>
        public IObject Create(String[] stBatchArguments)
        {
            return new TappetTrackFolder();
        }

        /// <summary>
        /// <see cref="IObjectFactory.AcceptsParentObject( PELTELOR.ElreVia.Core.Objects.IObject )"/>
        /// </summary>
        /// <param name="parentObject"></param>
        /// <returns></returns>
        public bool AcceptsParentObject(IObject parentObject)
        {
            // A null parent is refused before any member of it is touched.
            if (parentObject == null)
            {
                return false;
            }
            // When the parent has no MetaObject, the duplicate scan is skipped and only the type
            // test below decides.
            if (parentObject.MetaObject != null)
            {
                // Any existing TappetTrackFolder among the parent's children blocks another one.
                // The comparison is on the exact type, so subclasses are not counted.
                foreach (var subObjectGuid in parentObject.MetaObject.SubObjectGuids)
                {
                    var obj = Common.ObjectManager.GetObjectToRead(parentObject.MetaObject.ProjectHandle, subObjectGuid);
                    if (obj != null && obj.Object != null && obj.Object.GetType() == typeof(TappetTrackFolder))
                    {
                        return false;
                    }
                }
            }
            // This tests the concrete ProfileDataFolder class, so other types that are not
            // ProfileDataFolder are refused.
            if (parentObject is ProfileDataFolder)
            {
                return true;
            }
            return false;
        }

        /// <value>
        /// <see cref="IObjectFactory.Namespace"/></value>
        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        /// <value>
        /// <see cref="IObjectFactory.Name"/></value>
        public string Name
        {
            get { return Resources.TappetTrackFolderTypeName; }
        }

        /// <value>
        /// <see cref="IObjectFactory.Description"/></value>
        public string Description
        {
            get { return Resources.TappetTrackFolderDesc; }
        }

        /// <value>
        /// <see cref="IObjectFactory.SmallIcon"/></value>
        public Icon SmallIcon
        {
            get { return Resources.Directory_closed_16x16; }
        }

        /// <value>
        /// <see cref="IObjectFactory.LargeIcon"/></value>
        public Icon LargeIcon
        {
            get { return Resources.Directory_closed_16x16; }
        }

        /// <value>
        /// <see cref="IObjectFactory.WizardPage"/></value>
        public Control WizardPage
        {
            get { return _wizard; }
        }

        /// <value>
        /// <see cref="IObjectFactory.ObjectNameControl"/></value>
        public Control ObjectNameControl
        {
            get { return _wizard.NameTextBox; }
        }

        /// <value>
        /// <see cref="IObjectFactory.ObjectBaseName"/></value>
        public string ObjectBaseName
        {
            // Returns the fixed folder name rather than a generated unique one, because only one
            // folder per parent is allowed.
            get { return TappetTrackFolder.FolderInstanceName; }
        }

        /// <value>
        /// <see cref="IObjectFactory.ObjectType"/></value>
        public Type ObjectType
        {
            get { return typeof(TappetTrackFolder); }
        }

        /// <value>
        /// <see cref="IObjectFactory.EmbeddedObjectTypes"/></value>
        public Type[] EmbeddedObjectTypes
        {
            get { return null; }
        }

        #endregion IObjectFactory Members

        public static Guid TypeGuid
        {
            get
            {
                // The GUID is read from the TypeGuid attribute on this class through reflection,
                // so the first array entry is always present.
                System.Reflection.MemberInfo member = typeof(TappetTrackFolderFactory);
                Object[] attrs = member.GetCustomAttributes(typeof(TypeGuidAttribute), false);
                TypeGuidAttribute attr = (TypeGuidAttribute)attrs[0];
                return attr.Guid;
            }
        }
    }
}
