using System.Collections.ObjectModel;
using System;
using System.Collections.Generic;

namespace Lanrovel.Safety.Model
{
    /// <summary>
    /// The errors a plausibility check found; empty when the parameter set is plausible.
    /// </summary>
    public class PlausibilityErrorCollection : ReadOnlyCollection<PlausibilityError>
    {
        public PlausibilityErrorCollection()
            : base(new List<PlausibilityError>())
        {
        }

        public PlausibilityErrorCollection(IList<PlausibilityError> errors)
            : base(errors)
        {
        }
    }
}
