/*
 * Produces the completion list for a data source mapping field as three parallel arrays: icons,
 * names and empty descriptions. The entries come from one of three sources, chosen by whether the
 * field is local, whether a type or a variable is wanted, and the structured mapping. Those
 * sources are the data source's last browse result, the expression categories of an IntelliSense
 * builder, or the language model's subelements of a path. For remote variables, it resolves a
 * dotted access path against the browsed structures, lists the members found there, and also hands
 * those item objects back to the caller.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using IVariable = PELTELOR.ElreVia.DataSourcesObject.Provider.IVariable;
using PELTELOR.ElreVia.InputAssistant;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
    internal abstract class InputAssistantUtilities
    {
        /// <summary>
        /// Fills providerItems with remote variables: the top-level ones for an empty or null path,
        /// otherwise the members of the structure reached by walking the dotted path. With a
        /// mapping, the starting set is the members of its remote structure, named by
        /// OriginalRemoteType when set and by RemoteType otherwise, compared case-insensitively.
        /// Nothing is added when the object or its browse result is missing.
        /// </summary>
        private static void FillProviderVariableItems(string stAccessPath, List<ProviderVariableInputAssistantItem> providerItems, int nProjectHandle, Guid gdObject,
                                              IMappingTypeStructured structuredMapping)
        {
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, gdObject);
            if (mo != null)
            {
                IDataSourceObject dso = mo.Object as IDataSourceObject;
                IVariablesAndDataTypes browseRes = dso.LastBrowseResult;
                if (browseRes == null)
                {
                    return;
                }
                IEnumerable<IDataType> datatypes = browseRes.DataTypes;
                IEnumerable<IVariable> variables = browseRes.ToplevelVariables;

                if (structuredMapping != null)
                {
                    string stDesiredType = structuredMapping.RemoteType;
                    if (!string.IsNullOrEmpty(structuredMapping.OriginalRemoteType))
                    {
                        stDesiredType = structuredMapping.OriginalRemoteType;
                    }
                    foreach (IDataType dt in browseRes.DataTypes)
                    {
                        if ((dt is IStructuredType) && string.Equals(dt.Name, stDesiredType, StringComparison.OrdinalIgnoreCase))
                        {
                            variables = (dt as IStructuredType).Members;
                        }
                    }
                }

                if (string.IsNullOrEmpty(stAccessPath))
                {
                    // Top Level:
                    foreach (IVariable v in variables)
                    {
                        providerItems.Add(new ProviderVariableInputAssistantItem(v, datatypes, v.Name));
                    }
                }
                else
                {
                    // Members:
                    string[] path = stAccessPath.Split(new char[] { '.' });
                    int i = 0;

                    // st tracks the structured type reached so far. If the first segment names no
                    // structured top-level variable, st stays null and nothing is listed.
                    IStructuredType st = null;
                    for (; i < path.Length; i++)
                    {
                        if ((st == null) && (i == 0))
                        {
                            // Top Level:
                            foreach (IVariable v in variables)
                            {
                                // The first segment matches case-sensitively against the starting
                                // variables. There is no break, so the last matching structured
                                // variable wins.
                                if (v.Name.Equals(path[i]) && (v.Type is IStructuredType))
                                {
                                    st = v.Type as IStructuredType;
                                }
                            }
                        }
                        else if (st != null)
                        {
                            // Later segments descend into the member with that exact name.
                            foreach (IVariable v in st.Members)
                            {
                                if (v.Name.Equals(path[i]))
                                {
                                    if ((v.Type is IStructuredType) == false) break;
                                    st = v.Type as IStructuredType;
                                    break;
                                }
                            }
                        }
                    }

                    if (st != null)
                    {
                        foreach (IVariable v in st.Members)
                        {
                            // Children get the full path as their qualified name: path
                            // "Motor.Config" and member "Gain" give "Motor.Config.Gain".
                            providerItems.Add(new ProviderVariableInputAssistantItem(v, datatypes, stAccessPath + @"." + v.Name));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Outputs arrays of equal length, or leaves all three null when no source yields anything.
        /// providerItems is set only when remote variables were listed, and
        /// bIncludeKeywordsIfAppropriate is always false here.
        /// </summary>
        public static void GeneralIntellisenseCallbackHelper(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate,
                                                             out List<ProviderVariableInputAssistantItem> providerItems,
                                                             int nProjectHandle, Guid gdObject, bool bLocal, bool bMappingType, IMappingTypeStructured structuredMapping)
        {
            // These defaults remain whenever no branch below produces entries.
            icons = null;
            texts = null;
            descriptions = null;
            bIncludeKeywordsIfAppropriate = false;
            providerItems = null;

            IInputAssistantItem[] aItems = null;

            // The browse result is used for remote fields and for local fields whose mapping has
            // any MapCreateType other than CreateNew.
            if (bLocal == false || ((structuredMapping != null) && (structuredMapping.MapCreateType != MapCreateType.CreateNew)))
            {
                if (bMappingType == true)
                {
                    IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, gdObject);
                    if (mo != null)
                    {
                        List<ProviderTypeInputAssistantItem> list = new List<ProviderTypeInputAssistantItem>();
                        IDataSourceObject dso = mo.Object as IDataSourceObject;
                        IVariablesAndDataTypes browseRes = dso.LastBrowseResult;
                        if (browseRes != null)
                        {
                            foreach (IDataType dt in browseRes.DataTypes)
                            {
                                list.Add(new ProviderTypeInputAssistantItem(dt));
                            }

                            aItems = list.ToArray();
                        }
                    }
                }
                else
                {
                    // Kept as an out value so the caller receives the item objects as well as
                    // their names.
                    providerItems = new List<ProviderVariableInputAssistantItem>();
                    FillProviderVariableItems(stAccessPath, providerItems, nProjectHandle, gdObject, structuredMapping);
                    aItems = providerItems.ToArray();
                }
            }

            // A local field with no mapping and a blank path gets general expression completions.
            // This never overlaps the branch above, which needs either a remote field or a
            // mapping.
            if ((bLocal == true) && (structuredMapping == null))
            {
                if (stAccessPath == null ||
                     stAccessPath.Trim().Length == 0)
                {
                    IIntelliSenseBuilder builder = APEnvironment.CreateIntelliSenseBuilder();
                    builder.Categories = CommonInputAssistantCategories.ExpressionCategories;
                    aItems = builder.GetItems(string.Empty, nProjectHandle, gdObject);
                }
            }

            // Every entry gets an empty description. Only icon and name come from the item.
            if (aItems != null && aItems.Length > 0)
            {
                int nLen = aItems.Length;
                int i = 0;
                icons = new Icon[nLen];
                texts = new string[nLen];
                descriptions = new string[nLen];
                foreach (IInputAssistantItem item in aItems)
                {
                    icons[i] = item.Icon;
                    texts[i] = item.Name;
                    descriptions[i] = string.Empty;
                    i++;
                }
            }
            else if (bLocal == true)
            {
                // Fallback for local fields when nothing was found above. With a mapping and no
                // path, the query starts at the mapping's LocalType.
                if (structuredMapping != null && string.IsNullOrEmpty(stAccessPath))
                {
                    stAccessPath = structuredMapping.LocalType;
                }

                var guid = Common.GetApplicationGuid(nProjectHandle, gdObject);
                bool bCaseSensitiveFilter = false;
                IIdentifierInfo[] identifiers = APEnvironment.LanguageModelMgr.GetPrecompileContext(guid).FindSubelements(guid, stAccessPath, FindSubelementsFlags.IgnoreCase | FindSubelementsFlags.FilterPrefix, out bCaseSensitiveFilter);
                // If the language model returns null, all three outputs stay null.
                if (identifiers != null)
                {
                    icons = new Icon[identifiers.Length]; //always empty image
                    texts = new string[identifiers.Length];
                    descriptions = new string[identifiers.Length];
                    for (int k = 0; k < identifiers.Length; k++)
                    {
                        // Each slot is explicitly set to null, matching the default of the new
                        // array.
                        icons[k] = null;
                        texts[k] = identifiers[k].Name;
                        descriptions[k] = string.Empty;
                    }
                }
            }
        }
    }
}
