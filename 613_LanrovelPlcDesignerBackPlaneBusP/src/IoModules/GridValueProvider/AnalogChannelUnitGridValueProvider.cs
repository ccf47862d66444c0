using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;

namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules.GridValueProvider
{
	/// <summary>
	/// Provide some text on basis of a given value.
	/// 16, 18 should lead to V
	/// 32, 34 should lead to V
	/// 48, 49 should lead to mA
	/// 64, 65 should lead to mA
	/// 80 - 83 should lead to degrees C (Pt 100 2/3-wire)
	/// 88 - 91 should lead to degrees C (Pt 100 4-wire)
	/// 96 - 99 should lead to degrees C (Pt 1000 2/3-wire)
	/// 112 - 115 should lead to Ohm (Pt 100 2/3-wire)
	/// 120 - 122 should lead to Ohm (Pt 100 4-wire)
	/// 128 - 130 should lead to Ohm (Pt 1000 2/3-wire)
	/// 144 - 146 should lead to Ohm (Ni 100 2/3-wire)
	/// 160 - 162 should lead to Ohm (Ni 1000 2/3-wire)
	/// 
	/// 176 - 183 should lead to degrees C (Pt 100 2/3-wire) - Motor Temp
	/// 
	/// 184 - 185 should lead to degrees C (Pt 100 4-wire) - Motor Temp
	/// 
	/// 192 - 195 should lead to degrees C (Ni 100 2/3-wire) - Motor Temp
	/// 
	/// 196 - 197 should lead to degrees C (Ni 100 4-wire) - Motor Temp
	/// 
	/// 198 - 201 should lead to degrees C (Pt 1000 2/3-wire) - Motor Temp
	/// </summary>
	internal class AnalogChannelUnitGridValueProvider : BaseGridValueProvider
	{
		/// <summary>
		/// Shows the unit text for an analog channel's function value.
		/// </summary>
		public AnalogChannelUnitGridValueProvider(TableCell cell, ISliceEditorHost parameterHost, long parameterID)
			: base(cell, parameterHost, parameterID)
		{ }

		/// <summary>
		/// Getting the value string of the submitted parameter value. 
		/// </summary>
		/// <param name="parameterValue"></param>
		/// <returns></returns>
		protected override string GetValueString(ParameterValue parameterValue)
		{
			// A missing parameter or value shows the text "null", not an empty cell.
			if (parameterValue == null || parameterValue.Value == null)
				return "null";

			try
			{
				// The switch compares the value's string form, so a value whose ToString gives any
				// other text, such as "16.0", falls to the default.
				switch (parameterValue.Value.ToString())
				{
					case "16":
						return "V";
					case "18":
						return "V";
					case "32":
						return "V";
					case "34":
						return "V";
					case "48":
						return "mA";
					case "49":
						return "mA";
					case "64":
						return "mA";
					case "65":
						return "mA";
					case "80":
						return "°C";
					case "81":
						return "°C";
					case "82":
						return "°C";
					case "83":
						return "°C";
					case "88":
						return "°C";
					case "89":
						return "°C";
					case "90":
						return "°C";
					case "91":
						return "°C";
					case "96":
						return "°C";
					case "97":
						return "°C";
					case "98":
						return "°C";
					case "99":
						return "°C";
					case "112":
						return "Ohm";
					case "113":
						return "Ohm";
					case "114":
						return "Ohm";
					case "115":
						return "Ohm";
					case "120":
						return "Ohm";
					case "121":
						return "Ohm";
					case "122":
						return "Ohm";
					case "128":
						return "Ohm";
					case "129":
						return "Ohm";
					case "130":
						return "Ohm";
					case "144":
						return "Ohm";
					case "145":
						return "Ohm";
					case "146":
						return "Ohm";
					case "160":
						return "Ohm";
					case "161":
						return "Ohm";
					case "162":
						return "Ohm";
					case "176":
						return "°C";
					case "177":
						return "°C";
					case "178":
						return "°C";
					case "179":
						return "°C";
					case "180":
						return "°C";
					case "181":
						return "°C";
					case "182":
						return "°C";
					case "183":
						return "°C";
					case "184":
						return "°C";
					case "185":
						return "°C";
					case "192":
						return "°C";
					case "193":
						return "°C";
					case "194":
						return "°C";
					case "195":
						return "°C";
					case "196":
						return "°C";
					case "197":
						return "°C";
					case "198":
						return "°C";
					case "199":
						return "°C";
					case "200":
						return "°C";
					case "201":
						return "°C";
					// Codes without a unit mapping show an empty cell.
					default:
						return "";
				}
			}
			catch
			{
				return "null";
			}
		}
	}
}
