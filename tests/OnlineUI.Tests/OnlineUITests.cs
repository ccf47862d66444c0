/*
 * Checks that OnlineState equality and hash codes treat instance paths that differ only by '#'
 * versus '.' as equal when the applications match.
 */
using System;
using PELTELOR.ElreVia.OnlineUI;
using Xunit;

namespace OnlineUI.Tests
{
    public class OnlineUITests
    {
        [Fact]
        public void OnlineStatesMatchWhenPathsDifferOnlyInHashSeparator()
        {
            Guid app = Guid.NewGuid();
            var a = new OnlineState { OnlineApplication = app, InstancePath = "App#PLC_PRG.fb" };
            var b = new OnlineState { OnlineApplication = app, InstancePath = "App.PLC_PRG.fb" };
            Assert.True(a.Equals(b));
            Assert.Equal(a.GetHashCode(), b.GetHashCode());
            // The same path with a new application Guid must not be equal.
            Assert.False(a.Equals(new OnlineState { OnlineApplication = Guid.NewGuid(), InstancePath = "App.PLC_PRG.fb" }));
        }
    }
}
