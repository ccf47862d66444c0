/*
 * Three integer constants; _CondVar1 and _CondLanguage share the value 1.
 */
namespace PELTELOR.ElreVia.UnitConversionObject
{
	abstract class Position
	{
		public const int _CondVar1 = 1;
		public const int _CondVar2 = 2;
		public const int _CondLanguage = 1;
	}
}
