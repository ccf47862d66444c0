/*
 * Checks that a permission written by PermissionConverter.ToString parses back to the same value,
 * and that Parse refuses the token "modify" with ArgumentOutOfRangeException.
 */
using System;
using Lanrovel.Motion.Contracts.EditorFacade;
using Xunit;

namespace Motion.Tests
{
    public class EditorFacadeTests
    {
        [Fact]
        public void PermissionTokensRoundTripAndUnknownTokensAreRefused()
        {
            Assert.Equal(Permission.Modify, PermissionConverter.Parse(PermissionConverter.ToString(Permission.Modify)));
            Assert.Throws<ArgumentOutOfRangeException>(() => PermissionConverter.Parse("modify"));
        }
    }
}
