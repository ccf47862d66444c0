/*
 * Tests how an IO-Link parameter built on the V_Threshold item turns user text into a value, and
 * how it refuses text that does not fit the item's bits. The description comes from the file that
 * IoddTests writes, sometimes edited first to change the data type or the bit length. Parsing is
 * checked directly on the parameter and also through a parameter list entry whose menu entry sets
 * a hex or binary display format.
 */
using System.IO;
using Iodd;
using Iodd.Abstractions;
using Engineering.IoLink.Gui.Parametrization;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Model.Menu;
using Xunit;

namespace IoLink.Tests
{
	public class ParameterTests
	{
		private static IoLinkParameter ThresholdParameter()
		{
			IoLinkDeviceDescription description = new IoddReader().Read(IoddTests.WriteTestIodd(IoddTests.NewDirectory()), new IoddReaderOptions { LanguageIdForAbstractionModel = "en" });
			VariableItemDescription item = description.VariableDescriptions["V_Threshold"].VariableItemDescriptionList[0];
			// The address is index 64, subindex 0, as V_Threshold declares.
			return new IoLinkParameter(new IoLinkParameterAddress(64, 0), item);
		}

		[Fact]
		public void UserTextIsParsedIntoParameterOfIoddVariableOnlyWhenItFitsItsBits()
		{
			IoLinkParameter parameter = ThresholdParameter();

			// 200 fits the 8-bit unsigned range 0..255 and is held as the single byte 200.
			IoLinkParameterValue value = parameter.Parse("200");

			Assert.Equal("200", value.GetValueText());
			Assert.Equal(new byte[] { 200 }, value.GetByteArray());
			// 300 needs nine bits, so Parse returns null instead of throwing.
			Assert.Null(parameter.Parse("300"));
		}

		[Fact]
		public void SignedItemTakesMinusOneButNoPositiveValueThatNeedsItsSignBit()
		{
			string path = IoddTests.WriteTestIodd(IoddTests.NewDirectory());
			// Turns the item into an 8-bit signed type with range -128..127.
			File.WriteAllText(path, File.ReadAllText(path).Replace("\"UIntegerT\"", "\"IntegerT\""));
			IoLinkDeviceDescription description = new IoddReader().Read(path, new IoddReaderOptions { LanguageIdForAbstractionModel = "en" });
			IoLinkParameter parameter = new IoLinkParameter(new IoLinkParameterAddress(64, 0), description.VariableDescriptions["V_Threshold"].VariableItemDescriptionList[0]);

			Assert.Equal("-1", parameter.Parse("-1").GetValueText());
			// 200 would need the sign bit, so it is refused.
			Assert.Null(parameter.Parse("200"));
		}

		[Fact]
		public void ParameterListEntryParsesTextInItsMenuDisplayFormat()
		{
			IoLinkParameter parameter = ThresholdParameter();
			var hexEntry = new IolParameterListEntry(parameter, new MenuEntry("V_Threshold", 0, parameter, DisplayFormat.Hex, null, null, null, null, null, null, VariableDescription.AccessRights.ReadWrite));

			// C8h is 200 and fits in 8 bits. 1F4h is 500 and does not, and h alone has no digits.
			Assert.NotNull(hexEntry.Parse("C8h"));
			Assert.Null(hexEntry.Parse("1F4h"));
			Assert.Null(hexEntry.Parse("h"));
		}

		[Fact]
		public void BinaryTextWithMoreDigitsThanA32BitItemHoldsIsRefused()
		{
			string path = IoddTests.WriteTestIodd(IoddTests.NewDirectory());
			string iodd = File.ReadAllText(path).Replace("bitLength=\"8\"", "bitLength=\"32\"");
			// A 1 followed by 32 zeros is 33 binary digits, one more than a 32-bit item holds.
			string tooLong = "1" + new string('0', 32) + "b";
			// The same checks run for the unsigned and for the signed 32-bit item.
			foreach (string datatype in new[] { "\"UIntegerT\"", "\"IntegerT\"" })
			{
				File.WriteAllText(path, iodd.Replace("\"UIntegerT\"", datatype));
				IoLinkDeviceDescription description = new IoddReader().Read(path, new IoddReaderOptions { LanguageIdForAbstractionModel = "en" });
				IoLinkParameter parameter = new IoLinkParameter(new IoLinkParameterAddress(64, 0), description.VariableDescriptions["V_Threshold"].VariableItemDescriptionList[0]);
				var binEntry = new IolParameterListEntry(parameter, new MenuEntry("V_Threshold", 0, parameter, DisplayFormat.Bin, null, null, null, null, null, null, VariableDescription.AccessRights.ReadWrite));

				Assert.NotNull(binEntry.Parse("101b"));
				Assert.Null(binEntry.Parse(tooLong));
			}
		}
	}
}
