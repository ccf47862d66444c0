/*
 * Fixed condition position constants; _CondVar1 and _CondLanguage both equal 1.
 */
namespace PELTELOR.ElreVia.UnitConversionEditor
{
	internal abstract class Position
	{
		public const int _CondVar1 = 1;
		public const int _CondVar2 = 2;
		public const int _CondLanguage = 1;
	}
}
