namespace Lanrovel.Safety.SM301.PlausibilityCheckV14
{
    using System.Collections.Generic;
    using Lanrovel.Safety.Model;

    /// <summary>
    /// The plausibility checker for V1.10 SM301.
    /// </summary>
    public class PlausibilityCheckerV11 : PlausibilityCheckerBase
    {
        /// <summary>
        /// Gets the name of the plausibility checker.
        /// </summary>
        public override string Name
        {
            get { return "SM301 V1.10"; }
        }

        /// <summary>
        /// Executes the plausibility checks for V1.10.
        /// </summary>
        /// <returns>
        /// The results of the checks.
        /// </returns>
        protected override OperationResult<PlausibilityErrorCollection> DoCheck()
        {
            
            // Version 1.10 checks filters 2 to 6 in rule 2 and adds rule 3. Success means the
            // error list is empty.
            var errors = new List<PlausibilityError>();
            errors.AddRange(CheckRule1());
            errors.AddRange(CheckRule2(6));
            errors.AddRange(CheckRule3());

            return new OperationResult<PlausibilityErrorCollection>(errors.Count == 0, new PlausibilityErrorCollection(errors));
        }
    }
}
