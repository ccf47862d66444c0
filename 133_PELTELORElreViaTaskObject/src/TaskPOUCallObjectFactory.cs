/*
 * Creates POU call objects under a task, using TaskCallObjectWizardPage to collect the called name
 * and a comment. AcceptsParentObject resets the page and stores an accepted task parent as the
 * page's current task, which the input assistant needs for the project handle and guid. Create
 * then builds the object with Id -1 and the page's trimmed comment. No setup runs after creation,
 * and the base name is empty.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core.Objects;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskObject
{
	/// <exclude/>
	[TypeGuid("{CD5EEA51-2345-4427-9CE7-07DDAF7C7080}")]
	public class TaskPOUCallObjectFactory : PELTELOR.ElreVia.Core.Objects.IObjectFactory
	{		
		#region Constants
		private readonly static Guid GUID_NAMESPACE = new Guid("{8D5C2E3E-9DBB-4813-8345-4F93F354D86F}");
		#endregion
		
		#region Members
		/// <summary>
		/// One page per factory; it keeps its state between creations until AcceptsParentObject
		/// resets it.
		/// </summary>
		private TaskCallObjectWizardPage _wizard = new TaskCallObjectWizardPage();
		#endregion

		#region IObjectFactory Members
        /// <summary>
        /// See <see cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory.Namespace"/>.
        /// </summary>
		public System.Guid Namespace
		{
			get { return GUID_NAMESPACE; }
		}
        /// <summary>
        /// See <see cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory.Name"/>.
        /// </summary>
		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "TaskPOUCallObjectDefaultName"); }
		}
        /// <summary>
        /// See <see cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory.Description"/>.
        /// </summary>
		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "TaskPOUCallObjectDescription"); }
		}
        /// <summary>
        /// See <see cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory.SmallIcon"/>.
        /// </summary>
		public System.Drawing.Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), @"PELTELOR.ElreVia.TaskObject.Resources.POUCallSmall.ico"); }
		}
        /// <summary>
        /// See <see cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory.LargeIcon"/>.
        /// </summary>
		public System.Drawing.Icon LargeIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), @"PELTELOR.ElreVia.TaskObject.Resources.POUCallLarge.ico"); }
		}

        /// <summary>
        /// See <see cref="PELTELOR.ElreVia.Core.Objects.IObjectFactory.WizardPage"/>.
        /// </summary>
		public System.Windows.Forms.Control WizardPage
		{
			get { return _wizard; }
		}
		
		public System.Windows.Forms.Control ObjectNameControl
		{
			get { return _wizard.NameControl; }
		}

		public string ObjectBaseName
		{
			// Empty, unlike the task factory's base name.
			get { return string.Empty; }
		}

		public IObject Create()
		{
			// Reads the comment from the page at the moment of creation, so the page must still
			// hold the user's input.
			return new TaskPOUCallObject() {Id = -1, Comment = _wizard.Comment};
		}
		public IObject Create(String[] stBatchArguments)
		{
			return Create();
		}
		/// <summary>
		/// No post-creation setup is done for call objects.
		/// </summary>
		public void ObjectCreated(int nProjectHandle, Guid guidObject)
		{
		}

		public bool AcceptsParentObject(IObject parentObject)
		{
			// Reset before the check, so a rejected parent leaves no stale task or comment from an
			// earlier creation.
			_wizard.CurrentTask = null;
			_wizard.Comment = string.Empty;
			if (parentObject != null)
			{
				// The type check goes by interface name through reflection; a matching parent
				// becomes the page's current task.
				if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(ITaskObject).FullName))
					_wizard.CurrentTask = (ITaskObject)parentObject;
				return ReflectionHelper.CheckImplementsInterface(parentObject, typeof(ITaskObject).FullName);
			}
			return false;
		}

		public Type ObjectType
		{
			get { return typeof(TaskPOUCallObject); }
		}

        public Type[] EmbeddedObjectTypes
        {
            get { return null; }
        }

		#endregion
	}
}
