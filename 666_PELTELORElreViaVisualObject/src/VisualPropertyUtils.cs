/*
 * Sets the UseParentSizeProperties flag on an object's visual property, adding a new
 * VisualProperty first when none exists; a null object is ignored.
 */
using System;

namespace PELTELOR.ElreVia.VisualObject
{
	internal static class VisualPropertyUtils
	{
		public static void SetUseParentSizeProperties(Core.Objects.IMetaObject mo, bool bValue)
		{
			if (mo != null)
			{
				VisualProperty prop = mo.GetProperty(VisualProperty.Guid) as VisualProperty;
				if (prop == null)
				{
					prop = new VisualProperty();
					mo.AddProperty(prop);
				}
				prop.UseParentSizeProperties = bValue;
			}
		}
	}
}
