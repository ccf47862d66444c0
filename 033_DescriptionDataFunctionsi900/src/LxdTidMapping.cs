/*
 * Holds, for one LXD file, lists of parameter and error mappings to numeric TIDs. Lookups scan a
 * list in order and return the first match as a decimal string, or null when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace DescriptionDataFunctions.i900
{
    internal class ParameterTidMapping
    {
        internal int Index { get; }
        internal int? SubIndex { get; }
        internal int Tid { get; }

        internal ParameterTidMapping(int index, int? subIndex, int tid)
        {
            Index = index;
            SubIndex = subIndex;
            Tid = tid;
        }
    }

    internal class ErrorTidMapping
    {
        internal int ErrorCode { get; }

        internal int TextListId { get; }

        internal int Tid { get; }

        internal ErrorTidMapping(int errorCode, int textListId, int tid)
        {
            ErrorCode = errorCode;
            TextListId = textListId;
            Tid = tid;
        }

        /// <summary>
        /// Resource id compared by GetErrorTid; for example, TextListId 5 and ErrorCode 12 give
        /// "Err_5.12".
        /// </summary>
        internal string Rid => $"Err_{TextListId}.{ErrorCode}";
    }

    internal class LxdTidMapping
    {
        internal LxdTidMapping(FileInfo fileInfo, string encodedType, Version version)
        {
            FileInfo = fileInfo;
            EncodedType = encodedType;
            Version = version;
            ParameterTidMappings = new List<ParameterTidMapping>();
            ErrorTidMappings = new List<ErrorTidMapping>();
        }

        internal FileInfo FileInfo { get; }

        internal string EncodedType { get; }

        internal Version Version { get; }

        internal List<ParameterTidMapping> ParameterTidMappings { get; }

        internal List<ErrorTidMapping> ErrorTidMappings { get; }

        /// <summary>
        /// An index without a sub-index matches a mapping whose SubIndex is null or 0; with a
        /// sub-index, only an equal SubIndex matches. Earlier entries win: entries (3, null, 10)
        /// and (3, 0, 11) make GetParameterTid(3, null) return "10".
        /// </summary>
        internal string GetParameterTid(int index,  int? subIndex)
        {
            foreach (var mapping in ParameterTidMappings)
            {
                if (mapping.Index == index)
                {
                    if (!subIndex.HasValue)
                    {
                        if (null == mapping.SubIndex)
                        {
                            return mapping.Tid.ToString();
                        }

                        if (0 == mapping.SubIndex)
                        {
                            return mapping.Tid.ToString();
                        }
                    }
                    else
                    {
                        if (mapping.SubIndex == subIndex)
                        {
                            return mapping.Tid.ToString();
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Needs an exact ordinal string match, so any difference in case or number formatting
        /// within errorRid finds nothing.
        /// </summary>
        internal string GetErrorTid(string errorRid)
        {
            foreach (var mapping in ErrorTidMappings)
            {
                if (mapping.Rid == errorRid)
                {
                    return mapping.Tid.ToString();
                }
            }

            return null;
        }
    }
}
