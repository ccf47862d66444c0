using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin.ObjectProperties
{

	/// <summary>
	/// Defines methods to create a property editor object for track groups.
	/// </summary>
	[TypeGuid("{E71F1E98-057D-4147-A270-6FEBE6CE0E44}")]
	public class TrackGroupPropertyFactory : IPropertiesEditorViewFactory
	{

		#region IPropertiesEditorFactory Members

		/// <summary>
		/// Creates a new property page editor object.
		/// </summary>
		/// <param name="mos"> The object to show properties for.</param>
		/// <returns>An IPropertiesEditor property page editor object for the specified object.</returns>
		public IPropertiesEditorView Create(IMetaObjectStub mos)
		{
			// The page is offered only when the caller may both view and modify the object;
			// otherwise no property page is shown for it.
			if (Common.HasPermission(mos.ProjectHandle, mos.ObjectGuid, ObjectPermissionKind.Modify) && Common.HasPermission(mos.ProjectHandle, mos.ObjectGuid, ObjectPermissionKind.View))
			{
				// The add wizard page is reused as the property page, with the name field hidden
				// because renaming is not done from here.
				return new Wizard.TrackGroupAddWizardPage()
				{
					IsNameFieldVisible = false
				};
			}

			return null;
		}

		/// <summary>
		/// Determines whether an object type is able to show properties.
		/// </summary>
		/// <param name="objectType">The type to check.</param>
		/// <param name="embeddedObjectTypes"> </param>
		/// <returns>true if the object type accepted and false otherwise.</returns>
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// A null type is rejected up front so IsAssignableFrom is never called with null.
			if (objectType is null)
			{
				return false;
			}
			return typeof(Contracts.ITrackGroup).IsAssignableFrom(objectType);
		}

		/// <summary>
		/// Gets the description for this factory.
		/// </summary>
		public string Description
		{
			get
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Gets an icon for this factory.
		/// </summary>
		public System.Drawing.Icon LargeIcon
		{
			get
			{
				return Resources.TrackGroup_16x16;
			}
		}

		/// <summary>
		/// Gets the name of this factory.
		/// </summary>
		public string Name
		{
			get
			{
				return "TrackGroup";
			}
		}

		/// <summary>
		/// Gets an icon for this factory.
		/// </summary>
		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return Resources.TrackGroup_16x16;
			}
		}

		#endregion
	}
}
