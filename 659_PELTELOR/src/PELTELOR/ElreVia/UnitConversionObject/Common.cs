/*
 * Shared string names: one constant and two static fields, which, not being readonly, can be
 * reassigned at run time.
 */
namespace PELTELOR.ElreVia.UnitConversionObject
{
	abstract class Common
	{
		public const string DataServerInstance = "DataServerInstance";

		public static string GVL_DATASERVERINTERN = "__GVL_DataServer";
		public static string GVL_DATASOURCESINTERN = "__GVL_Datasources";
	}
}
