using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic
{
	/// <summary>
	/// The code a symbolic data source adds to the application: an instance of the driver library's
	/// driver, configured by an instance of its configuration that points to the ini content of the
	/// settings and tells whether the login is asked for at runtime.
	/// </summary>
	internal class Codegeneration : IProviderCodegeneration
	{
		private Settings _settings;
		private ILanguageModelBuilder6 _lmb;

		public void Initialize(IProviderSettings settings, IDataSourceObject containingDatasource, ILanguageModelBuilder6 lmb)
		{
			_settings = (Settings)settings;
			_lmb = lmb;
		}

		public IExpression GetSettingsTypeName()
		{
			return _lmb.ParseExpression(LMC.DriverLibNamespace + "." + LMC.DriverCfgType);
		}

		public IExpression GetDriverTypeName()
		{
			return _lmb.ParseExpression(LMC.DriverLibNamespace + "." + LMC.DriverType);
		}

		public IStructureInitialization CreateSettingsInstanceInitialization()
		{
			string stIni = new PlcHandlerIniWriter(_settings, true).GetConfig(false);
			bool bAtRuntime = _settings.Credentials != null && _settings.Credentials.CredentialsProvision == CredentialsUserPasswordProvision.AtRuntime;
			var inits = new List<IAssignmentExpression>
			{
				_lmb.CreateAssignmentExpression(null, _lmb.CreateVariableExpression(null, LMC.DriverCfgIniPtrMember),
					_lmb.CreateOperatorExpression(null, Operator.Reference, _lmb.CreateLiteralExpression(null, stIni, TypeClass.Refstring))),
				_lmb.CreateAssignmentExpression(null, _lmb.CreateVariableExpression(null, LMC.DriverCfgCredentialsAtRuntimeMember),
					_lmb.CreateLiteralExpression(null, bAtRuntime)),
			};
			return _lmb.CreateStructureInitialisation(null, inits);
		}
	}
}
