/*
 * Checks a set of parameter values against the plausibility rules that apply to one device family.
 * CheckPlausibility copies the values into a shared list, reads the safety option description
 * version from DescriptionManager, and builds a PlausibilityRules object over that list and
 * version. CheckRules then picks a per-family method from the deviceFamily string. Each per-family
 * method runs a fixed sequence of rule checks, keeps every non-null error, and reports success
 * only when none were found. The rules and parameterValues fields are overwritten on every call,
 * so one instance holds the state of one check at a time, and the per-family methods depend on
 * CheckPlausibility having set rules first.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Strategies;
using Lanrovel.Safety.Services;

namespace Lanrovel.Safety.PlausibilityCheckISeries
{
    public class PlausibilityCheckISeriesDevice : IPlausibilityCheckStrategy
    {
        /// <summary>
        /// CheckRules matches these names exactly through a case-sensitive string switch, so a
        /// family string that differs in case or spacing falls to the default branch and throws.
        /// </summary>
        private const string I950DeviceFamilyName = "i950 ES";
        private const string I750ExtendedSafetyDeviceFamilyName = "i750 ES";
        private const string I750AdvancedSafetyDeviceFamilyName = "i750 AS";
        private const string I650ExtendedSafetyDeviceFamilyName = "i650 ES";
        /// <summary>
        /// Holds the rule set built on the most recent call that found a description version; it is
        /// null until such a call, which is why it is only read from the methods that CheckRules
        /// reaches after it is assigned.
        /// </summary>
        private PlausibilityRules rules;
        /// <summary>
        /// The same list object is reused on every call and handed to each new PlausibilityRules,
        /// so after a call it holds only the values of that latest call.
        /// </summary>
        private readonly List<IParameterValue> parameterValues = new List<IParameterValue>();

        /// <summary>
        /// A null manager is accepted here; CheckPlausibility's null-conditional read then yields
        /// no version and returns the failed, empty result.
        /// </summary>
        public PlausibilityCheckISeriesDevice(IDescriptionManager descriptionmanager)
        {
            DescriptionManager = descriptionmanager;
        }

        /// <summary>
        /// The internal setter lets code in this assembly swap the manager between calls; the
        /// version is read afresh on each CheckPlausibility call, so a swap takes effect on the
        /// next check.
        /// </summary>
        internal IDescriptionManager DescriptionManager { get; set; }

        public string Name => "PlausibilityCheckISeries";

        /// <summary>
        /// A null values argument throws before any state changes. An empty sequence is accepted,
        /// and the rules decide what an empty set means. The outcome is either the no-version
        /// failure or the result of the family's rule set.
        /// </summary>
        public virtual OperationResult<PlausibilityErrorCollection> CheckPlausibility(IEnumerable<IParameterValue> values, string deviceFamily)
        {
            if (null == values)
            {
                throw new System.ArgumentNullException(nameof(values));
            }

            // Clearing first keeps values from an earlier call from mixing into this check.
            parameterValues.Clear();
            parameterValues.AddRange(values);

            // The null-conditional chain gives null when the manager, its SafetyOptionDescription,
            // or that description's Version is null, so all three cases take the same early
            // return.
            var currentSafetyOptionDescriptionVersion = DescriptionManager?.SafetyOptionDescription?.Version;

            if (null == currentSafetyOptionDescriptionVersion)
            {
                // This reports not plausible but carries no errors, so a caller sees a failure
                // with an empty collection. The rules field is left as it was, but this path never
                // reads it.
                return new OperationResult<PlausibilityErrorCollection>(false, new PlausibilityErrorCollection());
            }

            // The rules are built only once a version is known, and they are built over the
            // freshly filled list, so they always see this call's values.
            rules = new PlausibilityRules(parameterValues, currentSafetyOptionDescriptionVersion);

            // An unrecognised family throws from CheckRules after parameterValues and rules have
            // already been replaced by this call's data.
            return CheckRules(deviceFamily);
        }

        /// <summary>
        /// Checks the rules.
        /// </summary>
        private OperationResult<PlausibilityErrorCollection> CheckRules(string deviceFamily)
        {
            // The empty string and null both route to the i950 rule set, the same as "i950 ES".
            // For example, "i750 AS" runs two checks, while "i750 as" matches no case and throws
            // ArgumentException.
            switch (deviceFamily)
            {
                case "":
                case I950DeviceFamilyName:
                case null:
                    return CheckRulesI950();
                case I750ExtendedSafetyDeviceFamilyName:
                    return CheckRulesI750ExtendedSafety();
                case I750AdvancedSafetyDeviceFamilyName:
                    return CheckRulesI750AdvancedSafety();
                case I650ExtendedSafetyDeviceFamilyName:
                    return CheckRulesI650ExtendedSafety();
                default:
                    throw new ArgumentException("Unexpected device family for plausibility check");
            }
        }

        /// <summary>
        /// Runs the broadest set, 36 rule checks called in ascending number order. Each check
        /// returns null when it passes and an error object when it fails, so the order of the
        /// resulting errors follows the order of these calls.
        /// </summary>
        private OperationResult<PlausibilityErrorCollection> CheckRulesI950()
        {
            // Errors are gathered here rather than returned early, so one failing rule does not
            // stop the later checks from running.
            var plausibilityErrors = new List<PlausibilityError>();

            var plausibilityError = rules.CheckRule1();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule2();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule3();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule4();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule5();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule6();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule7();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule8();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule9();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule10();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule11();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule12();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule13();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule14();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule15();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule16();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule17();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule18();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule19();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule23();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule24();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule25();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule26();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule27();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule29();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule30();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule31();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule32();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule33();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule35();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule36();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule37();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule38();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule39();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule40();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule46();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            // Success is true only when no check produced an error. For example, if Rule3 and
            // Rule27 both fail, the result is false with two errors, in the order Rule3 then
            // Rule27.
            return new OperationResult<PlausibilityErrorCollection>(plausibilityErrors.Count == 0, new PlausibilityErrorCollection(plausibilityErrors));
        }

        /// <summary>
        /// The i750 ES set runs eleven checks: 6, 8, 9, 12, 13, 14, 15, 16, 19, 27 and 29. All of
        /// them are also in the i950 set, and the same null-means-pass collection pattern applies.
        /// </summary>
        private OperationResult<PlausibilityErrorCollection> CheckRulesI750ExtendedSafety()
        {
            var plausibilityErrors = new List<PlausibilityError>();

            var plausibilityError = rules.CheckRule6();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule8();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule9();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule12();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule13();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule14();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule15();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule16();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule19();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule27();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule29();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            // Uses the same success rule as the i950 set: true only when the error list is empty.
            return new OperationResult<PlausibilityErrorCollection>(plausibilityErrors.Count == 0, new PlausibilityErrorCollection(plausibilityErrors));
        }

        /// <summary>
        /// The i750 AS set runs only Rule27 and Rule29, the two checks that every per-family method
        /// here calls.
        /// </summary>
        private OperationResult<PlausibilityErrorCollection> CheckRulesI750AdvancedSafety()
        {
            var plausibilityErrors = new List<PlausibilityError>();

            var plausibilityError = rules.CheckRule27();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule29();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            return new OperationResult<PlausibilityErrorCollection>(plausibilityErrors.Count == 0, new PlausibilityErrorCollection(plausibilityErrors));
        }

        /// <summary>
        /// The i650 ES set calls CheckRule5b, which no other family method here uses, in place of
        /// CheckRule5, and then runs the shared Rule27 and Rule29 checks.
        /// </summary>
        private OperationResult<PlausibilityErrorCollection> CheckRulesI650ExtendedSafety()
        {
            var plausibilityErrors = new List<PlausibilityError>();

            var plausibilityError = rules.CheckRule5b();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule27();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            plausibilityError = rules.CheckRule29();
            if (plausibilityError != null)
            {
                plausibilityErrors.Add(plausibilityError);
            }

            // Returns the collected errors in call order, so a failing CheckRule5b error always
            // comes before any Rule27 or Rule29 error.
            return new OperationResult<PlausibilityErrorCollection>(plausibilityErrors.Count == 0, new PlausibilityErrorCollection(plausibilityErrors));
        }
    }
}
