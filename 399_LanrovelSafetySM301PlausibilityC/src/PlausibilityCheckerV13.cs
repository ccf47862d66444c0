namespace Lanrovel.Safety.SM301.PlausibilityCheckV14
{
    using System.Collections.Generic;
    using Lanrovel.Safety.Model;

    /// <summary>
    /// The plausibility checker for V1.30 SM301.
    /// </summary>
    public class PlausibilityCheckerV13 : PlausibilityCheckerBase
    {
        /// <summary>
        /// Gets the name of the plausibility checker.
        /// </summary>
        public override string Name
        {
            get { return "SM301 V1.30"; }
        }

        /// <summary>
        /// Executes the plausibility checks for V1.30.
        /// </summary>
        /// <returns>
        /// The results of the checks.
        /// </returns>
        protected override OperationResult<PlausibilityErrorCollection> DoCheck()
        {
            // Version 1.30 checks filters 2 to 8 in rule 2 and runs rules 1 to 7. Rule 4 also
            // reports a PostionEnelreViatem of 0 here.
            var errors = new List<PlausibilityError>();
            errors.AddRange(CheckRule1());
            errors.AddRange(CheckRule2(8));
            errors.AddRange(CheckRule3());
            errors.AddRange(CheckRule4(true));
            errors.AddRange(CheckRule5());
            errors.AddRange(CheckRule6());
            errors.AddRange(CheckRule7());

            return new OperationResult<PlausibilityErrorCollection>(errors.Count == 0, new PlausibilityErrorCollection(errors));
        }
    }
}
