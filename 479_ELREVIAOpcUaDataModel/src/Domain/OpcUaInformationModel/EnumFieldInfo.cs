/*
 * Immutable name and value pair for one enumeration field, exposed through IEnumField.
 */
using PlcModel = ELREVIA.OpcUaDataModel.Domain.PlcInformationModel;

namespace ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel
{
	internal class EnumFieldInfo : IEnumField
	{
		public EnumFieldInfo(string name, long value)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; }

		public long Value { get; }
	}
}
