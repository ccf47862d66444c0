/*
 * Reads and writes named configuration items on an online device through its tagged service
 * protocol. Each method builds a request in command group 6 with an arguments tag. That tag holds
 * the component and item names as ASCII, each padded with zero bytes to its alignment. The method
 * runs the request with ExecuteService and scans the reply for a tag 1 that starts with a ushort
 * status. WriteConfigString sends two requests in order: a preliminary command 5, then command 4
 * carrying the value.
 */
using System.Text;

using PELTELOR.ElreVia.Core.Online;


namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	public static class ConfigHelper
	{
		/// <summary>
		/// Returns the string only when the reply header is group 134, command 3 and a tag 1 has
		/// status 0; in every other case it returns null.
		/// </summary>
		public static string ReadConfigString(IOnlineDevice5 onlinedevice, string stComponent, string stItem)
		{
			ITaggedServiceWriter writer = onlinedevice.CreateService(6, 3);			// GWSRV_CMD_READ_CONFIG_STRING
			IComplexNodeWriter nodeWriter = writer.AddComplexTag(129);				// GWSRV_TAG_ARGUMENTS
			IDataNodeWriter dataWriter = nodeWriter.AddDataTag(16, ContentAlignment.Align42);		// GWSRV_TAG_COMPONENT
			dataWriter.Write(stComponent, Encoding.ASCII);
			dataWriter.AlignWithFillByte(0x00);
			dataWriter = nodeWriter.AddDataTag(17, ContentAlignment.Align42);		// GWSRV_TAG_ITEM
			dataWriter.Write(stItem, Encoding.ASCII);
			dataWriter.AlignWithFillByte(0x00);

			IServiceReader reader = onlinedevice.ExecuteService(writer);

			if (reader.Header.CommandGroup == 134 && reader.Header.Command == 3)	// READ returned
			{
				foreach (IServiceTagReader r in reader)
				{
					// The && means the status is read only from tag 1, and the string is then read
					// from that same tag right after the status; a tag 1 with a non-zero status is
					// skipped and the loop goes on.
					if (r.TagId == 1 && r.ReadUShort() == 0) // ARGUMENT returned
					{
						return r.ReadString(Encoding.ASCII);
					}
				}
			}

			return null;
		}
		/// <summary>
		/// Follows the same steps as ReadConfigString with command 1, so 0 comes back both for a
		/// stored zero and when no tag 1 with status 0 arrives.
		/// </summary>
		public static int ReadConfigInt(IOnlineDevice5 onlinedevice, string stComponent, string stItem)
		{
			ITaggedServiceWriter writer = onlinedevice.CreateService(6, 1);				// GWSRV_CMD_READ_CONFIG_INT
			IComplexNodeWriter nodeWriter = writer.AddComplexTag(129);					// GWSRV_TAG_ARGUMENTS
			IDataNodeWriter dataWriter = nodeWriter.AddDataTag(16, ContentAlignment.Align42);			// GWSRV_TAG_COMPONENT
			dataWriter.Write(stComponent, Encoding.ASCII);
			dataWriter.AlignWithFillByte(0x00);
			dataWriter = nodeWriter.AddDataTag(17, ContentAlignment.Align42);			// GWSRV_TAG_ITEM
			dataWriter.Write(stItem, Encoding.ASCII);
			dataWriter.AlignWithFillByte(0x00);

			IServiceReader reader = onlinedevice.ExecuteService(writer);

			if (reader.Header.CommandGroup == 134 && reader.Header.Command == 1)	// READ returned
			{
				foreach (IServiceTagReader r in reader)
				{
					if (r.TagId == 1 && r.ReadUShort() == 0) // ARGUMENT returned
					{
						return r.ReadInt();
					}
				}
			}

			return 0;
		}
		/// <summary>
		/// Returns the device status of the set command, or 65407 when a reply is not in the
		/// expected shape.
		/// </summary>
		public static ushort WriteConfigString(IOnlineDevice5 onlinedevice, string stComponent, string stItem, string stValue)
		{
			ITaggedServiceWriter writer = onlinedevice.CreateService(6, 5);			// GWSRV_CMD_GET_CONFIG_STRING
			IComplexNodeWriter nodeWriter = writer.AddComplexTag(129);				// GWSRV_TAG_ARGUMENTS
			IDataNodeWriter dataWriter = nodeWriter.AddDataTag(16, ContentAlignment.Align42);		// GWSRV_TAG_COMPONENT
			dataWriter.Write(stComponent, Encoding.ASCII);
			dataWriter.AlignWithFillByte(0x00);
			dataWriter = nodeWriter.AddDataTag(17, ContentAlignment.Align42);		// GWSRV_TAG_ITEM
			dataWriter.Write(stItem, Encoding.ASCII);
			dataWriter.AlignWithFillByte(0x00);

			IServiceReader reader = onlinedevice.ExecuteService(writer);

			// In the preliminary reply, statuses 0 and 16 let the set go ahead, any other status
			// is returned at once, and a tag other than 1 returns 65407. If the header does not
			// match, the set still runs; for example, status 16 continues to the set request.
			if (reader.Header.CommandGroup == 134 && reader.Header.Command == 5)	// GET returned
			{
				foreach (IServiceTagReader r in reader)
				{
					if (r.TagId == 1)
					{
						ushort status = r.ReadUShort();
						if (status == 16 || status == 0) // status is ITEM_NOT_EXISTING or OK
							continue;
						else if (status != 0)
						{
							return status;
						}
					}
					else
						return 65407;
				}
			}

			// The set request repeats the component and item tags and adds tag 19 with the value,
			// padded the same way.
			writer = onlinedevice.CreateService(6, 4);			// GWSRV_CMD_SET_CONFIG_STRING
			nodeWriter = writer.AddComplexTag(129);				// GWSRV_TAG_ARGUMENTS
			dataWriter = nodeWriter.AddDataTag(16, ContentAlignment.Align42);		// GWSRV_TAG_COMPONENT
			dataWriter.Write(stComponent, Encoding.ASCII);
			dataWriter.AlignWithFillByte(0x00);
			dataWriter = nodeWriter.AddDataTag(17, ContentAlignment.Align42);		// GWSRV_TAG_ITEM
			dataWriter.Write(stItem, Encoding.ASCII);
			dataWriter.AlignWithFillByte(0x00);
			dataWriter = nodeWriter.AddDataTag(19, ContentAlignment.Align42);		// GWSRV_TAG_CONFIG_STRINGDATA
			dataWriter.Write(stValue, Encoding.ASCII);
			dataWriter.AlignWithFillByte(0x00);

			reader = onlinedevice.ExecuteService(writer);

			// Returns the status of the first tag 1, or 65407 if the header does not match or no
			// tag 1 is found.
			if (reader.Header.CommandGroup == 134 && reader.Header.Command == 4)	// SET returned
			{
				foreach (IServiceTagReader r in reader)
				{
					if (r.TagId == 1) // ARGUMENT returned
					{
						ushort status = r.ReadUShort();
						return status;
					}
				}
			}

			return 65407;
		}
	}
}
