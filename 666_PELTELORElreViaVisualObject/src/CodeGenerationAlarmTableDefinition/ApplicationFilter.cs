/*
 * Reads the application name from the element's m_sApplication member and emits a STRING constant
 * holding it, plus an ADR parameter that passes that constant.
 */
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGenerationAlarmTableDefinition
{
	internal sealed class ApplicationFilter
	{
		private string _stApplication;

		internal ApplicationFilter(IVisualElem visuElem)
		{
			IVisualElemMember l_memberApplication = visuElem.GetVisualElemMember("m_sApplication");

			if(null != l_memberApplication  &&  null != l_memberApplication.Value)
			{
				// The name stays null when the member is missing, has no value or is not a string.
				// ApplicationConstantDeclaration then fails when it reads Length.
				_stApplication = l_memberApplication.Value as string;
			}
		}

		internal string Application
		{
			get
			{
				return _stApplication;
			}
		}

		private string ApplicationConstant
		{
			get
			{
				return "m_sApplication";
			}
		}

		internal string ApplicationConstantDeclaration
		{
			get
			{
				// The declared length equals the name's length, so "App" gives STRING(3).
				return string.Format("{0} : STRING({1}) := '{2}';", 
					ApplicationConstant, _stApplication.Length, _stApplication);
			}
		}

		internal string ApplicationParameter
		{
			get
			{
				return string.Format("ADR({0})", ApplicationConstant);
			}
		}
	}
}
