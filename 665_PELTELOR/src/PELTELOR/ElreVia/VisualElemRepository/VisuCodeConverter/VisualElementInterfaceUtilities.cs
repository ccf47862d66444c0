/*
 * Builds and checks the text of a visualization element interface: a list of identifiers with two
 * mapped names each, stored in a compiled library as the comment attribute of a signature marked
 * 'VisuElementInterface'. SeachForElementInterface collects identifier names and their types from
 * library projects into parallel lists. CreateVisualElementInterface adds a fixed set of names,
 * merges them with the interface read from the previous library, and emits the new text.
 * CheckPublicElementInterface compares interface texts line by line to decide whether the version
 * must change. Every lookup reads the projects and precompile contexts currently held by
 * APEnvironment, and callers pass in and receive the lists themselves.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.IECCodeConverter;
using System.Diagnostics;
using System.Collections;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter
{
    /// <summary>
    /// Static helpers only: the class keeps no instance state, and its three string fields are
    /// read-only values that are written into or matched against interface text.
    /// </summary>
    public class VisualElementInterfaceUtilities
    {
        /// <summary>
        /// Compared with case-sensitive Equals against object stub names and structured-view node
        /// names, so the folder in the library must carry exactly this name.
        /// </summary>
        public static readonly string PublicPartsFolderName = "Public Parts";

        /// <summary>
        /// Name of the empty PROGRAM appended after the closing comment when
        /// CreateVisualElementInterface wraps the text as source.
        /// </summary>
        public static readonly string Visu_ElementInterface = "Visu_ElementInterface";

        /// <summary>
        /// Written as the first header line, 'Version:1.0'. CheckPublicElementInterfaceIntern
        /// parses the part after the colon with System.Version, so this value must stay in dotted
        /// numeric form.
        /// </summary>
        public static readonly string ElementInterfaceVersion = "1.0";

        /// <summary>
        /// Returns the comment attribute of a signature marked 'VisuElementInterface' from a
        /// precompile context whose library path contains stLibrary, ignoring case. Matching is by
        /// substring, so a short name also matches longer paths, and an empty stLibrary matches
        /// every context. The inner break stops at the first marked signature in a context, but the
        /// outer loop continues, so when several contexts match, the value from the last one wins.
        /// Returns an empty string when nothing matches.
        /// </summary>
        public static string GetElementInterfaceFromLibrary(string stLibrary)
        {
            string stResult = string.Empty;
            foreach (IPreCompileContext context in APEnvironment.LanguageModelMgr.AllPreCompileContexts(false, true))
            {
                // Both sides are lowercased with the invariant culture, so the test ignores case
                // without culture-specific rules.
                if (context.LibraryPath.ToLowerInvariant().Contains(stLibrary.ToLowerInvariant()))
                {
                    foreach (ISignature signature in context.AllSignatures)
                    {
                        // Both attributes are required: the marker selects the signature, and the
                        // comment attribute supplies the text that LoadFromComment parses
                        // elsewhere in this class.
                        if (signature.HasAttribute("VisuElementInterface") && signature.HasAttribute(CompileAttributes.ATTRIBUTE_COMMENT))
                        {
                            stResult = signature.GetAttributeValue(CompileAttributes.ATTRIBUTE_COMMENT);
                            break;
                        }
                    }
                }
            }

            return stResult;
        }

        /// <summary>
        /// Produces the new interface text for stVisuElemBaseLibrary. It keeps every identifier of
        /// the previous library's interface with its stored names and appends the identifiers that
        /// are new. declList and implList are cleared and then filled by the search as a side
        /// result. When conversionConfiguration is null, only the search runs and an empty string
        /// is returned. It throws ArgumentException when the previous interface has no identifiers,
        /// and IndexOutOfRangeException when a previous identifier, other than three exempt ones,
        /// is missing from the new set. bOnlyComment leaves out the attribute line, the comment
        /// delimiters and the PROGRAM wrapper.
        /// </summary>
        public static string CreateVisualElementInterface(string stVisuElemBaseLibrary, string stPrevVisuElemBaseLibrary, IConversionService3 converter, IConversionConfiguration conversionConfiguration, IConversionConfiguration conversionConfigurationObfuscated, ref List<string> declList, ref List<string> implList, bool bOnlyComment)
        {
            // interfaceList and identifierTypes are parallel: entry i of one describes entry i of
            // the other. Every add in this class keeps the two lists the same length, and later
            // code indexes both with the same i.
            List<string> interfaceList = new List<string>();
            List<IdentifierType> identifierTypes = new List<IdentifierType>();
            declList.Clear();
            implList.Clear();

            // Fills both lists with identifiers found in the library projects, in project, object
            // and sorted node order, and fills the declaration and implementation lists alongside.
            SeachForElementInterface(stVisuElemBaseLibrary, interfaceList, identifierTypes, declList, implList);

            if (conversionConfiguration != null)
            {
                // The fixed names are appended after the library's own identifiers, so their
                // indices come last.
                AddAdditionalElementInterfacePous(interfaceList, identifierTypes);

                // The previous text is found by substring match on stPrevVisuElemBaseLibrary; it
                // is empty if that library has no marked signature.
                String prevInterface = String.Empty;
                prevInterface = GetElementInterfaceFromLibrary(stPrevVisuElemBaseLibrary);

                VisualElementInterface newInterface = new VisualElementInterface();
                VisualElementInterface newInterfaceObfuscated = new VisualElementInterface();
                // The same previous text is loaded twice, with the last flag false and then true.
                // The two resulting dictionaries supply the second and the third field of each
                // kept line.
                newInterface.LoadFromComment("Test", prevInterface, false);
                newInterfaceObfuscated.LoadFromComment("Test", prevInterface, true);

                // Keys and values of both dictionaries are read in enumeration order and paired by
                // position further down, so line i takes key i of the first dictionary and value i
                // of each.
                Dictionary<string, string> oldPublicPartList = newInterface.ElementInterfaceIdentifiers;
                Dictionary<String, String> oldPublicPartObfuscatedList = newInterfaceObfuscated.ElementInterfaceIdentifiers;

                // Previous names are copied into a list so they can be searched with FindIndex and
                // indexed in step with the dictionary values.
                List<string> prevInterfaceList = new List<string>();
                foreach (string keyStr in oldPublicPartList.Keys)
                {
                    prevInterfaceList.Add(keyStr);
                }

                // foundIdentifier[k] records that interfaceList[k] matched some previous
                // identifier; unmarked entries are the candidates for new identifiers.
                bool[] foundIdentifier = new bool[interfaceList.Count];
                List<string> newIdentifierList = new List<string>();
                List<IdentifierType> newIdentifierTypeList = new List<IdentifierType>();

                // The method only extends an existing interface: an empty previous key set is
                // rejected instead of starting a new interface from scratch.
                if (prevInterfaceList.Count <= 0)
                {
                    throw new ArgumentException("A previous element interface must exist. prevInterfaceList.Count <= 0.");
                }
                else
                {
                    for (int i = 0; i < prevInterfaceList.Count; i++)
                    {
                        // The comparison ignores case on both sides. FindIndex returns only the
                        // first match, so if a name occurs twice in interfaceList, only its first
                        // copy is marked.
                        string stInterface = prevInterfaceList[i].ToLowerInvariant();
                        int index = interfaceList.FindIndex(delegate (string arg)
                        {
                            return arg.ToLowerInvariant().Equals(stInterface);
                        });

                        // A previous identifier missing from the new set aborts the build, except
                        // ststyletype, pmethodname and pelementname. Those three are still written
                        // to the output, because the output loop walks prevInterfaceList rather
                        // than the matches.
                        if (index < 0)
                        {
                            if (!stInterface.Equals("ststyletype")
                                && !stInterface.Equals("pmethodname")
                                && !stInterface.Equals("pelementname"))
                            {
                                throw new IndexOutOfRangeException(string.Format("New element interface does not match existing element interface. Identifier '{0}' no longer available", stInterface));
                            }
                        }
                        else
                        {
                            foundIdentifier[index] = true;
                        }
                    }

                    // Collects entries that matched nothing. The second lookup repeats the
                    // case-insensitive search against the previous names, which drops later copies
                    // of a previous name that FindIndex left unmarked. A name not in the previous
                    // interface is added once for each copy in interfaceList.
                    for (int i = 0; i < foundIdentifier.Length; i++)
                    {
                        if (!foundIdentifier[i])
                        {
                            if (prevInterfaceList.FindIndex(delegate (string arg)
                            {
                                return arg.ToLowerInvariant().Equals(interfaceList[i].ToLowerInvariant());
                            }) < 0)
                            {
                                newIdentifierList.Add(interfaceList[i]);
                                newIdentifierTypeList.Add(identifierTypes[i]);
                            }
                        }
                    }

                    // Both calls receive the same new names, types and previous interface, but
                    // different configurations. The second array is read at indices Length and
                    // Length + 1 for the two header values, so it must hold at least two entries
                    // past the new identifiers. For example, with 3 new names the header values
                    // come from indices 3 and 4. The first array is read only up to Length - 1.
                    string[] newDeterministicIdentifiers = converter.DetermineObfuscatedElementInterface(conversionConfiguration, newIdentifierList.ToArray(), newIdentifierTypeList.ToArray(), newInterface);
                    string[] newObfuscatedIdentifiers = converter.DetermineObfuscatedElementInterface(conversionConfigurationObfuscated, newIdentifierList.ToArray(), newIdentifierTypeList.ToArray(), newInterface);
                    // Snapshot of the new names in the order they were collected; index i here
                    // lines up with index i of both converter arrays.
                    string[] finalNewIdentifierList = newIdentifierList.ToArray();

                    StringBuilder newInterfaceString = new StringBuilder();
                    if (!bOnlyComment)
                    {
                        newInterfaceString.AppendLine("{attribute 'VisuElementInterface'}");
                        newInterfaceString.AppendLine("(*");
                    }
                    // The header is three lines plus a blank one: the version, then the two values
                    // taken past the end of the second converter array.
                    // CheckPublicElementInterfaceIntern treats the first three non-empty lines of
                    // a text as header and compares only the version in the first.
                    newInterfaceString.AppendLine("Version:" + ElementInterfaceVersion);
                    newInterfaceString.AppendLine("MaxUppercaseObfuscatingIdentifier:" + newObfuscatedIdentifiers[finalNewIdentifierList.Length]);
                    newInterfaceString.AppendLine("MaxLowercaseObfuscatingIdentifier:" + newObfuscatedIdentifiers[finalNewIdentifierList.Length + 1]);
                    newInterfaceString.AppendLine("");

                    List<string> obfuscatedIdentifierList = new List<string>();

                    // Values from the load with the flag false; they become the second field of
                    // each kept line.
                    foreach (string valueStr in oldPublicPartList.Values)
                    {
                        obfuscatedIdentifierList.Add(valueStr);
                    }

                    List<string> deterministicIdentifierList = new List<string>(); 
                    foreach (string valueStr in oldPublicPartObfuscatedList.Values)
                    {
                        deterministicIdentifierList.Add(valueStr);
                    }

                    // Previous identifiers are written first and unchanged, in their previous
                    // order, so existing lines keep their positions. The checker compares lines by
                    // position and reports a needed version up when a kept line moves or changes.
                    for (int i = 0; i < prevInterfaceList.Count; i++)
                    {
                        newInterfaceString.AppendLine(prevInterfaceList[i] + ":" + obfuscatedIdentifierList[i] + ":" + deterministicIdentifierList[i]);
                    }

                    // New identifiers follow, lowercased, with the first converter result as the
                    // second field and the second converter result as the third.
                    for (int i = 0; i < finalNewIdentifierList.Length; i++)
                    {
                        string maxUppercase = newDeterministicIdentifiers[i];
                        // A result of exactly 'fixed' or 'decimal' gets a prefix, so 'fixed'
                        // becomes 'prefix_fixed'. Any other value, including other casings of
                        // these words, passes unchanged.
                        if (maxUppercase.Equals("fixed") ||
                            maxUppercase.Equals("decimal"))
                        {
                            maxUppercase = "prefix_" + maxUppercase;
                        }

                        newInterfaceString.AppendLine(finalNewIdentifierList[i].ToLowerInvariant() + ":" + maxUppercase + ":" + newObfuscatedIdentifiers[i]);
                    }

                    if (!bOnlyComment)
                    {
                        // Closes the comment opened above and appends an empty PROGRAM named
                        // Visu_ElementInterface. These lines use explicit CRLF, whereas AppendLine
                        // uses the platform newline.
                        newInterfaceString.AppendFormat("\r\n*)\r\nPROGRAM {0}\r\nVAR\r\nEND_VAR\r\n", Visu_ElementInterface);
                    }
                    return newInterfaceString.ToString();
                }
            }
            else
            {
                // No configuration means no interface is built; the declaration and implementation
                // lists filled by the search still reach the caller through the ref parameters.
                return String.Empty;
            }
        }

        private static CheckPublicElementInterfaceResult CheckPublicElementInterfaceIntern(string stPrevElementInterface, string stNewElementInterface, bool bCheckVersion)
        {
            bool bVersionUp = false;
            string[] stPrevInterfaceLineSplitted = stPrevElementInterface.Split(new char[] { '\r', '\n' });
            string[] stNewInterfaceLineSplitted = stNewElementInterface.Split(new char[] { '\r', '\n' });

            List<string> prevInterfaceList = new List<string>();
            for (int i = 0; i < stPrevInterfaceLineSplitted.Length; i++)
            {
                if (!String.IsNullOrEmpty(stPrevInterfaceLineSplitted[i]))
                {
                    if (!prevInterfaceList.Contains(stPrevInterfaceLineSplitted[i]))
                    {
                        prevInterfaceList.Add(stPrevInterfaceLineSplitted[i]);
                    }
                }
            }

            List<string> newInterfaceList = new List<string>();
            for (int i = 0; i < stNewInterfaceLineSplitted.Length; i++)
            {
                if (!String.IsNullOrEmpty(stNewInterfaceLineSplitted[i]))
                {
                    if (!newInterfaceList.Contains(stNewInterfaceLineSplitted[i]))
                    {
                        newInterfaceList.Add(stNewInterfaceLineSplitted[i]);
                    }
                }
            }

            // Gathers the name part of each previous line after the header. The set is used only
            // when bCheckVersion is false, to accept a differing line whose name was already
            // present.
            int currentLineNumber = 0;
            Hashtable compareNameHashTable = new Hashtable();
            for (int j = 0; j < prevInterfaceList.Count; j++)
            {
                // Header lines, positions 0 to 2, carry values rather than identifier names and
                // are kept out of the name set.
                if (currentLineNumber >= 3)
                {
                    // The name is the part before the first colon; a line with no colon uses the
                    // whole line as its name.
                    String[] currentLineSplitted = prevInterfaceList[j].Split(new char[] { ':' });
                    if (!String.IsNullOrEmpty(currentLineSplitted[0]))
                    {
                        if (!compareNameHashTable.Contains(currentLineSplitted[0]))
                        {
                            compareNameHashTable.Add(currentLineSplitted[0], null);
                        }
                    }
                }
                currentLineNumber++;
            }

            currentLineNumber = 0;
            foreach (string prevLineString in prevInterfaceList)
            {
                if (currentLineNumber < 3)
                {
                    string[] prevLineSplitted = prevLineString.Split(new char[] { ':' });
                    string[] lineSplitted;
                    switch (currentLineNumber)
                    {
                        case 0:
                            // Assumes the new text has at least one non-empty line and that both
                            // first lines have a part after a colon; System.Version throws on text
                            // it cannot parse. Example: previous 'Version:1.1' against new
                            // 'Version:1.0' with bCheckVersion gives VersionDowngraded, while
                            // equal versions set bVersionUp.
                            lineSplitted = newInterfaceList[0].Split(new char[] { ':' });
                            if (new Version(prevLineSplitted[1]) > new Version(lineSplitted[1]) && bCheckVersion)
                            {
                                return CheckPublicElementInterfaceResult.VersionDowngraded;
                            }
                            else if (new Version(prevLineSplitted[1]) == new Version(lineSplitted[1]) || !bCheckVersion)
                            {
                                bVersionUp = true;
                            }
                            break; ;
                        case 1:
                            break;
                        case 2:
                            break;
                    }
                    currentLineNumber++;
                }
                else
                {
                    // When the new text has fewer distinct lines, the walk stops here, and the
                    // count test after the loop decides whether that matters.
                    if (currentLineNumber >= newInterfaceList.Count)
                    {
                        break;
                    }
                    // With version checking, any textual difference at the same position, in the
                    // name or in either mapped value, requires a version up. Example: previous
                    // 'i:ab:cd' against new 'i:ab:ce' returns NecessaryVersionUp.
                    if (bCheckVersion)
                    {
                        if (!prevLineString.Equals(newInterfaceList[currentLineNumber]))
                        {
                            return CheckPublicElementInterfaceResult.NecessaryVersionUp;
                        }
                    }
                    else
                    {
                        // Without version checking, a differing line passes when its name appears
                        // anywhere among the previous names, compared case-sensitively by the
                        // Hashtable. Reordered or re-mapped known identifiers are therefore
                        // accepted, and only an unknown name fails.
                        if (!prevLineString.Equals(newInterfaceList[currentLineNumber]))
                        {
                            string[] newLineSplitted = newInterfaceList[currentLineNumber].Split(new char[] { ':' });
                            if (!compareNameHashTable.ContainsKey(newLineSplitted[0]))
                            {
                                return CheckPublicElementInterfaceResult.NecessaryVersionUp;
                            }
                        }
                    }
                    currentLineNumber++;
                }
            }

            // A different number of distinct lines also requires a version up, unless a higher new
            // version cleared bVersionUp. Example: equal versions with 40 previous and 42 new
            // lines return NecessaryVersionUp even when the first 40 lines match.
            if (bVersionUp && (prevInterfaceList.Count != newInterfaceList.Count))
            {
                return CheckPublicElementInterfaceResult.NecessaryVersionUp;
            }

            return CheckPublicElementInterfaceResult.OK;
        }

        /// <summary>
        /// Runs two comparisons in order. First, the interface stored in the current library is
        /// compared with the candidate text without version checking, and any mismatch returns
        /// VersionNotUpdated. Only then is the previous library's interface compared with the
        /// current one under version checking, and that result is returned as it is. An empty text
        /// on the left side walks no lines and yields OK.
        /// </summary>
        public static CheckPublicElementInterfaceResult CheckPublicElementInterface(string stVisuElemBaseLibrary, string stPrevVisuElemBaseLibrary, string stNewElementInterface)
        {
            // Both texts are found by substring match on the library names; a library with no
            // marked signature gives an empty text.
            string prevInterface = GetElementInterfaceFromLibrary(stPrevVisuElemBaseLibrary);
            string currentInterface = GetElementInterfaceFromLibrary(stVisuElemBaseLibrary);

            if (CheckPublicElementInterfaceIntern(currentInterface, stNewElementInterface, false) != CheckPublicElementInterfaceResult.OK)
            {
                return CheckPublicElementInterfaceResult.VersionNotUpdated;
            }

            return CheckPublicElementInterfaceIntern(prevInterface, currentInterface, true);
        }

        /// <summary>
        /// Appends identifiers the library search does not yield, each with its IdentifierType,
        /// keeping both lists the same length. The types are passed to the converter only for names
        /// that are not in the previous interface.
        /// </summary>
        private static void AddAdditionalElementInterfacePous(List<string> interfaceList, List<IdentifierType> identifierTypes)
        {
            interfaceList.Add("Visu_Globals");
            identifierTypes.Add(IdentifierType.VAR);

            interfaceList.Add("Visu_Constants");
            identifierTypes.Add(IdentifierType.VAR);

            // Added without a presence check, so a name the search has already found appears
            // twice; CreateVisualElementInterface matches only the first copy.
            interfaceList.Add("__MAIN");
            identifierTypes.Add(IdentifierType.PROGRAM);

            interfaceList.Add("Visu_FctCheckElemIndexAccess");
            identifierTypes.Add(IdentifierType.PROGRAM);

            interfaceList.Add("VisuFctDrawElementErrorState");
            identifierTypes.Add(IdentifierType.PROGRAM);

            interfaceList.Add("IKeyHandler");
            identifierTypes.Add(IdentifierType.PROGRAM);

            interfaceList.Add("VisuFbInputBase2");
            identifierTypes.Add(IdentifierType.VAR);

            interfaceList.Add("ExecuteEvent");
            identifierTypes.Add(IdentifierType.PROGRAM);

            interfaceList.Add("Visu_Inputs_Constants");
            identifierTypes.Add(IdentifierType.VAR);

            interfaceList.Add("VISU_INPUT_ELEMINFO_NOTHING");
            identifierTypes.Add(IdentifierType.VARLOCAL);

            interfaceList.Add("VISU_INPUT_ONLY_TOOLTIP");
            identifierTypes.Add(IdentifierType.VARLOCAL);

            interfaceList.Add("IButtonClientState");
            identifierTypes.Add(IdentifierType.INTERFACE);

            interfaceList.Add("Visu_ClientType");
            identifierTypes.Add(IdentifierType.VAR);

            interfaceList.Add("FB_Init");
            identifierTypes.Add(IdentifierType.PROGRAM);

            interfaceList.Add("FB_Exit");
            identifierTypes.Add(IdentifierType.PROGRAM);

            interfaceList.Add("FB_Reinit");
            identifierTypes.Add(IdentifierType.PROGRAM);

            // The only guarded entry. Contains is case-sensitive, so a differently cased copy from
            // the search does not prevent this add.
            if (!interfaceList.Contains("VISU_VUM_MAX_GROUPS_PER_USER"))
            {
                interfaceList.Add("VISU_VUM_MAX_GROUPS_PER_USER");
                identifierTypes.Add(IdentifierType.VARLOCAL);
            }

            // Runs last, so these names take the final indices of both lists.
            AddFormerLocalVariables(interfaceList, identifierTypes);
        }

        /// <summary>
        /// Appends a fixed list of lowercase names, each typed VARLOCAL, in a fixed order. The
        /// order matters only for names missing from the previous interface, which are written
        /// after the kept lines in list order; names already present keep their stored line.
        /// </summary>
        private static void AddFormerLocalVariables(List<string> interfaceList, List<IdentifierType> identifierTypes)
        {
            interfaceList.Add("pstr");
            identifierTypes.Add(IdentifierType.VARLOCAL);

            interfaceList.Add("idummy");
            identifierTypes.Add(IdentifierType.VARLOCAL);

            interfaceList.Add("pint");
            identifierTypes.Add(IdentifierType.VARLOCAL);

            interfaceList.Add("pbyte");
            identifierTypes.Add(IdentifierType.VARLOCAL);

            interfaceList.Add("pword");
            identifierTypes.Add(IdentifierType.VARLOCAL);

            interfaceList.Add("pdint");
            identifierTypes.Add(IdentifierType.VARLOCAL);

            interfaceList.Add("pdword");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("preal");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("ptime");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("psint");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("pusint");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("puint");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("pudint");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("plint");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("pulint");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("plword");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("pttemp");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            // Short names are matched like any other, case-insensitively and by whole name,
            // against the previous identifiers in CreateVisualElementInterface.
            interfaceList.Add("i");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("rhorimovex");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("rhorimovey");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("rvertmovex");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("rvertmovey");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("rtanang");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("ptmovetemp");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("ixdiff");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("iydiff");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("ixdirfactor");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("dientriestillnow");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("didatasize");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("didatacount");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("ibitfieldsize");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("dibitfieldsize");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("pallocdata");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("pallocbitfield");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("pold");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("bitstemp");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("iloopend");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("dwcommandsize");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("wfilterlength");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("itemp");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("wstringlenbytes");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("wstringlenns");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("bttype");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("type_highbutton");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("type_normalbutton");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("wstringlenargs");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("pcmdbuffer");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("dilen");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("binupdaterects");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("binupdaterect");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("srtemp");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("transformedrect");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("vsr");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("templook");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("temptextprop");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("tempcolors");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("btnpoints");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("temppoly");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("pidi2");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("cc");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("dwlight");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("dwdark");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("ioffset");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("btncolors");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("bignoretextvars");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("temp");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("ilen");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("udiresult");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("ptemp");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("ptextbuffer");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("dwtemp");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("ncount");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("simplerect");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("itocorrect");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("ilentemp");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("bstatic");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("bdynamic");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("surrsimple");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("srect");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("pta");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("ptb");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("ilx");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("izx");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("bignore");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("bleft");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("bright");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("rangle");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("rcos");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("rsin");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("i1w");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("i2w");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("i1h");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("i2h");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("i1x");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("i1y");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("i2x");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("i2y");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("sval");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("strue");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("pelementry");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("currentposition");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("checksumx");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("cliprect");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("bisclipped");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("positionrectangles");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("currentlook");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("currentcolors");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("dwcolor");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("ditypesize");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("inum");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("vergleichsrect");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("bthelp");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("propertyval");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("pvarnumberhelp");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("pvarhelp");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("badd");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("restemp");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("buttonstyle");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("pststyle");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("sstyle");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("m_polygon");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("m_polygonpoints");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("transformedrectangle");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("drawingroutines");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("colorcalc");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("effectivedarkframe");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("effectivebrightframe");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("currenttype");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("shadowcolor");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("lineutilities");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("transformedpos");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("colorbright");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("colordark");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("basebright");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("basedark");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("showcolor1");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("showcolor2");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("dwcolorbright");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("angle");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("type_highgradientbutton");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("type_normalgradientbutton");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("wflags");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("colorgradient1");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("itransformedwidth");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("itransformedheight");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("itransformedoffsetx");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("itransformedoffsety");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("badded");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("pr");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("wtest");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("un");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("memreader");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("dwsizeofsum");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("dizerobasedindex");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("iposzerobased");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("plreal");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("stvar");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("effectivestyletype");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("myp");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("pts");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("trianglepolygon");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            // Names with numeric suffixes are stored verbatim. Being lowercase already, they are
            // written the same way when they turn out to be new.
            interfaceList.Add("ibuttonheight_6");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("ibuttonwidth_6");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("icounter");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("paintrectbtdown");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("ibuttonheight_5");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("ibuttonwidth_5");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("wholebyteset");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("udicommandsize");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("udicommandtag");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("dioffsetcommand");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("dioffsetincommand");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("whelp");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("whelp2");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("dilocaloffset");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("i2");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("dwsizeofvisustructpoint");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("phelp");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("pcurrentposition");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("stnamespace");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("sttextid");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("pstglobaltextlist");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("psttemp");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("ppoint");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("psize");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("pdatabufferhelper");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("imod");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("dwcurrentfreebuffer");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("ielem");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("surrrect");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("dx");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("dy");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("radius");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("ivartype");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("ivarnumbertype");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("wfallbacklenchars");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("dwtag");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("tempval");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("ditemptype");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("analyzer");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("strtofind");
            identifierTypes.Add (IdentifierType.VARLOCAL);

            interfaceList.Add("wstrtofind");
            identifierTypes.Add(IdentifierType.VARLOCAL);

            interfaceList.Add("pwstr");
            // Last pairing of the list; anything appended after it takes the final indices and, if
            // new, is written last in the interface text.
            identifierTypes.Add(IdentifierType.VARLOCAL);
        }

        /// <summary>
        /// Reads the interface from the first precompile context whose library path starts with
        /// 'visuelembase', ignoring case, and from that context's first signature with both
        /// attributes. Unlike GetElementInterfaceFromLibrary, it returns on the first hit and
        /// passes the signature's original name and the caller's flag to LoadFromComment. Returns
        /// null when no context or signature matches.
        /// </summary>
        public static IVisualElementInterface CreateElementInterface(bool bObfuscated)
        {
            foreach (IPreCompileContext context in APEnvironment.LanguageModelMgr.AllPreCompileContexts(false, true))
            {
                if (context.LibraryPath.ToLowerInvariant().StartsWith("visuelembase"))
                {
                    foreach (ISignature signature in context.AllSignatures)
                    {
                        if (signature.HasAttribute("VisuElementInterface") && signature.HasAttribute(CompileAttributes.ATTRIBUTE_COMMENT))
                        {
                            VisualElementInterface interfaceResult = new VisualElementInterface();
                            interfaceResult.LoadFromComment(signature.OrgName, signature.GetAttributeValue(CompileAttributes.ATTRIBUTE_COMMENT), bObfuscated);
                            return interfaceResult;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Walks every open project and fills the four lists through
        /// VisualElementInterfaceSignatureWrapper.FillSignature. A project whose id starts with the
        /// library name is searched through its 'Public Parts' folders. Otherwise, a project
        /// starting with 'cmpvisuhandler' contributes five named objects, and one starting with
        /// 'visuinterfaces' contributes one. The branches are exclusive, so a project matching the
        /// library name is never handled by the later prefixes. Append order follows project,
        /// object and sorted node order, and that order decides the indices used later.
        /// </summary>
        public static void SeachForElementInterface(string stVisuElemBaseLibrary, List<string> interfaceList, List<IdentifierType> identifierTypes, List<string> declList, List<string> implList)
        {
            IProjectManager projectManager = APEnvironment.Engine.Projects;
            String libName = stVisuElemBaseLibrary.ToLowerInvariant();
            // An empty name falls back to 'visuelembase'. The name is then matched with
            // StartsWith, so anything after it in the project id still matches.
            if (String.IsNullOrEmpty(libName))
            {
                libName = "visuelembase";
            }

            libName = libName.ToLowerInvariant();
            foreach (IProject project in projectManager.Projects)
            {
                if (project.Id.ToLowerInvariant().StartsWith(libName))
                {
                    foreach (Guid objGuid in APEnvironment.ObjectMgr.GetAllObjects(project.Handle))
                    {
                        IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, objGuid);
                        // Only objects that are folders named exactly 'Public Parts' are opened;
                        // their structured view supplies the node tree.
                        if (stub.Name.Equals(PublicPartsFolderName)
                            && typeof(IFolderObject).IsAssignableFrom(stub.ObjectType))
                        {
                            // The folder object read here provides StructuredViewGuid, which names
                            // the view that holds its node tree.
                            IFolderObject infoMeta = (IFolderObject)(APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, stub.ObjectGuid).Object);
                            IStructuredView structView = APEnvironment.ObjectMgr.GetStructuredView(project.Handle, infoMeta.StructuredViewGuid);

                            List<NameSVNodeObject> sortedList = new List<NameSVNodeObject>();

                            IPreCompileContext precom = null;
                            IProject proj = APEnvironment.Engine.Projects.GetProjectByHandle(project.Handle);
                            Debug.Assert(proj != null);

                            // Picks the precompile context whose library path equals the project
                            // id, ignoring case, or the context with an empty path when this
                            // project is the primary one. The loop does not stop early, so with
                            // several matches the last one is used. With none, precom stays null
                            // and no signatures are read for this folder.
                            foreach (IPreCompileContext curprecom in APEnvironment.LanguageModelMgr.AllPreCompileContexts(false, true))
                            {
                                if (String.Equals(curprecom.LibraryPath, proj.Id, StringComparison.OrdinalIgnoreCase)
                                    || (String.IsNullOrEmpty(curprecom.LibraryPath) && proj.Primary))
                                {
                                    precom = curprecom;
                                }
                            }

                            // Children are sorted first, so traversal order, and with it list
                            // order, does not depend on the view's own child order. Only top-level
                            // nodes named 'Public Parts' are descended into.
                            CreateSortedSVNodeList(structView.Children, sortedList);
                            foreach (NameSVNodeObject node in sortedList)
                            {
                                if (node.Name.Equals(PublicPartsFolderName))
                                {
                                    SeachForElementInterfaceObjectsRecursiv(precom, node.SVNode, interfaceList, identifierTypes, declList, implList);
                                }
                            }
                        }
                    }
                }
                else if (project.Id.ToLowerInvariant().StartsWith("cmpvisuhandler"))
                {
                    // The context lookup sits inside the object loop, so it repeats for every
                    // object in the project before the object's name is checked.
                    foreach (Guid objGuid in APEnvironment.ObjectMgr.GetAllObjects(project.Handle))
                    {
                        IPreCompileContext precom = null;
                        IProject proj = APEnvironment.Engine.Projects.GetProjectByHandle(project.Handle);
                        Debug.Assert(proj != null);

                        foreach (IPreCompileContext context in APEnvironment.LanguageModelMgr.AllPreCompileContexts(false, true))
                        {
                            if (String.Equals(context.LibraryPath, proj.Id, StringComparison.OrdinalIgnoreCase)
                                || (String.IsNullOrEmpty(context.LibraryPath) && proj.Primary))
                            {
                                precom = context;
                            }
                        }

                        IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, objGuid);
                        // Names are compared lowercased, so these five objects match in any
                        // casing; all other objects add nothing.
                        if ((stub.Name.ToLowerInvariant().Equals("visu_types"))
                            || (stub.Name.ToLowerInvariant().Equals("constants"))
                            || (stub.Name.ToLowerInvariant().Equals("visustructsimplerectangle"))
                            || (stub.Name.ToLowerInvariant().Equals("visustructpoint"))
                            || (stub.Name.ToLowerInvariant().Equals("visustructevent")))
                        {
                            ISignature signature = null;
                            if (precom != null)
                            {
                                signature = precom.GetSignature(stub.ObjectGuid);
                            }

                            // Only signatures that also implement ISignature2 are passed on; other
                            // signatures, and objects with no context, add nothing to the lists.
                            if (signature != null
                                && signature is ISignature2)
                            {
                                VisualElementInterfaceSignatureWrapper.FillSignature((ISignature2)signature, interfaceList, identifierTypes, declList, implList);
                            }
                        }
                    }
                }
                else if (project.Id.ToLowerInvariant().StartsWith("visuinterfaces"))
                {
                    // Same per-object context lookup as the branch above, for projects whose id
                    // starts with 'visuinterfaces'.
                    foreach (Guid objGuid in APEnvironment.ObjectMgr.GetAllObjects(project.Handle))
                    {
                        IPreCompileContext precom = null;
                        IProject proj = APEnvironment.Engine.Projects.GetProjectByHandle(project.Handle);
                        Debug.Assert(proj != null);

                        foreach (IPreCompileContext context in APEnvironment.LanguageModelMgr.AllPreCompileContexts(false, true))
                        {
                            if (String.Equals(context.LibraryPath, proj.Id, StringComparison.OrdinalIgnoreCase)
                                || (String.IsNullOrEmpty(context.LibraryPath) && proj.Primary))
                            {
                                precom = context;
                            }
                        }

                        IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, objGuid);
                        // In this branch, only the object named visu_clienttype, in any casing, is
                        // read.
                        if ((stub.Name.ToLowerInvariant().Equals("visu_clienttype")))
                        {
                            ISignature signature = null;
                            if (precom != null)
                            {
                                signature = precom.GetSignature(stub.ObjectGuid);
                            }

                            if (signature != null
                                && signature is ISignature2)
                            {
                                VisualElementInterfaceSignatureWrapper.FillSignature((ISignature2)signature, interfaceList, identifierTypes, declList, implList);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the contents of sortedList with one wrapper per node, pairing its name with the
        /// node, then sorts using NameSVNodeObject's own comparison. An empty node array leaves an
        /// empty list.
        /// </summary>
        public static void CreateSortedSVNodeList(ISVNode[] nodes, List<NameSVNodeObject> sortedList)
        {
            sortedList.Clear();
            foreach (ISVNode node in nodes)
            {
                sortedList.Add(new NameSVNodeObject(node.Name, node));
            }
            sortedList.Sort();
        }

        /// <summary>
        /// Depth-first walk: folders recurse into their sorted children, and each leaf's signature
        /// is looked up by object GUID and handed to FillSignature, so leaves are appended in
        /// sorted order within each folder.
        /// </summary>
        public static void SeachForElementInterfaceObjectsRecursiv(IPreCompileContext precom, ISVNode node, List<string> interfaceList, List<IdentifierType> identifierTypes, List<string> declList, List<string> implList)
        {
            if (node.IsFolder)
            {
                List<NameSVNodeObject> sortedList = new List<NameSVNodeObject>();
                CreateSortedSVNodeList(node.Children, sortedList);
                foreach (NameSVNodeObject curNode in sortedList)
                {
                    SeachForElementInterfaceObjectsRecursiv(precom, curNode.SVNode, interfaceList, identifierTypes, declList, implList);
                }
            }
            else
            {
                // A leaf adds nothing when precom is null, when no signature is found, or when the
                // signature is not an ISignature2.
                if (precom != null)
                {
                    ISignature signature = precom.GetSignature(node.ObjectGuid);

                    if (signature != null
                        && signature is ISignature2)
                    {
                        VisualElementInterfaceSignatureWrapper.FillSignature((ISignature2)signature, interfaceList, identifierTypes, declList, implList);
                    }
                }
            }
        }
    }
}
