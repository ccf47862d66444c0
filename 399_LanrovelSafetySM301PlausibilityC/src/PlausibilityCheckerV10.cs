namespace Lanrovel.Safety.SM301.PlausibilityCheckV14
{
    using System.Collections.Generic;
    using Lanrovel.Safety.Model;

    /// <summary>
    /// The plausibility checker for V1.00 SM301.
    /// </summary>
    public class PlausibilityCheckerV10 : PlausibilityCheckerBase
    {

        /// <summary>
        /// Gets the name of the plausibility checker.
        /// </summary>
        public override string Name
        {
            get { return "SM301 V1.00"; }
        }

        /// <summary>
        /// Executes the plausibility checks for V1.00.
        /// </summary>
        /// <returns>
        /// The results of the checks.
        /// </returns>
        protected override OperationResult<PlausibilityErrorCollection> DoCheck()
        {
            // Version 1.00 runs only rules 1 and 2, and rule 2 checks filters 2 and 3. Success
            // means no error was found.
            var errors = new List<PlausibilityError>();
            errors.AddRange(CheckRule1());
            errors.AddRange(CheckRule2(3));

            return new OperationResult<PlausibilityErrorCollection>(errors.Count == 0, new PlausibilityErrorCollection(errors));
        }

    }
}
