/*
 * Creates database-file alarm storage objects under an alarm configuration and decides where one
 * may be added. A parent is accepted only when the base factory accepts it, it holds no child of
 * the database-file storage type yet, and the alarm storage target setting is set for it. Each
 * parent therefore gets at most one such storage. The object needs no wizard input: batch
 * arguments are an empty array, nothing is written back to the page, and creation is forwarded to
 * the base factory's two-argument ObjectCreated.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    [TypeGuid("{788ACBC5-13A2-4365-90A8-B9757D27E5EE}")]
    sealed class DatabaseFileAlarmStorageObjectFactory : AlarmConfigurationChildObjectFactory, IObjectFactory2
    {
        public Guid Namespace
        {
            get { return Guids.ALARM_STORAGE_NAMESPACE; }
        }

        #region IObjectFactory2 Members

        public string Name
        {
            get { return Strings.DatabaseFileAlarmStorageObjectName; }
        }

        public string Description
        {
            get { return Strings.DatabaseFileAlarmStorageObjectDescription; }
        }

        public override Icon SmallIcon
        {
            // The icon is loaded from a resource embedded with this type, found by its fully
            // qualified resource name.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.AlarmStorageFilesystemSmall.ico"); }
        }

        public string ObjectBaseName
        {
            get { return "AlarmStorage"; }
        }

        public override IObject Create()
        {
            return new DatabaseFileAlarmStorageObject();
        }

        public Type ObjectType
        {
            get { return typeof(DatabaseFileAlarmStorageObject); }
        }

        public override bool AcceptsParentObject(IObject parentObject)
        {
            bool fResult = base.AcceptsParentObject(parentObject);

            if (fResult && parentObject != null)
            {
                int iCount = APEnvironment.ObjectMgrUtilities.GetChildObjectCount(parentObject, typeof(IDatabaseFileAlarmStorageObject));
                fResult = (iCount == 0);
            }

            // A null parent, or one already rejected above, ends here as false before the target
            // setting is read.
            if (fResult && parentObject != null)
            {
                fResult = AlarmCommon.IsTargetSettingKeySet(parentObject, LocalTargetSettings.Storage);
            }
            else
            {
                fResult = false;
            }

            return fResult;
        }

        string[] IObjectFactory2.CreateBatchArgumentsFromWizardPage(Control wizardPage)
        {
            return new string[] { };
        }

        void IObjectFactory2.AssignBatchArgumentsToWizardPage(Control wizardPage, string[] stsArguments)
        {
            // nothing to do here
        }

        void IObjectFactory2.ObjectCreated(int nProjectHandle, Guid guidObject, string[] stsArguments)
        {
            this.ObjectCreated(nProjectHandle, guidObject);
        }

        #endregion
    }
}
