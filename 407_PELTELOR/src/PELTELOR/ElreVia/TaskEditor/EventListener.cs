using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TaskEditor
{
	[TypeGuid("{2DDCD088-6F20-4A61-B9BA-141F24D148EF}"), SystemInterface("PELTELOR.ElreVia.TaskEditor.EventListener")]
	public class EventListener : ISystemInstanceRequiresInitialization
	{
		/// <see cref="ISystemInstanceRequiresInitialization.OnAllSystemInstancesAvailable"/>
		public void OnAllSystemInstancesAvailable()
		{
			// The compiler version manager is only used once all system instances are available,
			// so the subscription is made here and not in a constructor.
			APEnvironment.CompilerVersionMgr.CompilerVersionChanged += OnCompilerVersionChanged;
		}

		
		/// <summary>
		/// Called when the compiler version changed.
		/// </summary>
		/// <param name="sender">Caller.</param>
		/// <param name="args">The arguments.</param>
		private void OnCompilerVersionChanged(object sender, CompilerVersionChangedEventArgs args)
		{
			var taskGroupsAreObsolete = new Version(3, 5, 12, 0);
			bool enableTaskGroups = args.PreviousCompilerVersion < taskGroupsAreObsolete
				&& taskGroupsAreObsolete <= args.NewCompilerVersion;

			bool enableParentTasks = taskGroupsAreObsolete <= args.PreviousCompilerVersion
				&& args.NewCompilerVersion < taskGroupsAreObsolete;

			// Editors are only touched when the threshold is crossed. Each TaskEditor then
			// receives true when moving up and false when moving down.
			if(enableTaskGroups || enableParentTasks)
			{
				var openEditors = APEnvironment.Engine.EditorManager.GetEditors();
				if (openEditors != null)
				{
					foreach (var currentEditor in openEditors)
					{
						var taskEditor = currentEditor as TaskEditor;
						if (taskEditor != null)
						{
							// Task groups were removed in ELREVIA V3.5 SP12                       
							taskEditor.ShowTaskGroups(enableTaskGroups);
						}
					}
				}
			}
		}
	}
}
