/*
 * Event data that carries the ids of the parameters the warning indicator currently flags; the
 * constructor stores the given list as is.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs
{
    public class IndicateParameterizedWarningEventArgs : EventArgs
    {
        public IndicateParameterizedWarningEventArgs(IList<ParameterId> warningParameterIds)
        {
            WarningParameterIds = warningParameterIds;
        }

        public IList<ParameterId> WarningParameterIds { get; }
    }
}
