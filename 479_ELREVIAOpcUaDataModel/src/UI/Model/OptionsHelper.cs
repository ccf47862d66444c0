using System.Linq;

using PELTELOR.ElreVia.Core.Options;
using ELREVIA.OpcUaDataModel.UI.Model.PlcInformationModel;

namespace ELREVIA.OpcUaDataModel.UI.Model
{
	/// <summary>
	/// The options helper provides functions to store the options settings. This is done in
	/// <see cref="IUserOptions"/> and in <see cref="IOptions"/>
	/// </summary>
	internal static class OptionsHelper
	{
		/// <summary>
		/// The sub option key of the options root.
		/// </summary>
		static readonly string SUB_KEY = "{A9629E10-4817-4D6E-8840-7FECA25F09A5}";

		/// <summary>
		/// The configuration option for filter attributes
		/// </summary>
		static readonly string FILTER_COLUMNS = "FilterColumns";

		/// <summary>
		/// The user section key value from EditorOptions
		/// </summary>
		static IOptionKey UserOptionKey => APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY);

		/// <summary>
		/// The machine section key value from EditorOptions
		/// </summary>
		static IOptionKey OptionKey => APEnvironment.OptionStorage.GetRootKey(OptionRoot.Machine).CreateSubKey(SUB_KEY);

		/// <summary>
		/// The stored column filter values. If no value is stored, the <paramref name="eDefault"/> value is
		/// returned.
		/// </summary>
		/// <param name="eDefault">The default filter value</param>
		/// <returns>See above.</returns>
		internal static EPlcInformationModelFilter GetFilterColumns(EPlcInformationModelFilter eDefault)
			=> UserOptionKey.HasValue(FILTER_COLUMNS, typeof(uint)) ? (EPlcInformationModelFilter)(uint)UserOptionKey[FILTER_COLUMNS] : eDefault;

		/// <summary>
		/// The stored column filter values.
		/// </summary>
		internal static EPlcInformationModelFilter FilterColumns { set => UserOptionKey[FILTER_COLUMNS] = (uint)value; }
	}
}
