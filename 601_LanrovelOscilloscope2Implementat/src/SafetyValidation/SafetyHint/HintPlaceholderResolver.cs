/*
 * Replaces placeholders in hint text with values from a resolver that is chosen by the numeric
 * value at index 0x4000, subindex 0. Text comes back unchanged if it contains none of "%a", "%b"
 * or "%c", if that value is null, or if no resolver fits the value. Otherwise every regex match is
 * handed to the chosen resolver, and the result replaces it in the text.
 */
#region using
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
#endregion
namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation.SafetyHint
{
    internal class HintPlaceholderResolver
    {      
        private IToolBase Toolbase { get; set; }
        private ISafetyParameterValueStorage SafetyParameterValueStorage { get; set; }

        public HintPlaceholderResolver(IToolBase toolBase, ISafetyParameterValueStorage safetyParameterValueStorage)
        {                                   
            Toolbase = toolBase;                     
            SafetyParameterValueStorage = safetyParameterValueStorage;             
        }
       
        internal string GetResolvedValue(string text)
        {
            
            // This is a cheap pre-check before any device value is read. A null text throws here,
            // because an instance method is called on it.
            if (!(text.Contains("%a") || text.Contains("%b") || text.Contains("%c")))
            {
                return text;
            }
            IIndexAddress par4000Sub0 = Toolbase.ModelFactory.CreateAddress<IIndexAddress>(0x4000, 0x00);
            INumber par0x4000Value = SafetyParameterValueStorage.GetNumericValue(par4000Sub0);

            if (par0x4000Value == null)
            {               
                return text;
            }

            PlaceholderResolverBase placeholderResolver = null;
            // The branches are checked in order. On an "i750" platform, a value above 1 still uses
            // the greater-than-1 resolver, because the platform name is only tested when the value
            // is neither above 1 nor equal to 1.
            if (par0x4000Value.IsGreaterThan(1))
            {
                placeholderResolver = new Par0x4000ValGreaterThan1(Toolbase, SafetyParameterValueStorage);
            }
            else if (par0x4000Value.IsEqualTo(1))
            {
                placeholderResolver = new Par0x4000ValEqual1(Toolbase, SafetyParameterValueStorage);
            }
            else if (par0x4000Value.IsEqualTo(0)||Toolbase.TargetPlatformName.Equals("i750"))
            {
                placeholderResolver = new Par0x4000ValEqual0OrDevicei750(Toolbase, SafetyParameterValueStorage);
            }
            //If no resolver applies then return original text
            if (placeholderResolver==null)
            {                
                return text;
            }               
            var placeholders = GetPlaceholders(text);
            foreach (string placeholder in placeholders)
            {
                string resolvedValue = string.Empty;
                resolvedValue = placeholderResolver.GetResolvedValue(placeholder);

                // Replace swaps every occurrence, so a placeholder that repeats in the text is
                // fully handled on its first pass.
                text = text.Replace(placeholder, resolvedValue);
            }
            return text;
        }
        /// <summary>
        /// The pattern accepts %a or %b followed by two digits where the first is 0 to 3, or a bare
        /// %c. For example, "%a05" and "%b39" match, "%a45" does not, and in "%c12" only "%c"
        /// matches.
        /// </summary>
        private List<string> GetPlaceholders(string input)
        {
            var placeholders = new List<string>();

            // Define the regex pattern
            string pattern = @"%(?:[ab][0-3][0-9]|c)";

            // Match the pattern in the input string
            foreach (Match match in Regex.Matches(input, pattern))
            {
                placeholders.Add(match.Value);
            }
            return placeholders;
        }

    }
}
