namespace PELTELOR.ElreVia.UnitConversionEditor
{
	/// <summary>
	/// Column order of the editor grid; the indices must stay in step with the column layout.
	/// </summary>
	internal abstract class Columns
	{
		public const int COLIDX_NAME = 0;
		public const int COLIDX_TYPE = 1;
		public const int COLIDX_SETTING = 2;
		public const int COLIDX_CONDITION_BASE = 3;
		public const int COLIDX_CONDITION_VALUE = 4;
	}

	/// <summary>
	/// The same column order as an enumeration, as the conversion table names it.
	/// </summary>
	internal abstract class ConversionColumns
	{
		internal enum IdntColumns
		{
			ConversionName = Columns.COLIDX_NAME,
			ConversionType = Columns.COLIDX_TYPE,
			ConversionSetting = Columns.COLIDX_SETTING,
			ConversionCondition = Columns.COLIDX_CONDITION_BASE,
			ConditionValue = Columns.COLIDX_CONDITION_VALUE
		}
	}
}
