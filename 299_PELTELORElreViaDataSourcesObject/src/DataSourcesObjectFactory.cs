using System;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.DataSourcesObject
{	
	#region class DataSourcesFactory
	/// <summary>
	/// Fixed type GUID under which this factory is registered; changing it makes the factory a
	/// different type for the host.
	/// </summary>
	[TypeGuid("{0AE28D25-4E4D-4F7E-A9F2-D73467F078D4}")]
	public class DataSourcesObjectFactory : IObjectFactory2, IObjectFactory
	{
		#region IObjectFactory Members

		public Guid Namespace
		{
			get 
			{
				return Common.Namespace;
			}
		}

		public string Name
		{
			get 
			{
				return Strings.DataSourcesObject_Name;
			}
		}

		public string Description
		{
			get 
			{
				return Strings.DataSourcesObject_Description;
			}
		}

		public Icon SmallIcon
		{
			get 
			{
				// The resource name must match the embedded icon's full manifest name, or no icon
				// is found.
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DataSourcesObject.Resources.DataSourcesSmall.ico");
			}
		}

		public Icon LargeIcon
		{
			get 
			{
				// Small and large icon are the same resource.
				return SmallIcon;
			}
		}

		/// <summary>
		/// Gets the object specific wizard page
		/// </summary>
		/// <value>The wizard page.</value>
		/// <since>3.5.9.0</since>
		public Control WizardPage
		{
			get 
			{
				// Providers are reloaded each time the page is requested, so a reused page shows
				// the current provider list.
				_wizard.InitializeDataSourceProviders();
				return _wizard; 
			}
		}

		/// <summary>
		/// Gets the object specific custom name panel or null.
		/// </summary>
		/// <value>The object name control.</value>
		/// <since>3.5.9.0</since>
		public Control ObjectNameControl
		{
			get { return _wizard.NameControl; }
		}
		
		/// <summary>
		/// Returns a basis of the name for the object to be created without any counter.
		/// If the returned name already exists, the ElreVia name creation algorithm will
		/// not be used furthermore
		/// </summary>
		/// <value>The base name of the object.</value>
		/// <since>3.5.9.0</since>
		public string ObjectBaseName
		{
			// Used as the base for the new object's name without a counter.
			get { return "DatasourcesManager"; }
		}

		public IObject Create()
		{
			return new DataSourcesObject();
		}
		
		public void ObjectCreated(int nProjectHandle, Guid guidObject)
		{
		}

		/// <summary>
		/// One page instance lives as long as the factory, so entries made on it persist between
		/// uses of the page.
		/// </summary>
		private Wizard _wizard = new Wizard();

		#endregion

		#region IObjectFactory2 Members

		/// <summary>
		/// Batch arguments are ignored; batch creation gives the same object as interactive
		/// creation.
		/// </summary>
		public IObject Create(string[] stBatchArguments)
		{
			return Create();
		}

		public Type ObjectType
		{ get { return typeof(DataSourcesObject); } }

		/// <summary>
		/// Null here means no embedded object types.
		/// </summary>
		public Type[] EmbeddedObjectTypes
		{ get { return null; } }

		/// <summary>
		/// Determines whether the object accepts as child the specified object (the context menu filter). 
		/// </summary>
		/// <param name="parentObject">The parent object.</param>
		/// <returns>
		/// 	<c>true</c> if [is parent object in context menu]; otherwise, <c>false</c>.
		/// </returns>
		/// <since>3.5.9.0</since>
		public bool AcceptsParentObject(IObject parentObject)
		{
			return Common.AcceptsParentObjectDataSources(parentObject);
		}

		string[] IObjectFactory2.CreateBatchArgumentsFromWizardPage(Control wizardPage)
		{
			// The page provides no batch arguments, so batch creation needs none.
			return new string[0] ;
		}

		void IObjectFactory2.AssignBatchArgumentsToWizardPage(Control wizardPage, string[] stsArguments)
		{
		}

		/// <summary>
		/// Arguments are dropped; both creation callbacks run the same code.
		/// </summary>
		void IObjectFactory2.ObjectCreated(int nProjectHandle, Guid guidObject, string[] stsArguments)
		{
			ObjectCreated(nProjectHandle, guidObject);
		}
		#endregion
	}
	#endregion

	/// <summary>
	/// Kept only so stored objects of this type can still be loaded; its GUIDs are now name based.
	/// </summary>
	[Obsolete("replaced by name based guids")]
	[TypeGuid("{0A1BC76F-9527-437D-BD0E-E462E61A9E5C}")]
	[StorageVersion("3.5.10.0")]
	public class DataSourcesObjectLMGuids : GenericObject2 {

		/// <summary>
		/// Each GUID is stored under its serialization key and regenerated on duplication, so a
		/// copied object never shares GUIDs with its source.
		/// </summary>
		[DefaultSerialization("SymbolsProgramGuid")]
		[StorageVersion("3.5.10.0")]
		[DefaultDuplication(DuplicationMethod.NewGuid)]
		private Guid _symbolsProgramGuid = Guid.NewGuid();

		[DefaultSerialization("InstancesProgramGuid")]
		[StorageVersion("3.5.10.0")]
		[DefaultDuplication(DuplicationMethod.NewGuid)]
		private Guid _instanceProgramGuid = Guid.NewGuid();

		[DefaultSerialization("ReservedGuid1")]
		[StorageVersion("3.5.10.0")]
		[DefaultDuplication(DuplicationMethod.NewGuid)]
		private Guid _reserved1 = Guid.NewGuid();

		[DefaultSerialization("ReservedGuid2")]
		[StorageVersion("3.5.10.0")]
		[DefaultDuplication(DuplicationMethod.NewGuid)]
		private Guid _reserved2 = Guid.NewGuid();

		[DefaultSerialization("ReservedGuid3")]
		[StorageVersion("3.5.10.0")]
		[DefaultDuplication(DuplicationMethod.NewGuid)]
		private Guid _reserved3 = Guid.NewGuid();

		[DefaultSerialization("ReservedGuid4")]
		[StorageVersion("3.5.10.0")]
		[DefaultDuplication(DuplicationMethod.NewGuid)]
		private Guid _reserved4 = Guid.NewGuid();
	}
}
