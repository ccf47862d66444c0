/*
 * Declares an event handler delegate for incoming objects and a 64-bit test constant equal to two.
 */
using System;

using _3S.ElreVia.SafetyChecker.SK1.SCCInternal;

namespace _3S.ElreVia.SafetyChecker.Test
    {    
    public delegate void IncomingObjectEventHandler(object sender, IncomingObjectEventArgs e);

    [ConditionalActivateMessages("AP.Safety")]
    static internal class TestHelperConstants
        {
        public const Int64 TWO = 2;
        }
    }
