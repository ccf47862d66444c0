/*
 * Base class for the localization commands. It fixes the category to
 * LocalizeProjectCommandCategory, reuses Name as the tooltip and the small icon as the large one,
 * hides the command in context menus and enables it only while a primary project is open.
 * ExecuteBatch rejects a null argument array and calls Initialize, which caches the primary
 * project in _project or throws. Subclasses call base.ExecuteBatch before doing their own work.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.ProjectLocalization
{
    public abstract class AbstractLocalizationCommand : IStandardCommand
	{
		#region Member

		/// <summary>
		/// Null until Initialize runs; after that it holds the primary project that was current at
		/// that moment.
		/// </summary>
		protected PELTELOR.ElreVia.Core.IProject		_project;

		#endregion

		#region Methods - interface _IUIIntegratable

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}

		#endregion

		#region Properties - interface _IStandardCommand

		public System.Guid Category
		{
			get { return LocalizeProjectCommandCategory.TYPEGUID; }
		}

		public abstract string Description
		{
			get;
		}

		public string ToolTipText
		{
			get { return Name; }
		}

		public abstract string Name
		{
		    get;
		}

		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public abstract Icon SmallIcon
		{
			get;
		}

		public virtual bool Enabled
        {
            get { 

                // Projects is checked before PrimaryProject so that a missing project collection
                // disables the command instead of throwing.
                return (APEnvironment.Engine.Projects != null && APEnvironment.Engine.Projects.PrimaryProject != null);
            }
        }

        #endregion

		#region Methods - interface IStandardCommand

        public bool IsVisible(bool bContextMenu)
		{
			// False whenever bContextMenu is true, so the command never appears in a context menu.
			return !bContextMenu;
		}

		#endregion

		#region Methods - interface ICommand

		public abstract string[] CreateBatchArguments();

		public virtual void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");

            // Runs after the null check, so a missing primary project surfaces as
            // InvalidOperationException before any subclass work.
            Initialize();
		}

        public abstract string[] BatchCommand
        {
            get;
        }

        #endregion

        #region Methods - Private

        protected void Initialize()
        {
            // Same double null check as Enabled; both a missing collection and a missing primary
            // project lead to the exception below.
            _project = (APEnvironment.Engine.Projects != null ? APEnvironment.Engine.Projects.PrimaryProject : null);
            if (_project == null)
                throw new InvalidOperationException("No primary project open!");
        }

        #endregion
    }
}
