/*
 * Adapts two kinds of task source to ITaskWrapper: a task object from the project, and a task
 * description that already carries its name and cycle time. TaskWrapperFactory hands out one
 * lazily created instance whose overloads pick the wrapper by argument type.
 */
using System;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;

namespace PELTELOR.ElreVia.VisualElem.Trace.Common.Task
{
	/// <summary>
	/// A Task
	/// </summary>
	internal sealed class TaskObjectWrapper: ITaskWrapper
	{
		#region fields...
		
		ITaskObject _taskObject = null;
		
		#endregion fields...

		#region construcor(s)...

		internal TaskObjectWrapper(ITaskObject taskObject)
		{
			_taskObject = taskObject;
			
		}

		#endregion construcor(s)...

		#region ITask Members...
	    
		public string Name
		{
			get
			{
				// Requires _taskObject to implement IObject with a non-null MetaObject; otherwise
				// this throws NullReferenceException, so check Valid first.
				return (_taskObject as IObject).MetaObject.Name;
			}
		}

        public UInt64? GetTaskCycleTimeMicros(int iProjectHandle, Guid gdApplication)
		{
            // Name is read here, so the same IObject precondition applies; the project handle and
            // application are passed on unchanged.
            return APEnvironment.TraceConfigurationUtilities.TaskCycleTimeMicros2(iProjectHandle, gdApplication, Name, _taskObject);
		}

		public bool Valid
		{
			get { return (_taskObject as IObject).MetaObject != null; }
		}
		#endregion ITask Members...
	}
	/// <summary>
	/// A Task
	/// </summary>
	internal sealed class TaskDescriptionWrapper: ITaskWrapper
	{
		#region fields...
		
		ITaskDescription _taskDescription = null;

		#endregion fields...

		#region construcor(s)...

		internal TaskDescriptionWrapper(ITaskDescription taskDescription)
		{
			_taskDescription = taskDescription;
		}

		#endregion construcor(s)...

		#region ITask Members...
	    
		public string Name
		{
			get { return _taskDescription.Name; }
		}

        public UInt64? GetTaskCycleTimeMicros(int iProjectHandle, Guid gdApplication)
		{
			// The project handle and application are ignored; the value comes straight from the
			// description.
			return _taskDescription.TaskCycleTimeMicros;
		}

		public bool Valid
		{
			get { return true; }
		}
		#endregion ITask Members...
	}

	internal sealed class TaskWrapperFactory
	{
		static TaskWrapperFactory s_Instance = null;

		internal static TaskWrapperFactory Instance
		{
			get
			{
				// Created on first access and reused on every later access.
				if (s_Instance == null)
				{
					s_Instance = new TaskWrapperFactory();
				}
				return s_Instance;
			}
		}

		TaskWrapperFactory()
		{
		}

        internal ITaskWrapper CreateInstance(ITaskObject taskObject)
        {
            return new TaskObjectWrapper(taskObject);
        }

        internal ITaskWrapper CreateInstance(ITaskDescription taskDescription)
        {
            return new TaskDescriptionWrapper(taskDescription);
        }

    }
}
