/*
 * Supplies small icons for input boxes and variable kinds, loaded from embedded resources through
 * the engine's resource manager.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem
{
	internal static class InputIcons
	{		
		/// <summary>
		/// Each property asks the resource manager again on every read, naming the resource
		/// relative to the assembly of InputIcons.
		/// </summary>
		public static Icon InputBoxSmallIcon
		{
			get { return ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(typeof(InputIcons), "PELTELOR.ElreVia.VisualElem.Resources.VarInputSmall.ico"); } 
		}

		public static Icon VarSmallIcon
		{
			get { return ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(typeof(InputIcons), "PELTELOR.ElreVia.VisualElem.Resources.VarSmall.ico"); } 
		}

		public static Icon VarInOutSmallIcon
		{
			get { return ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(typeof(InputIcons), "PELTELOR.ElreVia.VisualElem.Resources.VarInOutSmall.ico"); } 
		}
		
		public static Icon VarOutputSmallIcon
		{
			get { return ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(typeof(InputIcons), "PELTELOR.ElreVia.VisualElem.Resources.VarOutputSmall.ico"); } 
		}

	}
}
