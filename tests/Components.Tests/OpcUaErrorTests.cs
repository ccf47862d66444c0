/*
 * An OpcUaError with a known status id gives its status text with the id in brackets. An unknown
 * id falls back to the group's text with the code in hex. The AccessDenied case without a code
 * gives "Unknown error."
 */
using Lanrovel.OpcUaClient.Errors;
using Xunit;

public class OpcUaErrorTests
{
    [Fact]
    public void MessageComesFromStatusTextsElseFromTheGroup()
    {
        Assert.Equal("Bad timeout (BadTimeout)", new OpcUaError("BadTimeout", ErrorGroup.Connection, 0x800A0000).GetErrorMessage());
        Assert.Equal("The certificate of the server is not trusted. (0x80000000)", new OpcUaError("NoSuchId", ErrorGroup.Certificates, 0x80000000).GetErrorMessage());
        Assert.Equal("Unknown error.", new OpcUaError("NoSuchId", ErrorGroup.AccessDenied).GetErrorMessage());
    }
}
