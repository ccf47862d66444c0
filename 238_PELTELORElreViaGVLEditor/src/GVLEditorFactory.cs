/*
 * Creates GVL editors for GVL objects that embed exactly one variable declaration object, except
 * task-local GVLs. It also picks icons per object: the persistent icon comes from the type alone,
 * while for other GVLs the loaded object is inspected for a parameter-list flag or enabled network
 * variables. Each large-icon member returns the small result.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.VarDeclObject;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.GVLEditor
{
	[TypeGuid("{3CBD6D6E-5E95-49f4-9EE1-58BD286F4FBC}")]
	public class GVLEditorFactory : IModelessEditorViewFactory, IHasDynamicIcons, IHasDynamicComplexIcons
	{

		#region IEditorViewFactory Members

		public IEditorView Create()
		{
			return new GVLEditor();
		}


		public bool AcceptsObjectType(Type objectItfType, Type[] embeddedObjectItfTypes)
		{
			// Example: an IGVLObject type with embedded types [IVarDeclObject] is accepted; a null
			// embedded array, two embedded types or a task-local GVL type is rejected.
			return !typeof(ITasklocalGVLObject).IsAssignableFrom(objectItfType)
				&& (typeof(IGVLObject).IsAssignableFrom(objectItfType) && embeddedObjectItfTypes != null && embeddedObjectItfTypes.Length == 1 && typeof(IVarDeclObject).IsAssignableFrom(embeddedObjectItfTypes[0]));
		}
		

		#endregion


		#region IGuiServerObject Members

		public System.Drawing.Icon LargeIcon
		{
			get
			{
				return SmallIcon;
			}
		}

		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GVLEditorFactory_Description");
			}
		}

		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GVLEditorFactory_Name");
			}
		}

		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.GVLEditor.Resources.GVLSmall.ico");
			}
		}

		public static Guid TypeGuid
		{
			get { return ((TypeGuidAttribute)typeof(GVLEditorFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
		}

		#endregion

		#region IHasDynamicComplexIcons Members

		public Image GetSmallComplexIcon(IMetaObjectStub mos)
		{
			Icon icon = GetSmallIcon(mos);
			if (icon == null)
			{
				return null;
			}
			// Converts the icon handle to a bitmap; null when no icon is found.
			return Bitmap.FromHicon(icon.Handle);
		}

		public Image GetLargeComplexIcon(IMetaObjectStub mos)
		{
			return GetSmallComplexIcon(mos);
		}

		#endregion

		#region IHasDynamicIcons Members

		public Icon GetSmallIcon(IMetaObjectStub mos)
		{
			// Persistent GVLs are recognized from the stub's type without loading the object.
			if (typeof(IPersistentGVLObject).IsAssignableFrom(mos.ObjectType))
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.GVLEditor.Resources.Persistent.ico");
			}
			else if (typeof(IGVLObject).IsAssignableFrom(mos.ObjectType) && APEnvironment.ObjectMgr.IsObjectLoaded(mos.ProjectHandle, mos.ObjectGuid))
			{
				IGVLObject gvlObject = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object as IGVLObject;
				IGVLObject2 gvlObject2 = gvlObject as IGVLObject2;
				IGVLObject3 gvlObject3 = gvlObject as IGVLObject3;
				// The parameter-list icon takes precedence over the network variable icon.
				if (gvlObject3 != null && gvlObject3.ParameterList)
				{
					return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.GVLEditor.Resources.VarParameter.ico");
				}
				else if (gvlObject2 == null)
				{
					return SmallIcon;
				}
				else
				{
					// The network variable icon appears only when the properties exist and are
					// enabled.
					return gvlObject2.NetVarProperties != null && gvlObject2.NetVarProperties.Enabled
						? APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.GVLEditor.Resources.GVLNetVarSmall.ico")
						: SmallIcon;
				}
			}
			return SmallIcon;
		}

		public Icon GetLargeIcon(IMetaObjectStub mos)
		{
			return GetSmallIcon(mos);
		}

		#endregion
	}

}
