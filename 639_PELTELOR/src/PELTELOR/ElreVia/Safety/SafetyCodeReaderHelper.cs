/*
 * Reads a task's code section and turns declaration records into display strings, resolving their
 * string and value ids through the string, view-only and value table readers. Each of the three
 * declaration methods records the first type seen for a name in a map shared across calls, which
 * GetDeclDataType later reads. So a name's type can only be looked up after one of those methods
 * has handled its declaration.
 */
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Safety
{
    public class SafetyCodeReaderHelper
    {
        /// <summary>
        /// Maps a declaration name to its type string. When a name comes up again, the type from
        /// its first entry is kept.
        /// </summary>
        private Dictionary<string, string> _declToDatatype = new Dictionary<string, string>();

        public SafetyCodeReaderHelper()
        {
        }



        /// <summary>
        /// Walks the task-code section one code line at a time and appends the name of each called
        /// POU to stCheckedPOUs, duplicates included. Example: nOverallLen 24 gives reads at cnt 8,
        /// 12, 16 and 20, so the EndOfCode line must be the one read at cnt 20.
        /// </summary>
        internal void ReadModTaskCode(SafetyCodeReader scr, SafetyStringTableReader sstr, ref List<string> stCheckedPOUs)
        {
            int nActualTag = scr.ReadSectionTag();
            // A mismatched tag throws, so no code lines are read from the wrong section.
            CheckSectionTag(nActualTag, CodeFormatSectionTags.ModTaskCode);
            int nOverallLen = scr.ReadInt32();

            int cnt = 8;
            while (cnt < nOverallLen)
            {
                int nOps, nOperator;
                scr.ReadCodeLine(out nOps, out nOperator);
                // The operation byte is shifted into the top byte so it can be compared with the
                // SafetyOpCodes values.
                SafetyOpCodes uOpCode = (SafetyOpCodes)((uint)(nOps << 24));
                switch (uOpCode)
                {
                    case SafetyOpCodes.PushAdr:
                    case SafetyOpCodes.CallBegin:
                    case SafetyOpCodes.CallEnd:
                        break;
                    case SafetyOpCodes.CallPou:
                        stCheckedPOUs.Add(sstr.GetString(nOperator));
                        break;
                    case SafetyOpCodes.EndOfCode:
                        // EndOfCode is accepted only as the last code line of the section;
                        // anywhere else it is treated as a format error.
                        if (cnt != nOverallLen - 4)
                        {
                            throw new SafetyException(StringsSafety.InternalErrorOccured);
                        }
                        break;
                    // Any opcode not listed here stops the read with a SafetyException.
                    default: throw new SafetyException(StringsSafety.InternalErrorOccured);
                }
                cnt += 4;
            }
        }

        internal void CreateDeclarationEntry2(Declaration2 decl,
            SafetyStringTableReader sstr,
            SafetyValueTableReader svtr,
            out string stScope,
            out string stName,
            out string stType,
            out string stInitialValue,
            out string stComment,
            out bool bOutCommented)
        {
            stScope = decl.Scope.ToString();
            stName = sstr.GetString(decl.NameStringRef);
            // With a value reference, the type comes from the low byte of the constant's value
            // info. Without one, TypeOrInitRef is itself the string id of the type name.
            if (decl.HasValueRef)
            {
                stType = svtr.GetTypeOfValue(decl.TypeOrInitRef);
            }
            else
            {
                stType = sstr.GetString(decl.TypeOrInitRef);
            }

            if (!_declToDatatype.ContainsKey(stName))
            {
                _declToDatatype.Add(stName, stType);
            }

            // An initial value exists only when the declaration carries a value reference.
            if (svtr == null || !decl.HasValueRef)
            {
                stInitialValue = string.Empty;
            }
            else
            {
                stInitialValue = svtr.GetValueStringRepresentation(decl.TypeOrInitRef);
            }

            stComment = sstr.GetString(decl.CommentStringRef);
            bOutCommented = decl.OutCommented;
        }

        /// <summary>
        /// Works like CreateDeclarationEntry2, except that the comment comes from a separate table
        /// and is left empty when that table has no entry for the id.
        /// </summary>
        internal void CreateNVLSenderDeclarationEntry(Declaration2 decl,
            SafetyStringTableReader sstr,
            SafetyStringTableReader viewOnly,
            SafetyValueTableReader svtr,
            out string stScope,
            out string stName,
            out string stType,
            out string stInitialValue,
            out string stComment,
            out bool bOutCommented)
        {
            stScope = decl.Scope.ToString();
            stName = sstr.GetString(decl.NameStringRef);
            if (decl.HasValueRef)
            {
                stType = svtr.GetTypeOfValue(decl.TypeOrInitRef);
            }
            else
            {
                stType = sstr.GetString(decl.TypeOrInitRef);
            }

            if (!_declToDatatype.ContainsKey(stName))
            {
                _declToDatatype.Add(stName, stType);
            }

            if (svtr == null || !decl.HasValueRef)
            {
                stInitialValue = string.Empty;
            }
            else
            {
                stInitialValue = svtr.GetValueStringRepresentation(decl.TypeOrInitRef);
            }

            stComment = string.Empty;
            if (viewOnly.HasStringRef(decl.CommentStringRef))
            {
                stComment = viewOnly.GetString(decl.CommentStringRef);
            }
            bOutCommented = decl.OutCommented;
        }

        internal void CreateNVLReceiverDeclarationEntry(Declaration2 decl,
            int entryIndex,
            SafetyStringTableReader sstr,
            SafetyViewOnlyStringTableReader viewOnly,
            SafetyValueTableReader svtr,
            out string stScope,
            out string stName,
            out string stType,
            out string stInitialValue,
            out string stComment,
            out string stRemoteName,
            out bool bOutCommented)
        {
            stScope = decl.Scope.ToString();
            stName = sstr.GetString(decl.NameStringRef);
            if (decl.HasValueRef)
            {
                stType = svtr.GetTypeOfValue(decl.TypeOrInitRef);
            }
            else
            {
                stType = sstr.GetString(decl.TypeOrInitRef);
            }

            if (!_declToDatatype.ContainsKey(stName))
            {
                _declToDatatype.Add(stName, stType);
            }

            if (svtr == null || !decl.HasValueRef)
            {
                stInitialValue = string.Empty;
            }
            else
            {
                stInitialValue = svtr.GetValueStringRepresentation(decl.TypeOrInitRef);
            }

            bOutCommented = decl.OutCommented;

            stRemoteName = string.Empty;
            stComment = string.Empty;

            // View-only strings come in pairs per entry: the remote name, then the comment.
            // Example: entryIndex 3 reads keys 6 and 7, and each part stays empty if its key is
            // absent.
            int nViewOnlyEntriesCount = entryIndex * 2;

            if (viewOnly.HasIndex(nViewOnlyEntriesCount))
            {
                stRemoteName = viewOnly.GetStringAt(nViewOnlyEntriesCount);
            }

            if (viewOnly.HasIndex(nViewOnlyEntriesCount + 1))
            {
                stComment = viewOnly.GetStringAt(nViewOnlyEntriesCount + 1);
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for a name that no declaration method has handled yet.
        /// </summary>
        public string GetDeclDataType(string stDeclName)
        {
            return _declToDatatype[stDeclName];
        }


        internal void CheckSectionTag(int nActualTag, CodeFormatSectionTags expectedTag)
        {
            // Only the low byte of the expected tag is compared, against the top byte of the tag
            // read. Example: an expected tag whose low byte is 0x05 matches any read tag of the
            // form 0x05xxxxxx.
            if ((((int)expectedTag) & 0xFF) != ((nActualTag >> 24) & 0xFF))
            {
                throw new SafetyException(StringsSafety.InternalErrorOccured);
            }
        }
    }
}
