using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigObject
{
	/// <summary>
	/// Implements the interface <see cref="ITaskStackSizeProvider"/> to get the overridden stack size via the <see cref="ITaskConfigObject8.StackSize"/> properties of the task configuration in the corresponding application.
	/// </summary>
	[TypeGuid("dddddddd-6d9d-480d-9e9a-e4040295174e")]
	[SystemInterface("PELTELOR.ElreVia.TaskConfigObject.TaskStackSizeProvider")]
	public class TaskStackSizeProvider : ITaskStackSizeProvider
	{
		/// <summary>
		/// Gets the stacksize value (non-zero) for the application (identified by guidApplication) as overriden by the TaskConfigObject.  If zero is returned, then the task manager object is to determine the stack size. 
		/// </summary>
		public uint GetOverriddenStackSize(int nProjectHandle, Guid guidApplication)
		{
			// Only the first task configuration whose parent is this application counts. Find
			// yields null when the project has none.
			var taskConfigMetaObjectStub = APEnvironment.ObjectMgrUtilities
				.GetAllMetaObjectStubs(nProjectHandle, typeof(ITaskConfigObject))
				.Find(mos => mos.ParentObjectGuid == guidApplication);
			if (taskConfigMetaObjectStub == null)
				return 0;

			var taskConfigMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(taskConfigMetaObjectStub.ProjectHandle, taskConfigMetaObjectStub.ObjectGuid);
			if (taskConfigMetaObject == null)
				return 0;

			// Objects that do not implement ITaskConfigObject8 have no stack size setting. They
			// return zero, the same as a missing configuration.
			var taskConfigObject8 = taskConfigMetaObject.Object as ITaskConfigObject8;
			// StackSize is ignored unless UseConfigurableStackSize is set, so zero is returned
			// even if a size is stored.
			if (taskConfigObject8 != null && taskConfigObject8.UseConfigurableStackSize)
				return taskConfigObject8.StackSize;

			return 0;
		}
	}
}
