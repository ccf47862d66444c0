/*
 * Provides a two-way lookup between the browse type codes reported for symbols and the language
 * model's TypeClass values. The static constructor fills the forward table from a fixed list. It
 * then builds the reverse table by swapping each pair, so the two directions always agree. Callers
 * use the two TryGetValue overloads, which choose the direction by argument type and return false
 * when there is no entry.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DataSourcesProviderSymbolic.IecVarAccessBrowse;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic.DataModel
{
        public static class PlcHandlerTypeMapping
    {
        /// <summary>
        /// The forward table has one entry for each of the 26 members of IecVarAccessBrowsingTypes,
        /// so a lookup of any defined browse code succeeds, while a number cast outside the enum
        /// fails.
        /// </summary>
        private static readonly Dictionary<IecVarAccessBrowsingTypes, TypeClass> s_browse2TypeClass;

        /// <summary>
        /// The reverse table is derived from the forward one rather than written out, so adding a
        /// pair to the list is enough for both directions.
        /// </summary>
        private static readonly Dictionary<TypeClass, IecVarAccessBrowsingTypes> s_typeClass2Browse;

        /// <summary>
        /// Runs once before the class is first used; if it throws, every later use of the class
        /// throws TypeInitializationException.
        /// </summary>
        static PlcHandlerTypeMapping()
        {
            // Most pairs match name for name, but a few differ, e.g. DT maps to Datetime, Ref to
            // Reference and WString to Widestring; the reverse lookup of Datetime gives DT.
            s_browse2TypeClass = new Dictionary<IecVarAccessBrowsingTypes, TypeClass>
                                {
                                    {
                                        IecVarAccessBrowsingTypes.Bool,
                                        TypeClass.Bool
                                        },
                                    {
                                        IecVarAccessBrowsingTypes.Sint,
                                        TypeClass.Sint
                                        },
                                    {
                                        IecVarAccessBrowsingTypes.USint,
                                        TypeClass.Usint
                                        },
                                    {
                                        IecVarAccessBrowsingTypes.Byte,
                                        TypeClass.Byte
                                        },
                                    {
                                        IecVarAccessBrowsingTypes.Int,
                                        TypeClass.Int
                                        },
                                    {
                                        IecVarAccessBrowsingTypes.UInt,
                                        TypeClass.Uint
                                        },
                                    {
                                        IecVarAccessBrowsingTypes.Word,
                                        TypeClass.Word
                                        },
                                    {
                                        IecVarAccessBrowsingTypes.DInt,
                                        TypeClass.Dint
                                        },
                                    {
                                        IecVarAccessBrowsingTypes.UDInt,
                                        TypeClass.Udint
                                        },
                                    {
                                        IecVarAccessBrowsingTypes.DWord,
                                        TypeClass.Dword
                                        },
                                    {
                                        IecVarAccessBrowsingTypes.Real,
                                        TypeClass.Real
                                        },
                                    {
                                        IecVarAccessBrowsingTypes.LReal,
                                        TypeClass.Lreal
                                        },
                                    {
                                        IecVarAccessBrowsingTypes.Time,
                                        TypeClass.Time
                                        },
                                    {
                                        IecVarAccessBrowsingTypes.String,
                                        TypeClass.String
                                        },
                                    {
                                        IecVarAccessBrowsingTypes.BitOrByte,
                                        TypeClass.Biton
                                        },
                                    {
                                        IecVarAccessBrowsingTypes.Date,
                                        TypeClass.Date
                                        },
                                    {
                                        IecVarAccessBrowsingTypes.Tod,
                                        TypeClass.Tod
                                        },
                                    {
                                        IecVarAccessBrowsingTypes.DT,
                                        TypeClass.Datetime
                                        },
                                    {
                                        IecVarAccessBrowsingTypes.Ref,
                                        TypeClass.Reference
                                        },
                                    {
                                        IecVarAccessBrowsingTypes.Void,
                                        TypeClass.Void
                                        },
                                    {
                                        IecVarAccessBrowsingTypes.LInt,
                                        TypeClass.Lint
                                        },
                                    {
                                        IecVarAccessBrowsingTypes.ULint,
                                        TypeClass.Ulint
                                        },
                                    {
                                        IecVarAccessBrowsingTypes.LTime,
                                        TypeClass.Ltime
                                        },
                                    {
                                        IecVarAccessBrowsingTypes.WString,
                                        TypeClass.Widestring
                                        },
                                    {
                                        IecVarAccessBrowsingTypes.LWord,
                                        TypeClass.Lword
                                        },
                                    {
                                        IecVarAccessBrowsingTypes.Bit,
                                        TypeClass.Bit
                                        },
                                    };
            s_typeClass2Browse = new Dictionary<TypeClass, IecVarAccessBrowsingTypes>();
            // Each TypeClass value may appear only once in the forward list, because Add throws on
            // a duplicate key; mapping two browse codes to the same TypeClass would make the
            // static constructor fail.
            foreach (KeyValuePair<IecVarAccessBrowsingTypes, TypeClass> kvp in s_browse2TypeClass)
            {
                s_typeClass2Browse.Add(kvp.Value, kvp.Key);
            }
        }

        /// <summary>
        /// Maps a browse code to a TypeClass; on a miss it returns false and tc is set to
        /// default(TypeClass).
        /// </summary>
        public static bool TryGetValue(IecVarAccessBrowsingTypes type, out TypeClass tc)
        {
            return s_browse2TypeClass.TryGetValue(type, out tc);
        }

        /// <summary>
        /// Maps a TypeClass to a browse code. A TypeClass not in the list returns false and sets
        /// type to default, which is Bool because Bool is the enum's zero member, so callers must
        /// check the return value rather than trust the out value.
        /// </summary>
        public static bool TryGetValue(TypeClass tc, out IecVarAccessBrowsingTypes type)
        {
            return s_typeClass2Browse.TryGetValue(tc, out type);
        }
    }
}
