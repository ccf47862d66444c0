using PELTELOR.ElreVia.LibManEditor.LibManCtrl;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// AllManagedLibrariesRepository
	/// </summary>
	internal class AllManagedLibrariesRepository : IManagedLibraryRepository
	{
		/// <summary>
		/// Private Constructor
		/// </summary>
		private AllManagedLibrariesRepository()
		{

		}

		/// <summary>
		/// public static member singleton
		/// </summary>
		public static IManagedLibraryRepository Singleton = new AllManagedLibrariesRepository();

		#region IManagedLibraryRepository

		/// <summary>
		/// Installed
		/// </summary>
		public event ManagedLibraryEventHandler Installed;

		/// <summary>
		/// OnInstalled
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnInstalled(ManagedLibraryEventArgs e)
		{
			// The null check keeps raising the event safe when no handler is subscribed.
			if (Installed != null)
			{
				Installed(this, e);
			}
		}

		/// <summary>
		/// Uninstalled
		/// </summary>
		public event ManagedLibraryEventHandler Uninstalled;

		/// <summary>
		/// RootFolder
		/// </summary>
		public string RootFolder
		{
			// This repository stands for all libraries together and has no folder of its own; the
			// setter ignores any value.
			get { return null; }
			set { }
		}

		/// <summary>
		/// Editable
		/// </summary>
		public bool Editable
		{
			// Always false, so callers cannot install into or change this aggregate repository.
			get { return false; }
		}


		/// <summary>
		/// OnUninstalled
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnUninstalled(ManagedLibraryEventArgs e)
		{
			if (Uninstalled != null)
			{
				Uninstalled(this, e);
			}
		}

		/// <summary>
		/// Name
		/// </summary>
		public string Name
		{
			// Always null; the display text comes from ToString instead, and the setter ignores
			// any value.
			get { return null; }
			set { }
		}

		/// <summary>
		/// CheckConsistency
		/// </summary>
		/// <param name="messages"></param>
		/// <returns></returns>
		public bool CheckConsistency(out string[] messages)
		{
			// Nothing is checked here, so the result is always consistent and messages is null
			// rather than an empty array.
			messages = null;
			return true;
		}

		/// <summary>
		/// ToString
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return Strings.AllManagedLibrariesRepositoryText;
		}

		#endregion

	}
}
