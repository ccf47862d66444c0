/*
 * Describes one safety parameter: its id, display name, unit, default value, data type and value
 * range, visible unless changed internally. Index and SubIndex split the id at its dots.
 */
using System;

using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.DescriptionManager.Model
{
	public class SafetyParameter : ISafetyParameter
	{
		/// <summary>
		/// Turns visibility on for every construction path, including derived classes that call
		/// this constructor directly.
		/// </summary>
		protected SafetyParameter()
		{
			IsVisible = true;
		}

		public SafetyParameter(string id, string displayName, string unit, object defaultValue, ParameterDataType dataType, IParameterValueRange valueRange)
			: this()
		{
			// Only id and display name are required; unit, default value and value range may be
			// null.
			if (id == null) { throw new ArgumentNullException("id"); }
			if (displayName == null) { throw new ArgumentNullException("displayName"); }

			Id = id;
			DisplayName = displayName;
			Unit = unit;
			DataType = dataType;
			ValueRange = valueRange;
			if (defaultValue != null) {
				DefaultValue = defaultValue;
			}
		}

		#region ISafetyParameter Members

		public string Id { get; private set; }
		public string DisplayName { get; private set; }
		public string Unit { get; private set; }
		public object DefaultValue { get; private set; }
		public string Description { get; internal set; }
		public ParameterDataType DataType { get; private set; }
		public IParameterValueRange ValueRange { get; private set; }
		public bool IsVisible { get; internal set; }
		public string Index
		{
            get
            {
                if (this == null || Id == null)
                {
                    return string.Empty;
                }

                // Takes the part before the first dot and strips all leading 'I' characters, so
                // "I12.4" gives "12" and an id with no dot is used whole.
                return Id.Split('.')[0].TrimStart('I');
            }
		}
		public string SubIndex
		{
			get
			{
				if (this == null || Id == null)
				{
					return string.Empty;
				}

				string[] splittedIds = Id.Split('.');

                // An id without a dot has no sub-index. With more dots only the second part is
                // returned, so "I12.4.1" gives "4".
                if (splittedIds.Length < 2)
                {
                    return string.Empty;
                }

                return splittedIds[1];

			}
		}


		#endregion
	}
}
