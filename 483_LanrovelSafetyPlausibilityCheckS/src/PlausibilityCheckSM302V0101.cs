/*
 * Runs a fixed sequence of plausibility rules over a set of parameter values and reports the
 * outcome. CheckPlausibility wraps the values in one PlausibilityRules instance and calls its rule
 * checks one after another. Each non-null PlausibilityError is gathered into a list. The result is
 * marked successful only when that list stays empty, and the collected errors are returned with
 * it.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Safety.Strategies;
using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.PlausibilityCheckSM302
{
    public class PlausibilityCheckSM302V0101 : IPlausibilityCheckStrategy
    {
        public string Name => "SM302 V1.1";

        public OperationResult<PlausibilityErrorCollection> CheckPlausibility(IEnumerable<IParameterValue> values, string deviceFamily)
        {
            // A null sequence is rejected before any rule runs, whereas an empty sequence passes
            // this guard and reaches the rules unchanged.
            if (values == null)
            {
                throw new ArgumentNullException(nameof(values));
            }

            // One rules object serves every check below, so all of them evaluate the same set of
            // values.
            PlausibilityRules rules = new PlausibilityRules(values);

            // Errors are appended in the order the checks are called, so the returned collection
            // follows that call order and not the numbering of the rules.
            List<PlausibilityError> errors = new List<PlausibilityError>();

            // A check that returns null found nothing to report and adds nothing, and every later
            // check still runs, so a single call can report several violations.
            PlausibilityError error = rules.CheckRule4();
            if (error != null)
            {
                errors.Add(error);
            }

            error = rules.CheckRule8();
            if (error != null)
            {
                errors.Add(error);
            }

            error = rules.CheckRule32();
            if (error != null)
            {
                errors.Add(error);
            }

            error = rules.CheckRule15();
            if (error != null)
            {
                errors.Add(error);
            }

            error = rules.CheckRule35();
            if (error != null)
            {
                errors.Add(error);
            }

            error = rules.CheckRule36();
            if (error != null)
            {
                errors.Add(error);
            }

            error = rules.CheckRule38();
            if (error != null)
            {
                errors.Add(error);
            }

            error = rules.CheckRule39();
            if (error != null)
            {
                errors.Add(error);
            }

            error = rules.CheckRule40();
            if (error != null)
            {
                errors.Add(error);
            }

            error = rules.CheckRule53();
            if (error != null)
            {
                errors.Add(error);
            }

            // The calls do not follow numeric order. Rules 4 through 53 come first, then rule 5
            // and the ones after it, so moving a call also moves where its error appears in the
            // result.
            error = rules.CheckRule5();
            if (error != null)
            {
                errors.Add(error);
            }

            error = rules.CheckRule7();
            if (error != null)
            {
                errors.Add(error);
            }

            error = rules.CheckRule18();
            if (error != null)
            {
                errors.Add(error);
            }

            error = rules.CheckRule20();
            if (error != null)
            {
                errors.Add(error);
            }

            error = rules.CheckRule13();
            if (error != null)
            {
                errors.Add(error);
            }

            error = rules.CheckRule26();
            if (error != null)
            {
                errors.Add(error);
            }

            error = rules.CheckRule27();
            if (error != null)
            {
                errors.Add(error);
            }

            error = rules.CheckRule28();
            if (error != null)
            {
                errors.Add(error);
            }

            error = rules.CheckRule30();
            if (error != null)
            {
                errors.Add(error);
            }

            error = rules.CheckRule31();
            if (error != null)
            {
                errors.Add(error);
            }

            error = rules.CheckRule46();
            if (error != null)
            {
                errors.Add(error);
            }

            error = rules.CheckRule11();
            if (error != null)
            {
                errors.Add(error);
            }

            error = rules.CheckRule12();
            if (error != null)
            {
                errors.Add(error);
            }

            error = rules.CheckRule14();
            if (error != null)
            {
                errors.Add(error);
            }

            error = rules.CheckRule33();
            if (error != null)
            {
                errors.Add(error);
            }

            error = rules.CheckRule34();
            if (error != null)
            {
                errors.Add(error);
            }

            // The success flag comes only from the error count. For example, two failing rules
            // give false with two errors, and zero failing rules give true with an empty
            // collection.
            return new OperationResult<PlausibilityErrorCollection>(
                errors.Count == 0,
                new PlausibilityErrorCollection(errors));
        }
    }
}
