/*
 * Describes one parameter to access on a connection, addressed either by code and subcode or by
 * index and subindex. The two factory methods are the only way to create one. Each builds a
 * textual Id encoding the address and data type and starts the definition active.
 */
using System.Globalization;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Adapters.Communication.Simulation
{
	internal class ItemDefinition : IItemDefinition
	{
		private ItemDefinition()
		{
		}

		public static ItemDefinition FromCode(IConnection connection, int code, int subCode, ItemDataType dataType)
		{
			// For example, code 12 and subcode 3 give an Id of "C12:3D" followed by the data
			// type's string form.
			return new ItemDefinition
			{
				Connection = connection,
				DataType = dataType,
				Id = string.Format(CultureInfo.InvariantCulture, "C{0}:{1}D{2}", code, subCode, dataType),
				ParameterId = new CodeId(code, subCode),
				IsActive = true
			};
		}

		public static ItemDefinition FromIndex(IConnection connection, int index, int subIndex, ItemDataType dataType)
		{
			// The index is written as four hex digits, so index 4096 and subindex 1 give an Id
			// starting "I1000:1D".
			return new ItemDefinition
			{
				Connection = connection,
				DataType = dataType,
				Id = string.Format(CultureInfo.InvariantCulture, "I{0:X4}:{1}D{2}", index, subIndex, dataType),
				ParameterId = new IndexId(index, subIndex),
				IsActive = true
			};
		}

		public IConnection Connection { get; private set; }

		public ItemDataType DataType { get; private set; }

		public ParameterId ParameterId { get; private set; }

		public string Id { get; private set; }

		public bool IsActive { get; set; }

		public override string ToString()
		{
			ParameterId parameterId = ParameterId;
			if (parameterId == null) {
				return "Item []";
			}
			return string.Format(CultureInfo.InvariantCulture, "Item [{0}]", parameterId);
		}
	}
}
