/*
 * Decides whether alarm template objects get a wizard page. The page inherited from the base
 * child-object factory is offered only when the primary project's root-level library manager lists
 * an entry named "#AC_ModuleBase"; otherwise null is returned. The check runs again on every read
 * of WizardPage. It scans the project's library manager objects, takes the first one with no
 * parent, then walks its entries until the name matches.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.LibManObject;
using System.Collections.Generic;
using AC = PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    abstract class AlarmConfigurationTemplateObjectFactory : AlarmConfigurationChildObjectFactory
    {
        #region IObjectFactory2 Members

        public override Control WizardPage
        {
            get
            {
                return this.GetWizardPageForAlarmTemplate();
            }
        }

        //IEC-2200 
        private Control GetWizardPageForAlarmTemplate()
        {
            int prjHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            List<IObject> liObjectOfTypeILibmanobject = APEnvironment.ObjectMgrUtilities.GetAllObjects(prjHandle, (typeof(ILibManObject)));
            ILibManObject LibMan = null;
            bool bFoundSupportedAlarmModuleBase = false;
            if (liObjectOfTypeILibmanobject != null)
            {
                foreach (IObject libmanObject in liObjectOfTypeILibmanobject)
                {
                    // A library manager whose parent guid is empty is taken as the root one. Any
                    // with a parent are skipped, and the scan stops at the first match.
                    if (libmanObject.MetaObject.ParentObjectGuid.Equals(Guid.Empty))
                    {
                        LibMan = (ILibManObject)libmanObject;
                        break;
                    }
                }
            }

            // If the object list is null or no root library manager exists, the flag stays false
            // and null is returned.
            if (LibMan != null)
            {
                int iLibmanEntryCount = LibMan.Count;
      
                for (int i = 0; i < iLibmanEntryCount && !bFoundSupportedAlarmModuleBase; i++)
                {
                    ILibManItem libmanItem = LibMan[i];
                    if ("#AC_ModuleBase".Equals(libmanItem.Name))
                    {
                        bFoundSupportedAlarmModuleBase = true;
                    }
                }
            }

            if (bFoundSupportedAlarmModuleBase)
            {
                return base.WizardPage;
            }
            else
            {
                return null;
            }
        }       
        #endregion
    }
}
