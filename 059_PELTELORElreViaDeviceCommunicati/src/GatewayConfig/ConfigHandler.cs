/*
 * Reads, writes, checks and removes entries in a device's configuration store by sending tagged
 * services over an IOnlineDevice5 connection. The instance methods take a ConfigItem, pull its
 * ComponentKey and ItemKey, and pass them with the stored device to static methods that build and
 * send each request. Every request has the same shape: a complex tag 129 holding the component and
 * item names as ASCII in their own data tags, each padded with zero bytes to alignment. The
 * response header must repeat group 134 and the request's command number. When a response does not
 * fit, the result is null, -1, false or 0xff7f.
 */
using System.Text;

using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	public class ConfigHandler
	{
		public ConfigHandler(IOnlineDevice5 device)
		{
			
			_device = device;
		}
		IOnlineDevice5 _device;

		public string readValue(ConfigItem configItem)
		{
			string stComponent = configItem.ComponentKey;
		    string stItem = configItem.ItemKey;
			return ReadConfigString(_device, stComponent, stItem);
		}

		public int readIntValue(ConfigItem configItem)
		{
			string stComponent = configItem.ComponentKey;
		    string stItem = configItem.ItemKey;
		    return ReadConfigInt(_device, stComponent, stItem);
		}

		/// <summary>
		/// A null value removes the key instead of writing it, and the status word from the static
		/// write or remove call is discarded.
		/// </summary>
		public void writeValue(ConfigItem configItem, string value)
		{
			string stComponent = configItem.ComponentKey;
            string stItem = configItem.ItemKey;
			if (value != null)
			{
				WriteConfigString(_device, stComponent, stItem, value);
			}
			else
			{
				RemoveConfigString(_device, stComponent, stItem);
			}
		}

		/// <summary>
		/// The device's status word is discarded, so a failed removal is not reported to the
		/// caller.
		/// </summary>
		public void Delete(ConfigItem configItem)
		{
			string stComponent = configItem.ComponentKey;
            string stItem = configItem.ItemKey;
			RemoveConfigString(_device, stComponent, stItem);
		}


        /// <summary>
        /// Sends command 3 and returns the text of the first tag 1 whose leading status word is 0.
        /// A header with another group or command, or no such tag, yields null, which
        /// ConfigItem.LoadIndexList treats as the end of a list.
        /// </summary>
        public static string ReadConfigString(IOnlineDevice5 onlinedevice, string stComponent, string stItem)
        {
            ushort i;
            ITaggedServiceWriter sender = ((IOnlineDevice)onlinedevice).CreateService(6, 3);
            IComplexNodeWriter item = ((IComplexNodeWriter)sender).AddComplexTag(129);
            IDataNodeWriter writer3 = item.AddDataTag(0x10, ContentAlignment.Align42);
            writer3.Write(stComponent, Encoding.ASCII);
            writer3.AlignWithFillByte(0);
            IDataNodeWriter writer4 = item.AddDataTag(0x11, ContentAlignment.Align42);
            writer4.Write(stItem, Encoding.ASCII);
            writer4.AlignWithFillByte(0);
            IServiceReader reader = ((IOnlineDevice)onlinedevice).ExecuteService(sender);
            if ((reader.Header.CommandGroup != 134L) || (reader.Header.Command != 3))
            {
                return null;
            }
            foreach (IServiceTagReader reader5 in reader)
            {
                // ReadUShort consumes the status word, so the following read starts right after
                // it.
                if ((reader5.TagId == 1) && ((i = reader5.ReadUShort()) == 0))
                {
                    return reader5.ReadString(Encoding.ASCII);
                }
            }

            return null;
        }

		/// <summary>
		/// Same exchange as ReadConfigString but with command 1 and an int payload; -1 signals
		/// failure, so a stored value of -1 cannot be told apart from a missing one.
		/// </summary>
		public static int ReadConfigInt(IOnlineDevice5 onlinedevice, string stComponent, string stItem)
		{
			ushort s;
			ITaggedServiceWriter sender = ((IOnlineDevice)onlinedevice).CreateService(6, 1);
			IComplexNodeWriter item = ((IComplexNodeWriter)sender).AddComplexTag(129);
			IDataNodeWriter writer3 = item.AddDataTag(0x10, ContentAlignment.Align42);
			writer3.Write(stComponent, Encoding.ASCII);
			writer3.AlignWithFillByte(0);
			IDataNodeWriter writer4 = item.AddDataTag(0x11, ContentAlignment.Align42);
			writer4.Write(stItem, Encoding.ASCII);
			writer4.AlignWithFillByte(0);
			IServiceReader reader = ((IOnlineDevice)onlinedevice).ExecuteService(sender);
			if ((reader.Header.CommandGroup != 134L) || (reader.Header.Command != 1))
			{
				return -1;
			}
			foreach (IServiceTagReader reader5 in reader)
			{
				if ((reader5.TagId == 1) && ((s = reader5.ReadUShort()) == 0))
				{
					return reader5.ReadInt();
				}
			}

			return -1;
		}

        public bool CheckExists(ConfigItem configItem)
        {
            string stComponent = configItem.ComponentKey;
            string stItem = configItem.ItemKey;
            return CheckExists(_device, stComponent, stItem);
        }

        /// <summary>
        /// Sends the same command 1 request as ReadConfigInt and returns true as soon as a tag 1
        /// carries status 0, without reading the value.
        /// </summary>
        public static bool CheckExists(IOnlineDevice5 onlinedevice, string stComponent, string stItem)
        {
            ushort s;
            ITaggedServiceWriter sender = ((IOnlineDevice)onlinedevice).CreateService(6, 1);
            IComplexNodeWriter item = ((IComplexNodeWriter)sender).AddComplexTag(129);
            IDataNodeWriter writer3 = item.AddDataTag(0x10, ContentAlignment.Align42);
            writer3.Write(stComponent, Encoding.ASCII);
            writer3.AlignWithFillByte(0);
            IDataNodeWriter writer4 = item.AddDataTag(0x11, ContentAlignment.Align42);
            writer4.Write(stItem, Encoding.ASCII);
            writer4.AlignWithFillByte(0);
            IServiceReader reader = ((IOnlineDevice)onlinedevice).ExecuteService(sender);
            if ((reader.Header.CommandGroup == 134L) && (reader.Header.Command == 1))
            {
                foreach (IServiceTagReader reader5 in reader)
                {
                    if ((reader5.TagId == 1) && ((s = reader5.ReadUShort()) == 0))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

		/// <summary>
		/// Adds the value as a third data tag 0x13 and sends command 4. Returns the status word of
		/// the first tag 1, or 0xff7f when the header does not match or no tag 1 arrives.
		/// </summary>
		public static ushort WriteConfigString(IOnlineDevice5 onlinedevice, string stComponent, string stItem, string stValue)
		{
			ITaggedServiceWriter sender = ((IOnlineDevice)onlinedevice).CreateService(6, 4);
			IComplexNodeWriter item = ((IComplexNodeWriter)sender).AddComplexTag(129);
			IDataNodeWriter writer3 = item.AddDataTag(0x10, ContentAlignment.Align42);
			writer3.Write(stComponent, Encoding.ASCII);
			writer3.AlignWithFillByte(0);
			IDataNodeWriter writer4 = item.AddDataTag(0x11, ContentAlignment.Align42);
			writer4.Write(stItem, Encoding.ASCII);
			writer4.AlignWithFillByte(0);
			IDataNodeWriter writer5 = item.AddDataTag(0x13, ContentAlignment.Align42);
			writer5.Write(stValue, Encoding.ASCII);
			writer5.AlignWithFillByte(0);
			IServiceReader reader = ((IOnlineDevice)onlinedevice).ExecuteService(sender);
			if ((reader.Header.CommandGroup != 134L) || (reader.Header.Command != 4))
			{
				return 0xff7f;
			}
			foreach (IServiceTagReader reader6 in reader)
			{
				if (reader6.TagId == 1)
				{
					return reader6.ReadUShort();
				}
			}

			return 0xff7f;
		}

		/// <summary>
		/// Removes a key from the config store
		/// </summary>
		/// <param name="stComponent">(in)hierarchically group key below (only one level: NAME)</param>
		/// <param name="stItem">(in)Name string, also hierarchical (NAME.NAME...NN), sither item or group</param>	
		/// <returns>Returns an u16 with Accepted or Failed</returns>
		public static ushort RemoveConfigString(IOnlineDevice5 onlinedevice, string stComponent, string stItem)
		{
			ushort s;
			ITaggedServiceWriter sender = ((IOnlineDevice)onlinedevice).CreateService(6, 5);
			IComplexNodeWriter item = ((IComplexNodeWriter)sender).AddComplexTag(129);
			IDataNodeWriter writer3 = item.AddDataTag(0x10, ContentAlignment.Align42);
			writer3.Write(stComponent, Encoding.ASCII);
			writer3.AlignWithFillByte(0);
			IDataNodeWriter writer4 = item.AddDataTag(0x11, ContentAlignment.Align42);
			writer4.Write(stItem, Encoding.ASCII);
			writer4.AlignWithFillByte(0);
			IServiceReader reader = ((IOnlineDevice)onlinedevice).ExecuteService(sender);
			// On tag 1, a status of 0 or 16 moves the loop on and any other status is returned. A
			// tag with another id, a mismatched header or a finished response gives 0xff7f.
			if ((reader.Header.CommandGroup == 134L) && (reader.Header.Command == 5))
			{
				foreach (IServiceTagReader reader5 in reader)
				{
					if (reader5.TagId == 1)
					{
						s = reader5.ReadUShort();
						if ((s == 16) || (s == 0))
						{
							continue;
						}
						return s;
					}
                    else
                    {
                        return 0xff7f;
                    }
				}
			}
			return 0xff7f;
		}
    }
}
