using System;
using System.Collections.Generic;

namespace Lanrovel.Safety.Model
{
    /// <summary>
    /// State of the muting of the safety inputs as the device reports it.
    /// </summary>
    public enum MutingState
    {
        Unknown,
        Inactive,
        Active,
        /// <summary>The device offers no muting.</summary>
        NoMutating,
        // The names the acknowledging strategy uses for the same states.
        NotAvailable = Unknown,
        NotActive = Inactive
    }
}
