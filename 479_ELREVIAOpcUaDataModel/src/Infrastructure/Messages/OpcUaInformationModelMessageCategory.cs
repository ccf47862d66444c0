/*
 * Single shared message category for the OPC UA information model, giving a localized name and the
 * symbol configuration icon. Instance is created once and reused by every caller.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace ELREVIA.OpcUaDataModel.Infrastructure.Messages
{
    [TypeGuid("{E223B9D0-3177-43DD-9683-2420C99B9993}")]
    public class OpcUaInformationModelMessageCategory : IMessageCategory
	{
        public static OpcUaInformationModelMessageCategory Instance { get; } = new OpcUaInformationModelMessageCategory();

        public string Text
		{
            get
			{
                return Strings.MessageCategory_Name;
			}
		
			}
        public Icon Icon
		{
            get
			{
                return Icons.SymbolConfiguration;
			}
            }
    }
}
