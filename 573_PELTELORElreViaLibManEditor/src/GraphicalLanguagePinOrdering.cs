/*
 * Orders a signature's variables for graphical display, using pin presentation attributes on the
 * signature. Each attribute holds a comma-separated list of variable names, and variables are
 * placed in that order. A '*' entry marks where all variables not named in the list are inserted;
 * without it, those variables go after the named ones. OrderVariables applies the inputs attribute
 * to input and in-out variables and the outputs attribute to output variables, then appends
 * variables that have neither flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor
{
    static class GraphicalLanguagePinOrdering
    {
        public const string ATTRIBUTE_PIN_PRESENTATION_ORDER_INPUTS = "pin_presentation_order_inputs";

        public const string ATTRIBUTE_PIN_PRESENTATION_ORDER_OUTPUTS = "pin_presentation_order_outputs";

        public const char ATTRIBUTE_PIN_ORDER_SEPERATOR = '*';

        /// <summary>
        /// Appends every variable whose OrgName matches no entry in orderedNames, compared
        /// case-insensitively, keeping their incoming order.
        /// </summary>
        public static void InsertUndefinedVariables(LList<VariableInfo> orderedResult, IEnumerable<VariableInfo> allVariables, IList<string> orderedNames)
        {
            orderedResult.AddRange(allVariables.Where(p => !orderedNames.Any(q => q.Equals(p.Variable.OrgName, StringComparison.InvariantCultureIgnoreCase))));
        }

        /// <summary>
        /// Always assigns a new list to orderedNames. Returns false with that list empty when the
        /// signature is null or lacks the attribute, and returns false if parsing throws. Entries
        /// are trimmed, so "a, b" yields a and b.
        /// </summary>
        public static bool GetPinOrderFromAttribute(ISignature sign, string stAttributeName, out IList<string> orderedNames)
        {
            orderedNames = new LList<string>();

            if (sign == null || (!sign.HasAttribute(stAttributeName)))
                return false;

            string attributeValue = sign.GetAttributeValue(stAttributeName);
            try
            {
                foreach (string name in attributeValue.Split(','))
                {
                    // adding an entry per pin to the list
                    orderedNames.Add(name.Trim());
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static IEnumerable<VariableInfo> OrderVariables(ISignature sign, IEnumerable<VariableInfo> variables)
        {
            string[] pinOrderAttributes = { ATTRIBUTE_PIN_PRESENTATION_ORDER_INPUTS, ATTRIBUTE_PIN_PRESENTATION_ORDER_OUTPUTS };

            // variables with pin groups keep their order
            if (variables.Any(p => p.Variable.HasAttribute("pingroup")))
                return variables;

            LList<VariableInfo> orderedResult = new LList<VariableInfo>(variables.Count());

            IEnumerable<VariableInfo> inoutVariables = variables.Where(p => p.Variable.GetFlag(VarFlag.Input) || p.Variable.GetFlag(VarFlag.InOut));
            IEnumerable<VariableInfo> outputVariables = variables.Where(p => p.Variable.GetFlag(VarFlag.Output));
            // Variables with none of the Input, InOut or Output flags; they end up after both
            // ordered groups.
            IEnumerable<VariableInfo> inputVariables = variables.Except(inoutVariables.Union(outputVariables));

            foreach (var pinOrderAttribute in pinOrderAttributes)
            {
                OrderVariables(sign, orderedResult, inoutVariables, outputVariables, pinOrderAttribute);
            };

            orderedResult.AddRange(inputVariables);

            return (orderedResult.ToArray());
        }

        /// <summary>
        /// Example for the names "b, *, a" over variables a, b and c: b is added, '*' inserts c,
        /// then a is added, giving b, c, a. Without '*', the names "b, a" give b, a and then c.
        /// Names that match no variable are ignored, and without the attribute the variables keep
        /// their order.
        /// </summary>
        private static void OrderVariables(ISignature sign, LList<VariableInfo> orderedResult, IEnumerable<VariableInfo> inputVariables, IEnumerable<VariableInfo> outputVariables, string attribute)
        {
            IEnumerable<VariableInfo> vars = attribute == ATTRIBUTE_PIN_PRESENTATION_ORDER_INPUTS ? inputVariables : outputVariables;

            IList<string> orderedNames;
            if (GraphicalLanguagePinOrdering.GetPinOrderFromAttribute(sign, attribute, out orderedNames))
            {
                foreach (string variableName in orderedNames)
                {
                    if (variableName == GraphicalLanguagePinOrdering.ATTRIBUTE_PIN_ORDER_SEPERATOR.ToString())
                    {
                        GraphicalLanguagePinOrdering.InsertUndefinedVariables(orderedResult, vars, orderedNames);
                    }
                    else
                    {
                        VariableInfo variable = vars.FirstOrDefault(p => p.Variable.OrgName.Equals(variableName, StringComparison.InvariantCultureIgnoreCase));
                        if (variable != null)
                            orderedResult.Add(variable);
                    }
                }

                if (orderedNames.IndexOf(GraphicalLanguagePinOrdering.ATTRIBUTE_PIN_ORDER_SEPERATOR.ToString()) < 0)
                {
                    GraphicalLanguagePinOrdering.InsertUndefinedVariables(orderedResult, vars, orderedNames);
                }
            }
            else
            {
                orderedResult.AddRange(vars);
            }
        }
    }
}
