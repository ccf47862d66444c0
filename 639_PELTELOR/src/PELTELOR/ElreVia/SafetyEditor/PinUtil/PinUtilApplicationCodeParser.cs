/*
 * Splits an application code blob into its single objects and reads each object's header and meta
 * string table to build one ObjectEntry per object. For the object typed App it also keeps the
 * application name and comment. It then reads on through the content string table to the AppParams
 * section to get the target execution version. All section readers of one object share one
 * SafetyCodeReader, so they must run in the order the sections appear in the blob. Call
 * ReadAllObjectsMetaData before reading ObjectList or the App properties; until then the list is
 * null and the strings are empty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;

namespace PELTELOR.ElreVia.SafetyEditor.PinUtil
{
    [ConditionalActivateMessages("AP.Safety")]
    class PinUtilApplicationCodeParser
    {
        /// <summary>
        /// Null until ReadAllObjectsMetaData runs; each call replaces it with a fresh list.
        /// </summary>
        private List<IObjectEntry> _objectList;
        private readonly byte[] _appCode;
        /// <summary>
        /// These three stay empty when no object of type App is found; with several App objects the
        /// last one read wins.
        /// </summary>
        private string _stAppName = string.Empty;
        private string _stAppComment = string.Empty;
        private string _stExecutionVersion = string.Empty;

        internal PinUtilApplicationCodeParser(byte[] appCode)
        {
            Debug.Assert(appCode != null);
            _appCode = appCode;
        }

        internal void ReadAllObjectsMetaData()
        {
            _objectList = new List<IObjectEntry>();
            // Each element is one object's code, and a fresh reader per object starts at that
            // object's first section.
            List<byte[]> objectCodeList = SafetyCodeReader.SplitCodeIntoSingleObjects(_appCode);
            foreach(byte[] currentObjectCode in objectCodeList)
            {
                SafetyCodeReader scr = new SafetyCodeReader(currentObjectCode);

                PinUtilMetaInfoReader pumir = new PinUtilMetaInfoReader(scr);
                pumir.ReadSection();//read the crc beforehand so we don't overwrite the codereader's pointer in the array

                // Resolves the name, version and comment ids taken from the header, so it has to
                // be read right after the header while the shared reader moves only forward.
                PinUtilStringTableReader pustr = new PinUtilStringTableReader(scr, CodeFormatSectionTags.MetaStringTable);
                pustr.ReadSection();


                CodeFormatObjectType type;
                string stName;
                string stVersion;
                string stComment;
                uint uContentCrc;
                pumir.GetMetaInfo(pustr, out type, out stName, out stVersion, out stComment, out uContentCrc);

                if(CodeFormatObjectType.App == type)
                {
                    _stAppName = stName;
                    _stAppComment = stComment;

                    // Read to move the shared reader past the content string table, so that the
                    // AppParams tag check in the next reader finds its tag at the current
                    // position.
                    PinUtilStringTableReader pustr2 = new PinUtilStringTableReader(scr, CodeFormatSectionTags.ContentStringTable);
                    pustr2.ReadSection();

                    PinUtilExecutionVersionReader pueir = new PinUtilExecutionVersionReader(scr);
                    pueir.ReadSection();
                    _stExecutionVersion = PinUtilApplicationCodeParser.ConvertExecutionVersionToString(pueir.GetTargetExecutionVersion());
                }
                else
                {
                    CodeFormatHelper.DoNothingButRespectCodingRules();
                    //nothing to add
                }
                // Config names must contain ":CONFIG"; everything from its last occurrence on is
                // cut, so "Cfg1:CONFIG" becomes "Cfg1". Without the marker LastIndexOf gives -1
                // and Remove throws ArgumentOutOfRangeException.
                if(CodeFormatObjectType.Config == type)
                {
                    //for the config, the name must be modified. Config folder gets domain "<configname>
                    stName = stName.Remove(stName.LastIndexOf(":CONFIG"));
                }
                else
                {
                    CodeFormatHelper.DoNothingButRespectCodingRules();
                    //nothing to add
                }
                // The domain is left empty here, and the type string comes from
                // ConvertShortTypeToString, which gives null for any type it doesn't list.
                _objectList.Add(new ObjectEntry(stName, String.Empty, PinUtilApplicationCodeParser.ConvertShortTypeToString(type), stVersion, uContentCrc));
            }
        }

        /// <summary>
        /// Maps object types to the short codes stored in object lists; a type not named in the
        /// switch yields null.
        /// </summary>
        internal static string ConvertShortTypeToString(CodeFormatObjectType type)
        {
            switch(type)
            {
                case CodeFormatObjectType.Program:
                    return "PRG";
                case CodeFormatObjectType.FunctionBlock:
                    return "FB";
                case CodeFormatObjectType.Task:
                    return "TASK";
                case CodeFormatObjectType.App:
                    return "APP";
                case CodeFormatObjectType.GVL:
                    return "GVL";
                case CodeFormatObjectType.Mapping:
                    return "MAP";
                case CodeFormatObjectType.Config:
                    return "CNF";
            }
            return null;
        }

        private static string ConvertExecutionVersionToString(uint uExecutionVersion)
        {
            return String.Format("{0}.{1}.{2}.{3}", (byte)(uExecutionVersion >> 24), (byte)(uExecutionVersion >> 16), (byte)(uExecutionVersion >> 8), (byte)(uExecutionVersion >> 0));
        }

        public string AppName
        {
            get
            {
                return _stAppName;
            }
        }
        public string AppComment
        {
            get
            {
                return _stAppComment;
            }
        }
        public string ExecutionVersion
        {
            get
            {
                return _stExecutionVersion;
            }
        }

        internal List<IObjectEntry> ObjectList
        {
            get
            {
                return _objectList;
            }
        }
    }
}
