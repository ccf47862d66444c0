/*
 * Makes names valid and unique as IEC identifiers. It replaces invalid characters, prefixes a
 * leading digit and collapses underscore runs, then checks the result with a language scanner.
 * EscapedUniqueIdentifier adds a numeric suffix until the name is new to a case-insensitive set.
 * That set lives as long as the instance, so uniqueness holds only among names issued by the same
 * creator.
 */
using static ELREVIA.OpcUaDataModel.APEnvironment;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace ELREVIA.OpcUaDataModel.Domain.IecTypeMapping
{
    [TypeGuid("{57CD636A-464F-4FDE-BD57-5928ECA799A0}")]
    public class IecIdentifierCreator : IIecIdentifierCreator
    {
        private readonly IScanner _scanner;
        /// <summary>
        /// Case-insensitive, so "Motor" and "motor" count as the same name.
        /// </summary>
        private readonly HashSet<string> _usedIdentifiers = new HashSet<string>(System.StringComparer.InvariantCultureIgnoreCase);
        private readonly Regex _multipleUnderlinePattern = new Regex("[_]+");
        /// <summary>
        /// Only ASCII letters, digits and underscore survive; a character such as "ä" or a space
        /// becomes "_".
        /// </summary>
        private readonly Regex _invalidCharPattern = new Regex("[^a-zA-Z0-9_]");

        public IecIdentifierCreator()
        {
            _scanner = LMServiceProvider.CreatorService.CreateScanner(string.Empty, false, false, false, false);
        }

        private string RemoveDoubleUnderlines(string value)
        {
            return _multipleUnderlinePattern.Replace(value, "_");
        }

        public bool IsIECIdentifier(string value)
        {
            // The one scanner is reinitialised on every call. The name passes only if the token
            // list is exactly Identifier followed by Eof; an empty string yields just Eof and
            // fails.
            _scanner.Initialize(value);
            List<TokenType> tokens = new List<TokenType>();
            var token = _scanner.GetNext(out var _);
            tokens.Add(token);
            while (TokenType.Eof != token)
            {
                token = _scanner.GetNext(out var _);
                tokens.Add(token);
            }
            return 2 == tokens.Count && TokenType.Identifier == tokens[0] && TokenType.Eof == tokens[1];
        }

        public string EscapedUniqueIdentifier(string name)
        {
            int i = 1;
            var epand = name = EscapedIdentifier(name);
            // Escapes once, then tries the suffixes _1, _2 and so on against that escaped base
            // until Add succeeds. For example, if "Motor" is taken, "motor" becomes "motor_1".
            // Suffixed names are not rechecked with IsIECIdentifier.
            while (!_usedIdentifiers.Add(name))
            {
                name = RemoveDoubleUnderlines(epand + "_" + i.ToString());
                i++;
            }
            return name;
        }

        public string EscapedIdentifier(string name)
        {
            name = _invalidCharPattern.Replace(name, "_");

            // Example: "3 phase-A" became "3_phase_A" above and gets "_3_phase_A" here. For empty
            // text, FirstOrDefault gives '\0' and no prefix is added.
            if (char.IsDigit(name.FirstOrDefault()))
            {
                name = "_" + name;
            }

            // Runs after the replacements, so "a  b", which became "a__b", ends as "a_b".
            name = RemoveDoubleUnderlines(name);

            // Names that still do not scan as a single identifier, such as keywords or empty text,
            // get a "_fenvavel" suffix.
            if (!IsIECIdentifier(name))
            {
                name = RemoveDoubleUnderlines(name + "_fenvavel");
            }

            return name;
        }
    }
}
