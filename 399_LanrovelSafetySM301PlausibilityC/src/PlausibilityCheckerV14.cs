namespace Lanrovel.Safety.SM301.PlausibilityCheckV14
{
    using System.Collections.Generic;
    using Lanrovel.Safety.Model;

    /// <summary>
    /// The plausibility checker for V1.40 SM301.
    /// </summary>
    public class PlausibilityCheckerV14 : PlausibilityCheckerBase
    {
        /// <summary>
        /// Gets the name of the plausibility checker.
        /// </summary>
        public override string Name
        {
            get { return "SM301 V1.40"; }
        }

        /// <summary>
        /// Executes the plausibility checks for V1.40.
        /// </summary>
        /// <returns>
        /// The results of the checks.
        /// </returns>
        protected override OperationResult<PlausibilityErrorCollection> DoCheck()
        {
            // Version 1.40 differs from 1.30 in two ways: rule 4 skips the PostionEnelreViatem
            // check, and rule 8 is added, which covers the same sensor and encoder combination
            // through C15410.
            var errors = new List<PlausibilityError>();
            errors.AddRange(CheckRule1());
            errors.AddRange(CheckRule2(8));
            errors.AddRange(CheckRule3());
            errors.AddRange(CheckRule4(false));
            errors.AddRange(CheckRule5());
            errors.AddRange(CheckRule6());
            errors.AddRange(CheckRule7());
            errors.AddRange(CheckRule8());


            return new OperationResult<PlausibilityErrorCollection>(errors.Count == 0, new PlausibilityErrorCollection(errors));
        }
    }
}
