/*
 * Builds a string table and writes it as the section given to the constructor. AddString gives
 * each new string the next id from 0, GetStringRef returns a string's id, and WriteSection writes
 * the count and all added strings with their ids. The fixed entries for the empty string and the
 * type names are looked up like the others but never written, since the reading side already knows
 * them. Every string must be added before any GetStringRef or WriteSection call that needs it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;

namespace PELTELOR.ElreVia.SafetyEditor.PinUtil
{
    [ConditionalActivateMessages("AP.Safety")]
    class PinUtilStringTableWriter : AbstractPinUtilCodeSectionWriter
    {
        private readonly CodeFormatSectionTags _section;

        private readonly Dictionary<string, int> _stringToRefId = new Dictionary<string, int>();

        /// <summary>
        /// Next id to hand out; it also equals the number of added strings and is written as the
        /// entry count.
        /// </summary>
        private int _nCurrentId = 0;

        internal PinUtilStringTableWriter(SafetyCodeWriter scw, CodeFormatSectionTags section)
            : base(scw)
        {
            _section = section;
            _stringToRefId.Add(String.Empty, 0xFFFF);
            _stringToRefId.Add("SAFEBOOL", 33025);
            _stringToRefId.Add("SAFEBYTE", 33121);
            _stringToRefId.Add("SAFEINT", 33169);
            _stringToRefId.Add("SAFEWORD", 33153);
            _stringToRefId.Add("SAFEDWORD", 33185);
            _stringToRefId.Add("SAFEDINT", 33203);
            _stringToRefId.Add("SAFETIME", 33189);
            _stringToRefId.Add("BOOL", 33024);
            _stringToRefId.Add("BYTE", 33120);
            _stringToRefId.Add("INT", 33168);
            _stringToRefId.Add("WORD", 33152);
            _stringToRefId.Add("DWORD", 33184);
            _stringToRefId.Add("DINT", 33202);
            _stringToRefId.Add("TIME", 33188);
            _stringToRefId.Add("ILLEGAL", 33039);
        }

        internal override void WriteSection()
        {
            StartTag(_section);
            CodeWriter.WriteInt32(_nCurrentId);
            // Goes over the whole map, fixed entries included, and filters those out by their id.
            foreach(KeyValuePair<string, int> item in _stringToRefId)
            {
                if(!IsPrefefinedString(item.Value))
                {
                    // For added ids, which start at 0, the mask leaves the value unchanged.
                    int iTmpNStringId = 0xFFFF & item.Value;
                    CodeWriter.WriteCString(iTmpNStringId, item.Key);
                }
                else
                {
                    CodeFormatHelper.DoNothingButRespectCodingRules();
                    //dont write the predefined strings
                }
            }
            EndTag();
        }

        /// <summary>
        /// Fixed ids start at 33024, and 0xFFFF for the empty string lies above that too, so it is
        /// skipped as well.
        /// </summary>
        private static bool IsPrefefinedString(int nStringId) //static as we fear no state change
        {
            if(nStringId >= 33024)
            {
                return true;
            }
            CodeFormatHelper.DoNothingButRespectCodingRules();
            return false;
        }

        internal void AddString(string stToAdd)
        {
            Debug.Assert(stToAdd != null);
            // Adding a string twice, or a fixed name such as "INT", keeps the existing id and does
            // not advance the counter.
            if(HasStringRef(stToAdd))
            {
                return;
            }
            CodeFormatHelper.DoNothingButRespectCodingRules();
            _stringToRefId.Add(stToAdd, _nCurrentId++);
        }

        internal int GetStringRef(string stToLookup)
        {
            // Throws KeyNotFoundException for a string that was never added and isn't fixed.
            return _stringToRefId[stToLookup];
        }

        private bool HasStringRef(string stToLookup)
        {
            return _stringToRefId.ContainsKey(stToLookup);
        }
    }
}
