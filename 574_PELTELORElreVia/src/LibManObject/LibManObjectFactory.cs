using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Undo;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>Object factory for LibManObject.</summary>
	[TypeGuid("{0D8EDE18-D6B2-4ca1-B541-41D7623886A8}")]
	public class LibManObjectFactory : IObjectFactory
	{
		/// <summary>
		/// Used as the base name for every new object of this type, so created objects start out
		/// named "Library Manager".
		/// </summary>
		internal const string c_ObjectBaseName = "Library Manager";

		/// <summary>
		/// Gets the namespace this object belongs to.
		/// </summary>
		public System.Guid Namespace
        {
			get {
				// An empty GUID here means the factory does not restrict itself to one object
				// namespace.
				return Guid.Empty;
			}
		}

		/// <summary>
		/// Gets the name of this object shown when creating new objects.
		/// </summary>
		public string Name
        {
			get {
				return Strings.LibManObjectName;
			}
		}

		/// <summary>
		/// Gets the description of this object.
		/// </summary>
		public string Description
        {
			get {
				return Strings.LibManObjectDescription;
			}
		}

		/// <summary>
		/// Gets the small icon of this object type.
		/// </summary>
		public System.Drawing.Icon SmallIcon
        {
			get {
				return APEnvironment.Engine.ResourceManager.GetIcon(
					GetType(),
					"PELTELOR.ElreVia.LibManObject.Resources.LibManObjectSmall.ico");
			}
		}

		/// <summary>
		/// Gets the large icon of this object type.
		/// </summary>
		public System.Drawing.Icon LargeIcon
        {
			get {
				return APEnvironment.Engine.ResourceManager.GetIcon(
					GetType(),
					"PELTELOR.ElreVia.LibManObject.Resources.LibManObjectLarge.ico");
			}
		}

		/// <summary>
		/// Gets a wizard page that is displayed while creating objects of this type. May be null.
		/// </summary>
		public Control WizardPage
        {
			get {
				return this._wizardPage;
			}
		}

		/// <summary>
		/// A single page instance is created with the factory and handed out on every request, so
		/// it is shared across all creations.
		/// </summary>
		private readonly LibManWizardPage _wizardPage = new LibManWizardPage();

		/// <summary>
		/// Gets a control to preserve the wizards title bar. May be null.
		/// </summary>
		public Control ObjectNameControl
        {
			get {
				// The page's read-only name box is returned so the wizard keeps its title bar in
				// step with the object name.
				return this._wizardPage.ObjectNameControl;
			}
		}

		/// <summary>Creates a new object of this type.</summary>
		/// <returns>The new object.</returns>
		public IObject Create()
        {
			return new LibManObject();
		}

		/// <summary>Creates a new object of this type from a text command in a batch file.</summary>
		/// <param name="stBatchArguments">The arguments of the CreateObject command.</param>
		/// <returns>The new object.</returns>
		public IObject Create(string[] stBatchArguments)
        {
			// Batch arguments are ignored; a batch-created object is identical to one made
			// interactively.
			return this.Create();
		}

		/// <summary>Called after an object of this type has been created.</summary>
		/// <param name="nProjectHandle">A handle to the project.</param>
		/// <param name="guidObject">The GUID of the object.</param>
		public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {}

		/// <summary>
		/// Tests whether a given object is an acceptable parent for a new object.
		/// </summary>
		/// <param name="parentObject">The parent.</param>
		/// <returns><c>true</c> if this factory can create objects that may be stored in the given object; <c>false</c> otherwise.</returns>
		public bool AcceptsParentObject(IObject parentObject)
        {
			// Parent acceptance is always judged against the primary project, whatever project the
			// parent belongs to.
			return Common.AcceptsParentObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, parentObject);
		}

		/// <summary>
		/// Gets the type of the object.
		/// </summary>
		public Type ObjectType
        {
			get {
				return typeof(LibManObject);
			}
		}

		/// <summary>
		/// Gets a list of embedded object types of the object type.
		/// </summary>
		public Type[] EmbeddedObjectTypes
        {
			get {
				// Null means this object type has no embedded object types.
				return null;
			}
		}

		/// <summary>
		/// Gets the base name of this object type to be used when creating an object.
		/// </summary>
		public string ObjectBaseName
        {
			get {
				return LibManObjectFactory.c_ObjectBaseName;
			}
		}
	}
}
