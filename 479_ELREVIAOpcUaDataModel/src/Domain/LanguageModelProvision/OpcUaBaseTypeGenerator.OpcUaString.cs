// Written from its callers (the rest of the partial class is in no part): the OPC UA string of
// the generated language model is a reference into the string table, null for no string.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace ELREVIA.OpcUaDataModel.Domain.LanguageModelProvision
{
	public partial class OpcUaBaseTypeGenerator
	{
		/// <summary>
		/// Converts a string into a UA string: the address of its entry in the string table, the
		/// text encoded as the IEC code needs it; a null string gives the null address.
		/// </summary>
		public IExpression ForOpcUaString(string value)
		{
			if (value == null)
			{
				return _lmb.CreateLiteralExpression(null, 0L);
			}
			return _stringTable.ReferenceToString(_stringEncodingHelper.EncodeToSingleByteUTF8String(value));
		}
	}
}
