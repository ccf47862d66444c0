/*
 * Registers the offset-only conversion type: the factory gives the editor its name, icon and list
 * index, and builds new TypeOnlyOffsetObject instances.
 */
namespace PELTELOR.ElreVia.UnitConversionEditor.ConversionTypeControls
{
	using System;
	using System.Drawing;

	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.UnitConversionObject;
	[TypeGuid("{C4291662-FEB7-4902-A3F5-48A55263FA6D}")]
	public class TypeOnlyOffsetFactory : IConversionTypeFactory
	{	

		#region IConversionTypeFactories Member

		public int Index
		{
			get { return 10; }
		}

		public String Name
		{
			// Same text as TypeOnlyOffsetObject.Name, so the factory and the objects it creates
			// show one label.
			get { return Strings.OnlyOffset; }
		}

		/// <summary>
		/// The Small icon that is used in conversion browser list.
		/// </summary>
		public System.Drawing.Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.UnitConversionEditor.Resources.Shifting.ico"); }
		}		

		public IConversionType CreateConversionType()
		{			
			// Each call returns a separate object whose offset starts as "0".
			return new TypeOnlyOffsetObject();			
		}
		#endregion	
	}	
}
