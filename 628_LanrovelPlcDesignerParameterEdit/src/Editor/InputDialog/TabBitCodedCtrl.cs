using System.Collections.Generic;
using System.Linq;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputDialog
{
    /// <summary>
    /// The bit-coding page of the pragma dialog: one row a bit of the data type, each with its
    /// English and German text; bits left without text are not written.
    /// </summary>
    internal class TabBitCodedCtrl : TabValueTextCtrl
    {
        private int bitSize;

        public TabBitCodedCtrl()
            : base(ResourcesEditor.ColBitCodedBit, ResourcesEditor.ColBitCodedText, ResourcesEditor.ColBitCodedTextDE)
        {
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
        }

        /// <summary>Shows a row for each of the type's bits with the texts of the English and the German attribute (texts[0], texts[1]).</summary>
        public void Init(TypeClass typeClass, int bitSize, string[] texts)
        {
            this.bitSize = bitSize;
            var english = Parse(texts[0]);
            var german = Parse(texts[1]);
            grid.Columns[ColNumber].ReadOnly = true;
            Fill(Enumerable.Range(0, System.Math.Max(bitSize, 0)).Select(bit => new[]
            {
                bit.ToString(),
                english.FirstOrDefault(p => p.Key == bit.ToString()).Value ?? string.Empty,
                german.FirstOrDefault(p => p.Key == bit.ToString()).Value ?? string.Empty
            }).ToList());
        }

        /// <summary>The English and the German bit-coding attribute values.</summary>
        public string[] GetBitCodedValues() => Format(e => true);

        /// <summary>A type without a bit size cannot be bit coded.</summary>
        protected override string CheckEntries(List<string[]> entries)
            => bitSize <= 0 ? ResourcesEditor.ErrorBitCodedWrongDataTypeForBitCodedList : null;
    }
}
