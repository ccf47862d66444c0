/*
 * Reacts to object manager changes once every system instance is available. When a
 * TasklocalGVLObject is added by pasting, it reopens that object for modification, gives it new
 * implicit DUT and GVL GUIDs and writes it back. When a task object is removed, it removes the
 * language model of the copy function for each TasklocalGVLObject in the project and the removed
 * task's name.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;

namespace _3S.ElreVia.GVLObject
{
    [TypeGuid("{aaaaaaaa-1da8-4ac0-8bca-f701ec7b58b7}")]
    [SystemInterface("_3S.ElreVia.GVLObject.EventListener")]
    public class EventListener : ISystemInstanceRequiresInitialization
    {
        public void OnAllSystemInstancesAvailable()
        {
            // Subscribing here rather than in a constructor means the object manager is resolved
            // only after all system instances exist.
            APEnvironment.ObjectMgr.ObjectAdded += ObjectMgr_ObjectAdded;
            APEnvironment.ObjectMgr.ObjectRemoved += ObjectMgr_ObjectRemoved;
        }

        private void ObjectMgr_ObjectAdded(object sender, ObjectEventArgs e)
        {
            ObjectAddedEventArgs2 objectAddedEventArgs2 = e as ObjectAddedEventArgs2;
            if (objectAddedEventArgs2 == null)
            {
                return;
            }
            // Plain additions and pastes of other types are ignored; a null PastedObject also
            // fails the is test and returns.
            if (!(objectAddedEventArgs2.PastedObject?.Object is TasklocalGVLObject))
            {
                return;
            }
            IMetaObject metaObject = null;
            try
            {
                // Any failure to get a modifiable copy leaves metaObject null, so the handler ends
                // without changing anything.
                metaObject = APEnvironment.ObjectMgr.GetObjectToModify(e.ProjectHandle, e.ObjectGuid);
            }
            catch (Exception) { }
            if (metaObject != null)
            {
                TasklocalGVLObject tasklocalGVLObject2 = metaObject.Object as TasklocalGVLObject;
                if (tasklocalGVLObject2 != null)
                {
                    tasklocalGVLObject2.GuidImplicitDUT = Guid.NewGuid();
                    tasklocalGVLObject2.GuidImplicitGVL = Guid.NewGuid();
                    APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
                }
            }
        }

        private static void ObjectMgr_ObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            if (!(e.MetaObject.Object is ITaskObject))
            {
                return;
            }
            string name = e.MetaObject.Name;
            var allMetaObjectStubs = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(e.MetaObject.ProjectHandle, typeof(TasklocalGVLObject));
            foreach (IMetaObjectStub metaObjectStub in allMetaObjectStubs)
            {
                string taskLocalVariablesGetCopyFunctionName = TaskLocalVariablesHelper.GetTaskLocalVariablesGetCopyFunctionName(metaObjectStub.Name, name);
                // The GUID combines the type GUID, the GVL's object GUID and the copy function
                // name, so each GVL yields its own GUID for the same task.
                Guid guid = GuidHelper.CreateNameBasedGuid(TasklocalGVLObject.TYPEGUID, metaObjectStub.ObjectGuid, taskLocalVariablesGetCopyFunctionName);
                APEnvironment.LMServiceProvider.LanguageModelProviderService.RemoveLanguageModelOfObject(e.MetaObject.ProjectHandle, guid);
            }
        }
    }
}
