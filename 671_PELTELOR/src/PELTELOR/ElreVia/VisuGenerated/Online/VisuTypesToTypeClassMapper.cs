using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisuGenerated.PluginAccess;
using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.VisuGenerated.Online
{
    /// <summary>
    /// Required for backward compability to provide less typed variables (byte, word, dword, lword, real, ...)
    /// </summary>
    internal sealed class VisuTypesToTypeClassMapper
    {
        /// <summary>
        /// Cache for the mapping
        /// </summary>
        private Dictionary<short, TypeClass> _htMapping = new Dictionary<short, TypeClass>();
        /// <summary>
        /// Flag to tell that the map is filled.
        /// </summary>
        private bool _bInitialized = false;

        /// <summary>
        /// Gets the TypeClass for the given visutypes value.
        /// </summary>
        /// <param name="sVisuTypesValue">The visutypes-value</param>
        /// <param name="globalContext">The global context</param>
        /// <returns>The TypeClass</returns>
        internal TypeClass GetTypeClass(short sVisuTypesValue, IGlobalContext globalContext)
        {
            // Void is the result for any visutype value not present in the map.
            TypeClass retval = TypeClass.Void;

            // The flag is set before filling, so a context that is not IVisuGlobalContextProxy6
            // leaves the map empty for good and every lookup returns Void.
            if (!_bInitialized)
            {
                _bInitialized = true;
                IVisuGlobalContextProxy6 visuGc = globalContext as IVisuGlobalContextProxy6;
                if (visuGc != null)
                {
                    // Obtain the standard internal types:

                    TypeClass[] withTypeClass = new TypeClass[] {
                        TypeClass.Bool,
                        TypeClass.Bit,
                        TypeClass.Byte,
                        TypeClass.Word,
                        TypeClass.DWord,
                        TypeClass.LWord,
                        TypeClass.SInt,
                        TypeClass.Int,
                        TypeClass.DInt,
                        TypeClass.LInt,
                        TypeClass.USInt,
                        TypeClass.UInt,
                        TypeClass.UDInt,
                        TypeClass.ULInt,
                        TypeClass.Real,
                        TypeClass.LReal,
                        TypeClass.String,
                        TypeClass.WString,
                        TypeClass.Time,
                        TypeClass.Date,
                        TypeClass.DateTime,
                        TypeClass.TOD,
                        TypeClass.Pointer,
                        TypeClass.Reference,
                        TypeClass.Subrange,
                        TypeClass.Enum,
                        TypeClass.Array,
                        TypeClass.ParamsList,
                        TypeClass.Userdef,
                        TypeClass.Void,
                        TypeClass.LTime,
                        TypeClass.Bitconst,
                        TypeClass.LDate,
                        TypeClass.LDateTime,
                        TypeClass.LTOD,
                    };
                    for (int i = 0; i < withTypeClass.Length; i++)
                    {
                        // Several type classes may map to the same visutype; the first one listed
                        // keeps the entry, so array order decides, e.g. Bool before Bit.
                        short visuType = visuGc.Visu_FctGetVisuType((int)withTypeClass[i], globalContext);
                        if (!_htMapping.ContainsKey(visuType))
                            _htMapping.Add(visuType, withTypeClass[i]);
                    }

                    _bInitialized = true;
                }
            }

            // TryGetValue writes the default enum value on a miss, so Void is set again then.
            if (!_htMapping.TryGetValue(sVisuTypesValue, out retval))
                retval = TypeClass.Void;
            return retval;
        }

    }
}
