using System.Collections.Generic;

namespace Iodd.Abstractions
{
	/// <summary>
	/// The IO-Link standard units: unit code to abbreviation and text, as read from the standard
	/// unit definitions file.
	/// </summary>
	public class IoddStandardUnits : IoLinkDescriptionBase
	{
		private readonly Dictionary<uint, Unit> units = new Dictionary<uint, Unit>();

		internal IoddStandardUnitDefinitionsT IoddStandardUnitDefinitions { get => this.RootElement as IoddStandardUnitDefinitionsT; set { this.RootElement = value; } }

		/// <summary>
		/// Null for a code the file does not define.
		/// </summary>
		public Unit GetUnit(uint code)
		{
			return units.TryGetValue(code, out var unit) ? unit : null;
		}

		/// <summary>
		/// A later unit with the same code replaces the earlier one.
		/// </summary>
		internal void ReadUnits(string languageId)
		{
			foreach (var unitT in IoddStandardUnitDefinitions?.UnitCollection?.UnitItems ?? new UnitT[0])
			{
				units[unitT.Code] = new Unit(unitT.Code, unitT.Abbr, unitT.TextId == null ? null : GetLocalizedText(unitT, languageId));
			}
		}
	}
}
