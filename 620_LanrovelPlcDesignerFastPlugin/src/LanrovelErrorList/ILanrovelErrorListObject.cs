/*
 * Declares the contract for an error-list object that works like a text list: it has rows fetched
 * by index, a list of languages, and a text search that reports the row it hits. The contract also
 * covers adding, inserting and removing rows, and raising a change notice for a cell. Contents can
 * be dumped as plain text or XML, and text can be imported in any format named by
 * LanrovelErrorListFileType.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace Lanrovel.PlcDesigner.Fast.Plugin.LanrovelErrorList
{
    public interface ILanrovelErrorListObject : IObject, IGenericObject, IArchivable, ICloneable, IComparable, IStructuredLanguageModelProvider, ILanguageModelProvider
    {
        bool ContainsText(string stText, int nPos, out int nRow);
        int TextRefId { get; set; }
        int Count { get; }
        LanrovelErrorListRow GetTextListRowAt(int nRow);
        void RaiseTextListRowChanged(int iColumnIndex, string stColumnTitle, string stOldValue, string stNewValue);
        string GetUniqueIdString();
        void AddEmptyRow();
        void RemoveRow(int nRow);
        void InsertRow(LanrovelErrorListRow row, int nRow);
        ArrayList Languages { get; }
        void AddLanguage(string language);
        void RemoveLanguage(string language);
        void Dump(TextWriter writer);
        void Dump(XmlWriter writer);
        void Import(string stText, LanrovelErrorListFileType fileType);
    }

    public enum LanrovelErrorListFileType
    {
        Xml,
        Csv,
        Txt
    }
}
