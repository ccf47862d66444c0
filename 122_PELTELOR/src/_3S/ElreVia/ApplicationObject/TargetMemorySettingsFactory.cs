using System;
using System.Text;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System.Drawing;
using PELTELOR.ElreVia.Core.Documents;

namespace PELTELOR.ElreVia.ApplicationObject
{
	/// <summary>
	/// The factory for the <see cref="TargetMemorySettings"/>
	/// </summary>
	[TypeGuid("{72CCC0FB-F32E-4084-A483-E79123B29F26}")]
	public class TargetMemorySettingsFactory : IPropertiesEditorViewFactory
	{
		#region IEditorViewFactory Interface
		/// <summary>
		/// Create the specified mos
		/// </summary>
		/// <param name="mos">The mos</param>
		/// <returns></returns>
		public IPropertiesEditorView Create(IMetaObjectStub mos)
		{
			// A new view is built on every call and the stub is not used; the view gets its editor
			// later through Initialize.
			return new TargetMemorySettings();
		}
		/// <summary>
		/// Name of the view
		/// </summary>
		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TargetMemoryPropertiesName"); }
		}

		/// <summary>
		/// Description of the view
		/// </summary>
		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TargetMemoryPropertiesDescription"); }
		}

		/// <summary>
		/// Gets the small icon for the view providing factory.
		/// </summary>
		/// <value>The small icon.</value>
		public Icon SmallIcon
		{
			get
			{
				// The icon is looked up by the full embedded resource name in this type's
				// assembly, so renaming the namespace or the .ico file breaks this lookup.
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "_3S.ElreVia.ApplicationObject.Resources.ApplicationSmall.ico");
			}
		}

		/// <summary>
		/// Gets the large icon for the view providing factory.
		/// </summary>
		/// <value>The large icon.</value>
		public Icon LargeIcon
		{
			// The small icon doubles as the large one.
			get { return this.SmallIcon; }
		}
		/// <summary>
		/// The factory accepts every type derived from base type that implements <see cref="IApplicationObject5"/>
		/// </summary>
		/// <param name="objectType">The type of object</param>
		/// <param name="embeddedObjectTypes">The types of embedded object</param>
		/// <returns>
		/// true if factory provides view for object type, false otherwise.
		/// </returns>
		public bool AcceptsObjectType(System.Type objectType, Type[] embeddedObjectTypes)
		{
			// A null type is rejected rather than throwing; the embedded types play no part in the
			// decision.
			return objectType != null && typeof(IApplicationObject5).IsAssignableFrom(objectType);
		}
		#endregion
	}
}
