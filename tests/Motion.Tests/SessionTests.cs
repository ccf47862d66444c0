/*
 * Tests the session's permission-change event and the arithmetic and tolerance comparison of the
 * double-based number set.
 */
using System.Collections.Generic;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Implementations.Session;
using Lanrovel.Motion.Implementations.Session.NumberSystem;
using Xunit;

namespace Motion.Tests
{
    public class SessionTests
    {
        [Fact]
        public void PermissionChangeIsReportedOnceWithTheNewValue()
        {
            IPresenterSession session = new Session();
            var seen = new List<Permission>();
            session.UserPermissionChanged += (s, e) => seen.Add(e.Permission);

            // The same permission is assigned twice, but UserPermissionChanged fires only for the
            // first assignment, the one that changes the value.
            session.UserPermission = Permission.Modify;
            session.UserPermission = Permission.Modify;

            Assert.Equal(Permission.Modify, Assert.Single(seen));
        }

        [Fact]
        public void DoubleNumbersComputeAndCompareWithinTolerance()
        {
            INumberSet set = new DoubleNumberSet();
            // Traced: 2.5 + 1 = 3.5, times 2 is 7, minus 0.5 is 6.5, and divided by 2 is 3.25.
            INumber position = set.CreateNumber(2.5).Add(1).Mul(2).Sub(set.CreateNumber(0.5)).Div(2);

            Assert.Equal(3.25, position.ToDouble());
            // 3.25 differs from 3.3 by 0.05, which is within a tolerance given as -0.1, so a
            // negative tolerance still matches. From 3.5 the difference is 0.25, which exceeds
            // 0.1.
            Assert.True(position.IsEqualTo(set.CreateNumber(3.3), set.CreateNumber(-0.1)));
            Assert.False(position.IsEqualTo(set.CreateNumber(3.5), set.CreateNumber(0.1)));
        }
    }
}
