using System.Collections.Generic;
using System.Linq;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputDialog
{
    /// <summary>
    /// The enum page of the pragma dialog (and the menu dialog's list): the values a parameter may
    /// take, each with its English and German text.
    /// </summary>
    internal class TabEnumCtrl : TabValueTextCtrl
    {
        private TypeClass typeClass;

        public TabEnumCtrl()
            : base(ResourcesEditor.ColEnumInfoValue, ResourcesEditor.ColEnumInfoText, ResourcesEditor.ColEnumInfoTextDE)
        {
        }

        /// <summary>Shows the entries of the English and the German enum attribute (texts[0], texts[1]).</summary>
        public void Init(TypeClass typeClass, string[] texts)
        {
            this.typeClass = typeClass;
            var english = Parse(texts[0]);
            var german = Parse(texts[1]);
            var values = english.Select(p => p.Key).Concat(german.Select(p => p.Key)).Distinct();
            Fill(values.Select(v => new[]
            {
                v,
                english.FirstOrDefault(p => p.Key == v).Value ?? string.Empty,
                german.FirstOrDefault(p => p.Key == v).Value ?? string.Empty
            }).ToList());
        }

        /// <summary>The English and the German enum attribute values.</summary>
        public string[] GetEnumValues() => Format(e => e[ColNumber].Length > 0);

        /// <summary>The values of the entries.</summary>
        public string[] GetSelectionNumbers() => Entries().Select(e => e[ColNumber]).Where(v => v.Length > 0).ToArray();

        /// <summary>
        /// At least one entry; every value fits the data type and stands once; each has a text in
        /// both languages.
        /// </summary>
        protected override string CheckEntries(List<string[]> entries)
        {
            if (entries.Count == 0)
                return ResourcesEditor.ErrorEnumInfoNoText;
            if (entries.Any(e => e[ColNumber].Length == 0 || !Helper.CheckValueLimits(typeClass, e[ColNumber])))
                return ResourcesEditor.ErrorEnumInfoWrongValueForDataType;
            if (entries.GroupBy(e => e[ColNumber].ToLowerInvariant()).Any(g => g.Count() > 1))
                return ResourcesEditor.ErrorEnumInfoValueExistTwice;
            if (entries.Any(e => e[ColText].Length == 0))
                return ResourcesEditor.ErrorEnumInfoNoText;
            if (entries.Any(e => e[ColTextDE].Length == 0))
                return ResourcesEditor.ErrorEnumInfoNotEveryGermanTextExist;
            return null;
        }
    }
}
