/*
 * Emits a STRING constant sized to the data source name's length; for example, "DS" gives
 * "m_sDatasource : STRING(2) := 'DS';".
 */
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject.CodeGenerationAlarmTableDefinition
{
	internal sealed class DataSourceCodeProvider
	{
		private string _stDataSource;
		
		internal DataSourceCodeProvider(string stDataSource)
		{
			_stDataSource = stDataSource;
		}

		internal string DataSourceConstant
		{
			get
			{
				return "m_sDatasource";
			}
		}

		internal string DataSourceConstantDeclaration
		{
			get
			{
				return string.Format("{0} : STRING({1}) := '{2}';", 
					DataSourceConstant, _stDataSource.Length, _stDataSource);
			}
		}
	}
}
