/*
 * Checks error code classification: a driver error counts as an error and not as info, 0x840C
 * counts as info, and NoError is no error.
 */
using Soltano.ErrorCodes;
using Xunit;

public class SoltanoErrorCodesTests
{
    [Fact]
    public void DriverCodesAreErrorsAndGciCodesAreInfo()
    {
        Assert.True(SoltanoErr.IsError(SoltanoErrDrv.CommonError));
        Assert.False(SoltanoErr.IsInfo(SoltanoErrDrv.CommonError));
        Assert.True(SoltanoErr.IsInfo(0x840C));
        Assert.False(SoltanoErr.IsError(SoltanoErr.NoError));
    }
}
