using System;
using System.Collections.Generic;

namespace Lanrovel.Safety.Model
{
    /// <summary>
    /// Whether a parameter is enabled for editing, as its relations decide.
    /// </summary>
    public class ParameterDisplayState
    {
        public ParameterDisplayState(ISafetyParameter parameter, bool isEnabled)
        {
            Parameter = parameter;
            IsEnabled = isEnabled;
        }

        public ISafetyParameter Parameter { get; private set; }

        public bool IsEnabled { get; private set; }
    }
}
