/*
 * Creates FolderObject instances for the object framework and supplies their name, description and
 * icons from the engine resource manager. Both Create overloads return a new FolderObject. There
 * is no name control, wizard page, base name or embedded type, and ObjectCreated does nothing.
 */
namespace PELTELOR.ElreVia.DefaultNavigators
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Project;

	/// <summary>
	/// Implements the IObjectFactory for folder objects
	/// </summary>
	[TypeGuid("{BA66A801-C738-4176-B072-DFE26ACE36D3}")]
	public class FolderObjectFactory : IObjectFactory
	{
		#region IObjectFactory Members

		public Control ObjectNameControl
		{
			get
			{
				return null;
			}
		}

		public Icon LargeIcon
		{
			// The icon is fetched from the resource manager on every access, using this type to
			// locate the embedded resource.
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DefaultNavigators.Resources.FolderLarge.ico"); }
		}

		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Folder_Description"); }
		}

		public Guid Namespace
		{
			get { return Guid.Empty; }
		}

		/// <summary>
		/// Batch arguments are ignored, so batch creation yields the same folder as Create().
		/// </summary>
		public IObject Create(string[] stBatchArguments)
		{
			return Create();
		}

		public IObject Create()
		{
			return new FolderObject();
		}

		public void ObjectCreated(int nProjectHandle, Guid guidObject)
		{
		}

		public string ObjectBaseName
		{
			get { return null; }
		}

		public Type ObjectType
		{
			get { return typeof(FolderObject); }
		}

		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Folder_Name"); }
		}

		public Type[] EmbeddedObjectTypes
		{
			get { return null; }
		}

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DefaultNavigators.Resources.FolderSmall.ico"); }
		}

		public Control WizardPage
		{
			get { return null; }
		}

		/// <summary>
		/// Rejects every parent, including null, although FolderObject.AcceptsParentObject accepts
		/// a null parent.
		/// </summary>
		public bool AcceptsParentObject(IObject parentObject)
		{
			return false;
		}
		#endregion
	}
}
