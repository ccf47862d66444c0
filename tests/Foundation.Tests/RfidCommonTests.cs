/*
 * Checks the CRC-16 used for RFID frames and the ISO 15693 frames built with it.
 */
using Lanrovel.Adapters.Communication.Rfid.Common;
using Xunit;

public class RfidCommonTests
{
    [Fact]
    public void Crc16MatchesTheIso15693CheckValue()
    {
        // CRC-16 with reflected polynomial 0x1021, start 0xFFFF, inverted: "123456789" gives 0x906E.
        var crc = Crc16.CalcChecksum(System.Text.Encoding.ASCII.GetBytes("123456789"));
        // The result holds the low byte first, so 0x906E comes out as 0x6E, 0x90.
        Assert.Equal(new byte[] { 0x6E, 0x90 }, crc);
    }

    [Fact]
    public void FramesCarryFlagsCommandBlockAndCrc()
    {
        var read = new Iso15693(true).SingleRead(0x0102);
        var crc = Crc16.CalcChecksum(new byte[] { 0x0A, 0x20, 0x02, 0x01 });
        // The block number 0x0102 is written low byte first, and the frame ends with the checksum
        // of the bytes before it, high byte first.
        Assert.Equal(new byte[] { 0x0A, 0x20, 0x02, 0x01, crc[1], crc[0] }, read);

        var iso = new Iso15693(false);
        Assert.Equal(new byte[] { 0x02, 0xB3, 0x02, 0x01, 0x12, 0x34, 0x56, 0x78 }, iso.PresentPassword(1, 0x12345678));
        // Input a frame cannot carry gives null, not an exception.
        Assert.Null(iso.SingleWrite(1, new byte[3]));
        Assert.Equal(0x11, iso.LockSector(4, 2, true, true, false)[5]);
        Assert.Null(iso.LockSector(4, 4, true, true, false));
        Assert.Equal(13, iso.MultipleWrite(0, 1, new byte[8]).Length);
    }
}
