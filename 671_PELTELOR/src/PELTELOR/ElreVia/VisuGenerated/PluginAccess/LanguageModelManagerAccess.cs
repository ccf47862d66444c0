using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisuGenerated.PluginAccess;

namespace PELTELOR.ElreVia.VisuGenerated.PluginAccess
{
	/// <summary>
	/// Provides direct access to the ILanguageModelManager
	/// </summary>
	internal sealed class LanguageModelManagerAccess
	{
		/// <summary>
		/// Creates an IParser2 object
		/// </summary>
		/// <param name="stExpression">Expression to parse</param>
		/// <returns>IParser2 object</returns>
		internal static IParser2 CreateParser2(string stExpression)
		{
            return CreateParser2(stExpression, false);
		}

        /// <summary>
        /// Creates an IParser2 object with the parameter to allow/disallow a name token with multiple underlines.
        /// </summary>
        /// <param name="stExpression">Expression to parse</param>
        /// <param name="bAllowMultipleUnderlines">Parameter to allow/disallow a name token with multiple underlines </param>
        /// <returns>IParser2 object</returns>
        internal static IParser2 CreateParser2(String stExpression, bool bAllowMultipleUnderlines)
        {
            // The scanner is created with all four options off; only the underline rule is
            // configurable.
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stExpression, false, false, false, false);
            scanner.AllowMultipleUnderlines = bAllowMultipleUnderlines;
            // Returns null if the created parser does not implement IParser2.
            return APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
        }

		/// <summary>
		/// Returns the IConverterToIEC senseful to the active language model (ST, CFC, IL, CAA etc.)
		/// </summary>
		internal static PELTELOR.ElreVia.Core.LanguageModel.IConverterToIEC ConverterToIEC
		{
			get
			{
				// Always requests the manufacturer display mode with both flags set.
				return APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, PELTELOR.ElreVia.Core.LanguageModel.DisplayMode.Manufacturer);
			}
		}

		/// <summary>
		/// Returns the IConverterFromIEC senseful to the active language model (ST, CFC, IL, CAA etc.)
		/// </summary>
		internal static PELTELOR.ElreVia.Core.LanguageModel.IConverterFromIEC ConverterFromIEC
		{
			get
			{
				return APEnvironment.LanguageModelMgr.GetConverterFromIEC();
			}
		}
		
		/// <summary>
		/// Empty private ctor to prevent instantiation.
		/// </summary>
		private LanguageModelManagerAccess()
		{}
	}
}
