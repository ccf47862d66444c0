/*
 * Base for the machine-module template commands. It fixes the category, returns an empty
 * batch-command list and leaves the UI hooks empty, and it gives a default Enabled rule. Names,
 * icons, visibility and batch execution are left to subclasses.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using System.Drawing;


namespace AlleTro 
{
	public abstract class AbstractMachineModuleTemplateCommand : IStandardCommand
	{
		public virtual bool Enabled
		{
			get 
			{
				// Enabled is false when no primary project is loaded or the active application is
				// online; otherwise the helper decides, given the primary project's handle.
				if (APEnvironment.Engine.Projects.PrimaryProject == null || AlleTroHelper.IsActiveApplicationOnline())
				{
					return false;
				}

				return AlleTroHelper.IsCommandActive(APEnvironment.Engine.Projects.PrimaryProject.Handle);
			}
		}

		public abstract string[] CreateBatchArguments();
		
		public abstract string Description { get; }

		public abstract void ExecuteBatch(string[] arguments);
	
		public abstract bool IsVisible(bool bContextMenu);

        public void AddedToUI()
        {
        }

        public Guid Category
        {
            get { return AlleTroCategory.Guid; }
        }

        public void RemovedFromUI()
        {
        }

		public abstract string Name { get; }

		public string[] BatchCommand
		{
			get { return new string[0]; }
		}

        public abstract System.Drawing.Icon LargeIcon { get; }

        public abstract System.Drawing.Icon SmallIcon { get; }
        
        public abstract string ToolTipText { get; }
	}
}
