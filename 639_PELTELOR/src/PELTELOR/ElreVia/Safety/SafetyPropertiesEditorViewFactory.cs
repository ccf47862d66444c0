/*
 * Chooses which properties editor view to show for a safety object or a logical device. The host
 * first asks AcceptsObjectType with the object's type, then calls Create with a stub of the
 * object. Create tests the type in a fixed order and returns the first view that matches. For POUs
 * and devices it also reads the object itself, which decides the view. Name, Description and the
 * icons describe the tab that holds the view.
 */
namespace PELTELOR.ElreVia.Safety
{
	using System;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.SafetyEditor;
	using PELTELOR.ElreVia.DeviceObject;
	
	/// <summary>
	/// Factory for the properties editor views of safety objects
	/// </summary>
	[TypeGuid("{2099E37D-9869-40b2-A339-8AE2FFC6F4E9}")]
	public class SafetyPropertiesEditorViewFactory  : global::PELTELOR.ElreVia.Core.Views.IPropertiesEditorViewFactory
	{				
		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		public SafetyPropertiesEditorViewFactory()
		{
		}
		#endregion

		#region Create
		/// <summary>
		/// Create an new editor View Object
		/// </summary>
		/// <param name="mos">stub of the object to edit</param>
		public IPropertiesEditorView Create(IMetaObjectStub mos) 
		{	
			// The type checks run in this order and the first match wins, so an object that
			// implements several of these interfaces gets the earliest view.
			if (typeof(ISafetyApplicationObject).IsAssignableFrom(mos.ObjectType))
			{
				return new SafetyAppPropertiesEditorView();						
			}
			else if (typeof(ISafetyPOUObject).IsAssignableFrom(mos.ObjectType))
			{
				// The POU is loaded for reading only to check its level, because the stub's type
				// alone cannot tell an external POU apart.
				ISafetyPOUObject pou = (ISafetyPOUObject)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;

				// Only the exact string "External" selects the external view; any other level,
				// including null, gets the normal POU view.
				if (pou.POULevel == "External")
				{
					return new SafetyExternalPOUPropertiesEditorView();
				}
				return new SafetyPOUPropertiesEditorView();
			}
			else if (typeof(ISafetyTaskObject).IsAssignableFrom(mos.ObjectType)
				|| typeof(ISafetyGVLObject).IsAssignableFrom(mos.ObjectType)
				|| typeof(ISafetyNVLSenderObject).IsAssignableFrom(mos.ObjectType)
				|| typeof(ISafetyNVLReceiverObject).IsAssignableFrom(mos.ObjectType)
				)
			{
				return new SafetyPropertiesEditorView();						
			}			
			else if (typeof(ILogicalDevice).IsAssignableFrom(mos.ObjectType))
			{
				// For a device that is not logical, nothing is returned here and control falls
				// through to the null below.
				ILogicalDevice iDevice = (ILogicalDevice)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;
				if (iDevice.IsLogical)
					return new SafetyLogicalPropertiesEditorView();
			}

			// Null means this factory has no view for the object, even for some types that
			// AcceptsObjectType accepted.
			return null;
		}
		#endregion

		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// Acceptance is wider than what Create handles: any ISafetyCodeObject or
			// ILogicalDevice passes, and the embedded object types are ignored.
			return typeof(ISafetyCodeObject).IsAssignableFrom(objectType)
				|| typeof(ILogicalDevice).IsAssignableFrom(objectType);
		}	    

		#region Name
		public string Name
		{
			get { return StringsSafety.PropertiesDialogTabName; }
		}  		
		#endregion
		#region Description
		public string Description
		{
			get { return StringsSafety.PropertiesDialogTabDescription; }
		}  		
		#endregion
		#region smallIcon
		public System.Drawing.Icon SmallIcon
		{
			get { return APEnvironment.SafetyColors.Icons.SafetyIconPou; }
		}		
		#endregion
		#region largeIcon
		public System.Drawing.Icon LargeIcon
		{
			get { return APEnvironment.SafetyColors.Icons.SafetyIconPouLarge; }
		} 	
		#endregion
	}
}
