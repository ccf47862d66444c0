/*
 * Turns the mapped structured and enumeration types of data source objects into declaration text,
 * and compares that text to find types that share a local name but differ in content. It also
 * resolves dotted variable paths to mapping types by walking top-level mappings and then struct
 * members. It walks the project object tree up to owning applications and devices and down through
 * sub-objects. It picks provider factories and checks where a data sources object may be placed.
 * It inserts the data sources library into the owning application unless an identical reference
 * already exists. Small helpers build source positions and searchable text blocks for a data
 * source object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using IEnumerationValue = PELTELOR.ElreVia.DataSourcesObject.Provider.IEnumerationValue;

using System.Diagnostics;

namespace PELTELOR.ElreVia.DataSourcesObject
{
    #region Utilities

    /// <summary>
    /// Inner class containing important methods and constants to be used within
    /// the plugin
    /// </summary>
    internal class Utilities
    {
        /// <summary>
        /// Read from the plug-in GUID attribute of the assembly that declares this class;
        /// DiagnosisFbGuid and DiagnosisInterfaceGuid use it as the namespace for their name-based
        /// GUIDs.
        /// </summary>
        internal static readonly Guid PluginGuid = PELTELOR.ElreVia.Core.Components.PlugInGuidAttribute.FromAssembly(typeof(Utilities).Assembly).Guid;

        /// <summary>
        /// Read through GetExecutingAssembly, which for code in this class returns the same
        /// assembly that holds Utilities.
        /// </summary>
        internal static readonly Guid PLUGIN_GUID = PELTELOR.ElreVia.Core.Components.PlugInGuidAttribute.FromAssembly(System.Reflection.Assembly.GetExecutingAssembly()).Guid;

        /// <summary>
        /// Returns true only for the elementary types listed below, including the string, time and
        /// date kinds and Enum. Any other TypeClass value yields false.
        /// </summary>
        public static bool IsBaseType(TypeClass tc)
        {
            if ( 
                   tc == TypeClass.Bool
                || tc == TypeClass.Bit
                || tc == TypeClass.Byte
                || tc == TypeClass.Word
                || tc == TypeClass.DWord
                || tc == TypeClass.LWord
                || tc == TypeClass.SInt
                || tc == TypeClass.Int
                || tc == TypeClass.DInt
                || tc == TypeClass.LInt
                || tc == TypeClass.USInt
                || tc == TypeClass.UInt
                || tc == TypeClass.UDInt
                || tc == TypeClass.ULInt
                || tc == TypeClass.Real
                || tc == TypeClass.LReal
                || tc == TypeClass.String
                || tc == TypeClass.WString
                || tc == TypeClass.Time
                || tc == TypeClass.LTime
                || tc == TypeClass.Date
                || tc == TypeClass.DateAndTime
                || tc == TypeClass.TimeOfDay
                || tc == TypeClass.Enum)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only candidates whose LocalType equals that of structuredType are checked. For each one
        /// the method regenerates its declaration with GenerateTextDocumentForDUT and compares it
        /// with stDutInterface, which the caller must have built the same way to avoid false
        /// conflicts. The first mismatch returns true and sets other to the data source owning that
        /// candidate.
        /// </summary>
        internal static bool HasTypeConflict(PELTELOR.ElreVia.Utilities.LDictionary<IMappingTypeStructured, IDataSourceObject> allOtherStructuredTypes, IMappingTypeStructured structuredType, string stDutInterface, out IDataSourceObject other)
        {
            // other stays null whenever the method returns false.
            other = null;
            foreach (IMappingTypeStructured oStruct in allOtherStructuredTypes.Keys)
            {
                if (oStruct.LocalType.Equals(structuredType.LocalType))
                {
                    string stDUTName = structuredType.LocalType;
                    // Both sides share the same LocalType, so the name is the same for both texts
                    // and only the body can differ; for example "Ns#Point" becomes "Ns_Point".
                    stDUTName = stDUTName.Replace("#", "_");

                    // The text is generated with the candidate's own data source, so member types
                    // resolve against that source's mapping information.
                    string stDutInterface2 = GenerateTextDocumentForDUT(oStruct, stDUTName, allOtherStructuredTypes[oStruct]);

                    // in case of override structured types should have a different namespace 
                    if ( structuredType.MapCreateType == MapCreateType.MapToExisting 
                        && oStruct.MapCreateType == MapCreateType.MapToExisting )
                    {
                        // When both types are MapToExisting, the pair is never reported, even if
                        // their generated texts differ.
                        continue;
                    }

                    // The whole text is compared ordinally, so a different member order, member
                    // type, base type or overload attribute counts as a conflict.
                    if (!stDutInterface2.Equals(stDutInterface))
                    {
                        other = allOtherStructuredTypes[oStruct];
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Works like HasTypeConflict for enumerations, but without the MapToExisting exception.
        /// Any textual difference in enumerator names, values, order or base type name counts as a
        /// conflict, and the first one found is returned through other.
        /// </summary>
        internal static bool HasTypeConflictEnumeration(PELTELOR.ElreVia.Utilities.LDictionary<IMappingTypeEnumeration, IDataSourceObject> allOtherEnumerationTypes, IMappingTypeEnumeration enumerationType, string stDutInterface, out IDataSourceObject other)
        {
            other = null;
            foreach (IMappingTypeEnumeration oEnum in allOtherEnumerationTypes.Keys)
            {
                if (oEnum.LocalType.Equals(enumerationType.LocalType))
                {
                    string stDUTName = enumerationType.LocalType;
                    stDUTName = stDUTName.Replace("#", "_");

                    string stDutInterface2 = GenerateTextDocumentForEnumeration(oEnum, stDUTName, allOtherEnumerationTypes[oEnum]);
                    if (!stDutInterface2.Equals(stDutInterface))
                    {
                        other = allOtherEnumerationTypes[oEnum];
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the declaration from these parts in order: the generated-code comment, overload
        /// attributes for CreateToExisting types, the TYPE header with an optional EXTENDS clause,
        /// then STRUCT, one line per member, END_STRUCT and END_TYPE. Member types are looked up by
        /// name in dso's mapping, and their LocalType is written, so the same struct can give
        /// different text under different data sources.
        /// </summary>
        internal static string GenerateTextDocumentForDUT(IMappingTypeStructured structuredType, string stDUTName, IDataSourceObject dso)
        {

            StringBuilder sb = new StringBuilder();
            sb.Append(GVLH.GEN_CODE_COMMENT);

            /* add overload attribute for external tc_io mapping */
            if ( structuredType.MapCreateType == MapCreateType.CreateToExisting )
            {
                // Both default to empty, so a remote type without a '.' produces only the name
                // attribute.
                string stExportName = string.Empty;
                string stExportNamespace = string.Empty;

                // For a CreateToExisting type, the remote type is split at the last '.': "A.B.T"
                // yields the name "T" and the namespace "A.B", which is written upper-cased as
                // "A.B".
                string[] tokens = structuredType.RemoteType.Split('.');

                // Split on a string that has no '.' returns a single token. A remote type like
                // ".T" splits into two tokens, but its namespace is the empty prefix before index
                // 0, so no namespace attribute is written.
                if ( tokens.Length == 1)
                {
                    // no namespace given in export name, it's only the type's name
                    stExportName = structuredType.RemoteType;
                }
                else
                {
                    // export contains namespace, last token is the type name
                    stExportName = tokens[tokens.Length - 1];
                    stExportNamespace = structuredType.RemoteType.Substring(0, structuredType.RemoteType.LastIndexOf('.'));
                }

                // The doubled braces are format escapes and become single literal braces, so the
                // line reads {attribute '…' := 'T'} with the overload attribute constant and the
                // export name filled in.
                sb.AppendLine(string.Format(
                    CultureInfo.InvariantCulture,
                    "{{attribute '{0}' := '{1}'}}",
                    CompileAttributes.ATTRIBUTE_SIGNATURE_OVERLOAD,
                    stExportName));

                if ( !String.IsNullOrEmpty(stExportNamespace) )
                {
                    sb.AppendLine(string.Format(
                        CultureInfo.InvariantCulture,
                        "{{attribute '{0}' := '{1}'}}",
                        CompileAttributes.ATTRIBUTE_SIGNATURE_OVERLOAD_NAMESPACE,
                        stExportNamespace.ToUpperInvariant()));
                }
                    
            }

            /* extends Keyword */
            string stExtendedType = string.Empty;
            // Only IMappingTypeStructured2 instances carry a base type; all other structured types
            // get a header without EXTENDS.
            if (structuredType is IMappingTypeStructured2)
            {
                stExtendedType = ((IMappingTypeStructured2)structuredType).BaseType;
            }
            // For example this gives "TYPE Ns_Point EXTENDS Base :" or, with no base type, "TYPE
            // Ns_Point :".
            sb.AppendFormat("TYPE {0}{1} :", stDUTName, (string.IsNullOrEmpty(stExtendedType)?"":" EXTENDS " + stExtendedType));
            sb.AppendLine();
            sb.Append("STRUCT");
            sb.AppendLine();

            // The LINQ Cast throws InvalidCastException if any mapping in the collection is not an
            // IMappingInstanceMember.
            IMappingInstanceMember[] fields = structuredType.Mappings.Mappings.Cast<IMappingInstanceMember>().ToArray();
            foreach (IMappingInstanceMember member in fields)
            {
                // Every "ARRAY [" in the name, including nested ones, is rewritten to "ARRAY["
                // before the lookup by name.
                string stTypeName = member.MappingTypeName.Replace("ARRAY [", "ARRAY[");
                IMappingTypeBase o = dso.Mapping.GetMappingTypeByName(stTypeName);

                /* normally missing types should be filtered earlier. 
                 * just debugging remaining stuff.
                 */
                Debug.Assert(o != null);
                
                // A member whose type was not found writes nothing, but the AppendLine below still
                // runs and leaves an empty line. A member skipped by the dotted or indexed name
                // rule uses continue instead, which also skips that AppendLine, so it leaves no
                // line at all.
                if (o != null)
                {
                    // in case of IEC-to-IEC overrides structured types can have array and struct members
                    // in case of remote-to-IEC mapping structured types can have array members only
                    if ((structuredType != null && structuredType.MapCreateType != MapCreateType.MapToExisting) && (member.LocalVariableName.Contains(".") || member.LocalVariableName.IndexOf('[') > 0 ))
                        continue;

                    // The resolved type's LocalType is written, not the member's MappingTypeName,
                    // with '#' turned into '_' the same way as DUT names; a member x of "Ns#Point"
                    // becomes "\tx : Ns_Point;".
                    stTypeName = o.LocalType.Replace("#","_");

                    sb.AppendFormat("\t{0} : {1};", member.LocalVariableName, stTypeName);
                }

                sb.AppendLine();
            }

            sb.Append("END_STRUCT");
            sb.AppendLine();
            sb.Append("END_TYPE");
            sb.AppendLine();

            return sb.ToString();
        }

        /// <summary>
        /// Emits the generated-code comment, the qualified_only and strict attributes, the TYPE
        /// header, and then the enumerators inside parentheses, followed by the base type name and
        /// END_TYPE. With values A=0 and B=1 and base INT, the body is "\tA := 0,", "\tB := 1" and
        /// ")INT;". An enumeration with no values gives "(" directly followed by ")INT;".
        /// </summary>
        internal static string GenerateTextDocumentForEnumeration(IMappingTypeEnumeration enumerationType, string stDUTName, IDataSourceObject dso)
        {

            StringBuilder sb = new StringBuilder();
            sb.Append(GVLH.GEN_CODE_COMMENT);

            string stExtendedType = string.Empty;

            sb.Append("{attribute 'qualified_only'}");
            sb.AppendLine();
            sb.Append("{attribute 'strict'}");
            sb.AppendLine();

            // The header has the form "TYPE Ns_Color :".
            sb.AppendFormat("TYPE {0}{1} :", stDUTName, (string.IsNullOrEmpty(stExtendedType) ? "" : " EXTENDS " + stExtendedType));
            sb.AppendLine();
            sb.Append("(");
            sb.AppendLine();

            // The values are counted up front so the loop can recognise the last enumerator and
            // leave out its trailing comma. The Enumerations sequence is enumerated twice, once
            // here and once in the loop.
            int iNumEnumerations = enumerationType.Enumerations.Count();
            int iEnumCount = 0;
            foreach (IEnumerationValue enumeration in enumerationType.Enumerations)
            {
                if (iEnumCount < iNumEnumerations - 1)
                {
                    sb.AppendFormat("\t{0} := {1},", enumeration.Name, enumeration.Value);
                }
                else
                {
                    sb.AppendFormat("\t{0} := {1}", enumeration.Name, enumeration.Value);
                }
                iEnumCount++;
                sb.AppendLine();
            }

            // The base type name follows ')' with no space; an empty BaseTypeName yields ");".
            sb.AppendFormat("){0};", enumerationType.BaseTypeName);
            sb.AppendLine();
            sb.Append("END_TYPE");
            sb.AppendLine();

            return sb.ToString();
        }


        /// <summary>
        /// Scans the structured types in the order MappingTypes yields them, and the first one
        /// whose Mappings contains the id wins. index is that member's position inside the type's
        /// Mappings; the cast to MappingInstances throws if Mappings is some other implementation.
        /// Non-structured types are skipped. When the id is not found, the method returns null with
        /// index set to -1.
        /// </summary>
        public static IMappingInstanceBase FindMappingTypeMember(IMappingInformation mappingInfo, long id, out int index)
        {
            foreach (IMappingTypeBase mappingType in mappingInfo.MappingTypes)
            {
                if (mappingType is IMappingTypeStructured)
                {
                    IMappingTypeStructured structType = mappingType as IMappingTypeStructured;

                    IMappingInstanceBase oMappingMember = structType.Mappings.GetMappingById(id);
                    if (oMappingMember != null)
                    {
                        index = ((MappingInstances)structType.Mappings).GetIndex(oMappingMember);
                        return oMappingMember;
                    }
                }
            }
            index = -1;
            return null;
        }

        /// <summary>
        /// Uses the same search order as FindMappingTypeMember but returns the structured type that
        /// owns the member, or null if none does.
        /// </summary>
        public static IMappingTypeBase FindMappingTypeOfMemberId(IMappingInformation mappingInfo, long id)
        {
            foreach (IMappingTypeBase mappingType in mappingInfo.MappingTypes)
            {
                if (mappingType is IMappingTypeStructured)
                {
                    if (((IMappingTypeStructured)mappingType).Mappings.GetMappingById(id) != null)
                        return mappingType;
                }
            }
            return null;
        }

        private static IMappingTypeBase GetTopLevelMappingTypeFromToken(IMappingInformation mappingInformation, string stToken)
        {
            // The name comparison is an exact, case-sensitive string equality, and the first
            // matching top-level mapping wins.
            IMappingInstanceBase singleMappingInstance = mappingInformation.ToplevelMappings.Mappings.FirstOrDefault(mapping => mapping.LocalVariableName == stToken);
            // A match that is not an IMappingInstanceToplevel gives null. A matching instance can
            // also yield null if its MappingTypeName does not resolve.
            if (singleMappingInstance is IMappingInstanceToplevel)
            {
                IMappingInstanceToplevel mappingInstance = singleMappingInstance as IMappingInstanceToplevel;
                return mappingInformation.GetMappingTypeByName(mappingInstance.MappingTypeName);
            }
            return null;
        }

        /// <summary>
        /// Resolves a member name inside the current structured type to that member's type. A
        /// non-structured current type, an unknown name, or a match that is not an
        /// IMappingInstanceMember yields null, which ends path resolution in
        /// FindMappingTypeFromPath.
        /// </summary>
        private static IMappingTypeBase GetMappingTypeFromToken(IMappingInformation mappingInformation, IMappingTypeBase mappingType, string stToken)
        {
            if (mappingType is IMappingTypeStructured)
            {
                IMappingInstanceBase singleMappingInstance = (mappingType as IMappingTypeStructured).Mappings.Mappings.FirstOrDefault(mapping => mapping.LocalVariableName == stToken);

                if (singleMappingInstance is IMappingInstanceMember)
                {
                    return mappingInformation.GetMappingTypeByName(singleMappingInstance.MappingTypeName);
                }
            }
            return null;
        }

        /// <summary>
        /// Joins tokens from iStartIndex up to the end, or up to one before the end, with '.'. For
        /// tokens {"a","b","c"} and start 1 this gives "b.c", or "b" when the last token is
        /// ignored. A start index at or past the end yields an empty string.
        /// </summary>
        internal static string GetPathFromTokens(int iStartIndex, string[] tokens, bool bIgnoreLastToken)
        {
            StringBuilder sb = new StringBuilder();

            int iEndIndex = tokens.Length;
            if (bIgnoreLastToken)
                iEndIndex--;

            for (int i = iStartIndex; i < iEndIndex; i++)
            {
                if (i == iStartIndex)
                {
                    sb.Append(tokens[i]);
                }
                else
                {
                    sb.Append(".");
                    sb.Append(tokens[i]);
                }
            }
            return sb.ToString();
        }

        internal static IMappingTypeBase FindMappingTypeTopLevel(IMappingInformation mappingInformation, string stCurrentToken, string[] tokens, ref int iPart)
        {
            IMappingTypeBase mappingTypeCurrentToken = GetTopLevelMappingTypeFromToken(mappingInformation, stCurrentToken);
            // When the first token alone is not a top-level name, the whole path joined with '.'
            // is tried as a single top-level name. This covers a top-level variable whose name
            // itself contains dots.
            if (mappingTypeCurrentToken == null && tokens.Length > 1)
            {
                string stPathToCheck = GetPathFromTokens(0, tokens, false);
                mappingTypeCurrentToken = GetTopLevelMappingTypeFromToken(mappingInformation, stPathToCheck);
                // iPart is moved to the end even if this second lookup fails, so the caller's loop
                // stops either way.
                iPart = tokens.Length;
            }
            return mappingTypeCurrentToken;
        }


        /// <summary>
        /// Works like FindMappingTypeTopLevel one level down. If the current token is not a member
        /// of currentMappingTypeIn, all tokens from iPart onward are joined and tried as one member
        /// name, and iPart jumps to the end.
        /// </summary>
        internal static IMappingTypeBase FindMappingType(IMappingInformation mappingInformation, IMappingTypeBase currentMappingTypeIn, string stCurrentToken, string[] tokens, ref int iPart)
        {
            IMappingTypeBase mappingTypeCurrentToken = GetMappingTypeFromToken(mappingInformation, currentMappingTypeIn, stCurrentToken);
            // The fallback only runs when at least two tokens remain from iPart onward; with a
            // single token, the joined name would be the same as the token.
            if (mappingTypeCurrentToken == null && (tokens.Length - iPart > 1))
            {
                stCurrentToken = GetPathFromTokens(iPart, tokens, false);
                mappingTypeCurrentToken = GetMappingTypeFromToken(mappingInformation, currentMappingTypeIn, stCurrentToken);
                iPart = tokens.Length;
            }
            return mappingTypeCurrentToken;
        }

        /// <summary>
        /// Resolves each token in turn: the first against the top-level mappings, and each later
        /// one against the members of the type found so far. For {"g","s","x"} it returns the type
        /// of member x of s of g, or the type of s when the last token is ignored. Any failed step
        /// returns null.
        /// </summary>
        internal static IMappingTypeBase FindMappingTypeFromPath(IDataSourceObject dso, string[] tokens, bool bIgnoreLastToken)
        {
            IMappingInformation mappingInfo = dso.Mapping;
            IMappingTypeBase mappingTypeCurrentToken = null;

            int iEnd = tokens.Length;
            // A single-token path is never shortened, even when bIgnoreLastToken is set.
            if (bIgnoreLastToken && iEnd > 1)
                iEnd--;
            // The fallbacks join names from searchTokens, so a joined remainder also leaves out an
            // ignored last token.
            string[] searchTokens = tokens.Take(iEnd).ToArray();

            for (int i = 0; i < iEnd; i++)
            {
                string stCurrentToken = tokens[i];
                if (i == 0)
                {
                  // The loop variable is passed by ref so that a fallback can set it to
                  // searchTokens.Length, which is iEnd, and end the loop after one joined lookup.
                  mappingTypeCurrentToken = FindMappingTypeTopLevel(mappingInfo, stCurrentToken, searchTokens, ref i);
                }
                else
                {
                  mappingTypeCurrentToken = FindMappingType(mappingInfo, mappingTypeCurrentToken, stCurrentToken, searchTokens, ref i);
                }
                if (mappingTypeCurrentToken == null)
                {
                    break;
                }
            }

            return mappingTypeCurrentToken;
        }
        /// <summary>
        /// Starts with the given object itself and climbs through its parents. It returns the first
        /// stub whose ObjectType is assignable to T, or null after the root, whose ParentObjectGuid
        /// is Guid.Empty.
        /// </summary>
        internal static IMetaObjectStub FindFirstParentOfType<T>(int projectHandle, Guid objectGuid)
        {
            IMetaObjectStub parentObject = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);

            while (true)
            {
                if (typeof(T).IsAssignableFrom(parentObject.ObjectType))
                {
                    return parentObject;
                }

                if (parentObject.ParentObjectGuid == Guid.Empty)
                {
                    break;
                }

                // Each lookup uses the current stub's own ProjectHandle rather than the
                // projectHandle argument.
                parentObject = APEnvironment.ObjectMgr.GetMetaObjectStub(parentObject.ProjectHandle, parentObject.ParentObjectGuid);
            }

            return null;
        }

        /// <summary>
        /// Returns true if any provider factory lists the identifier among its associated library
        /// namespaces. A new factory enumeration is created on every call.
        /// </summary>
        internal static bool IdentifierConflictsWithAnyAssociatedLibraryNamespace(string identifier)
        {
            return 
                APEnvironment
                .CreateProviderFactories()
                .Any(pf => pf.AssociatedLibraryNamespaces.Contains(identifier));
        }

        internal static bool CheckIdentifier(string identToCheck, bool allowImplicit = false)
        {
            // The scanner is created over the text to check, and the match result decides
            // validity.
            PELTELOR.ElreVia.Core.LanguageModel.IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(identToCheck, true, true, true, true);
            // allowImplicit is applied as the scanner's AllowMultipleUnderlines setting before
            // matching.
            scanner.AllowMultipleUnderlines = allowImplicit;
            IToken tokenVar;
            int scanResult = scanner.Match(TokenType.IdentifierExt, true, out tokenVar);
            // A positive result from the IdentifierExt match counts as a valid identifier; zero or
            // a negative result counts as invalid.
            return scanResult > 0;
        }

        /// <summary>
        /// Returns null when no ancestor of the object is a device object.
        /// </summary>
        public static IMetaObjectStub GetOwningDevice(int nProjectHandle, Guid guidObject)
        {
            return FindOwningObject(nProjectHandle, guidObject, typeof(IDeviceObject));
        }

        /// <summary>
        /// Unlike FindFirstParentOfType, the starting object itself is never tested, only its
        /// ancestors. Every lookup uses nProjectHandle, and the method returns null once the root
        /// is reached.
        /// </summary>
        private static IMetaObjectStub FindOwningObject(int nProjectHandle, Guid guidObjectChild, Type typeToFind)
        {
            IMetaObjectStub child = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObjectChild);
            IMetaObjectStub found = null;
            while (child.ParentObjectGuid != Guid.Empty)
            {
                child = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, child.ParentObjectGuid);
                if (typeToFind.IsAssignableFrom(child.ObjectType))
                {
                    found = child;
                    break;
                }
            }
            return found;
        }

        /// <summary>
        /// A version 5 name-based GUID is deterministic, so the same data sources object always
        /// yields the same id. The fixed name differs from the one in DiagnosisInterfaceGuid, so
        /// the function block and the interface never share a GUID.
        /// </summary>
        internal static Guid DiagnosisFbGuid(Guid datasourcesObjectGuid)
        {
            return GuidHelper.CreateNameBasedGuid(PluginGuid, datasourcesObjectGuid, "__datasourcesDiagnosisFB", GuidHelper.UUIDVersion.Version5);
        }

        internal static Guid DiagnosisInterfaceGuid(Guid datasourcesObjectGuid)
        {
            return GuidHelper.CreateNameBasedGuid(PluginGuid, datasourcesObjectGuid, "IDatasourcesDiagnosis", GuidHelper.UUIDVersion.Version5);
        }

        /// <summary>
        /// Objects are loaded for reading lazily, one per stub, only as the sequence is enumerated.
        /// The stubs are already filtered by type, so the cast to T matches the stub's ObjectType.
        /// </summary>
        internal static IEnumerable<T> GetAllObjectsOfTypeBelow<T>(int projectHandle, Guid objectGuid)
        {
            foreach (var objectStub in GetAllObjectStubsOfTypeBelow<T>(projectHandle, objectGuid))
            {
                yield return (T)APEnvironment.ObjectMgr.GetObjectToRead(objectStub.ProjectHandle, objectStub.ObjectGuid).Object;
            }
        }
        /// <summary>
        /// Yields stubs in depth-first pre-order, starting with the start object itself if it
        /// matches. Children are searched even when their parent does not match, and each level of
        /// depth adds a nested iterator.
        /// </summary>
        internal static IEnumerable<IMetaObjectStub> GetAllObjectStubsOfTypeBelow<T>(int projectHandle, Guid objectGuid)
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            if (typeof(T).IsAssignableFrom(mos.ObjectType))
            {
                yield return mos;
            }
            foreach (Guid guid in mos.SubObjectGuids)
            {
                foreach (IMetaObjectStub subObject in GetAllObjectStubsOfTypeBelow<T>(projectHandle, guid))
                {
                    yield return subObject;
                }
            }
        }
    }
    #endregion Utilities


    /// <summary>
    /// Holds the library-name constants, the checks for where data sources objects may be placed,
    /// provider factory lookup, and the insertion of the data sources library into the owning
    /// application.
    /// </summary>
    internal static class Common
    {
        #region LibManEntryConstants

        /// <summary>
        /// Prefix for the library name within the .library manager file.
        /// </summary>
        public const string DataSourcesPlaceholder = "Datasources";

        /// <summary>
        /// Default Datasources library
        /// </summary>
        public const string DataSourcesLibName = "Datasources";

        #endregion

        #region UpdateControl

        /// <summary>
        /// The namespace GUID
        /// </summary>
        internal static Guid Namespace
        {
            // Each call creates a new Guid, but always with the same value.
            get
            {
                // Using a namespace GUID because we need fixed GUIDs when we are 
                // not converting our structures to GUIDs
                return new Guid("{8A9A09DE-FD80-4D55-8871-581F78284981}");
            }
        }

        #endregion

        #region ProviderNotification

        /// <summary>
        /// A data sources object is accepted only under an application that has no direct data
        /// sources child yet, whose owning device supports it, and when the compiler version check
        /// passes. The conditions short-circuit in order, so the device lookup runs only after the
        /// first two pass.
        /// </summary>
        internal static bool AcceptsParentObjectDataSources(IObject parent)
        {
            return 
                parent is IApplicationObject &&
                !ContainsObjectOfType<IDataSourcesObject>(parent) &&
                IsSupportedByTheDevice(parent) &&
                CompilerVersions.GE_V35_10;
        }

        /// <summary>
        /// A single data source is accepted only directly under a data sources object, again
        /// subject to the compiler version check.
        /// </summary>
        internal static bool AcceptsParentObjectDataSource(IObject parent)
        {
            return parent is IDataSourcesObject && CompilerVersions.GE_V35_10;
        }

        /// <summary>
        /// Checks only direct children; deeper descendants are not searched.
        /// </summary>
        private static bool ContainsObjectOfType<T>(IObject obj)
        {
            foreach (Guid guidObject in obj.MetaObject.SubObjectGuids)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(obj.MetaObject.ProjectHandle, guidObject);
                if (typeof(T).IsAssignableFrom(mos.ObjectType))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsSupportedByTheDevice(IObject parentObject)
        {
            Targetsettings settings = new Targetsettings(Utilities.GetOwningDevice(parentObject.MetaObject.ProjectHandle, parentObject.MetaObject.ObjectGuid));
            return settings.SupportedByDevice;
        }

        /// <summary>
        /// Returns the first factory, in the order CreateProviderFactories yields them, that
        /// accepts the settings. Null settings or no accepting factory yields null.
        /// </summary>
        internal static IProviderFactory FindProviderFactoryBySettings(IProviderSettings settings)
        {
            if (settings == null)
                return null;

            foreach (IProviderFactory provider in APEnvironment.CreateProviderFactories())
            {
                if (provider.AcceptsProviderSettings(settings))
                    return provider;
            }

            return null;
        }

        /// <summary>
        /// The name must match exactly and case-sensitively; a null name yields null.
        /// </summary>
        internal static IProviderFactory FindProviderByName(string stName)
        {
            if (stName == null)
                return null;

            foreach (IProviderFactory provider in APEnvironment.CreateProviderFactories())
            {
                if (provider.Name == stName)
                    return provider;
            }

            return null;
        }

        internal static IEnumerable<IProviderFactory> ProviderFactories
        {
            get
            {
                // Each access returns a newly created enumeration of factories.
                return APEnvironment.CreateProviderFactories();
            }
        }

        /// <summary>
        /// Each call creates a new provider from the first factory that accepts the settings.
        /// </summary>
        internal static IProvider GetProviderBySettings(IProviderSettings settings)
        {
            IProviderFactory fac = FindProviderFactoryBySettings(settings);
            return fac.Create();
        }
        #endregion ProviderNotification

        /// <summary>
        /// Includes the object itself, and returns Guid.Empty when neither the object nor any
        /// ancestor is an application.
        /// </summary>
        public static Guid GetApplicationGuid(int nProjectHandle, Guid guidObject)
        {
            return GetParentObjectOfType(nProjectHandle, guidObject, typeof(IApplicationObject));
        }

        /// <summary>
        /// Tries to insert the library by given information
        /// </summary>
        /// <param name="info">The details about the needed library</param>
        /// <param name="nProjectHandle">The current project's handle</param>
        /// <param name="objectGuid">The guid of the object which the library 
        /// affects</param>
        internal static void InsertLibraryInfo(ILibraryInfo info, int nProjectHandle, Guid objectGuid)
        {
            // A version library is inserted by display name, and a placeholder library by
            // placeholder name, default resolution and resolver. Any other ILibraryInfo kind is
            // ignored. If an info implements both interfaces, the version branch wins.
            if (info is IVersionLibraryInfo)
            {
                TryToInsertLibrary(
                    nProjectHandle,
                    objectGuid,
                    info.LibraryName,
                    ((IVersionLibraryInfo)info).DisplayName,
                    string.Empty,
                    string.Empty,
                    Guid.Empty,
                    info.InsertAsSystemLibrary);
            }
            else if (info is IPlaceholderLibraryInfo)
            {
                // The display name is passed empty here, which makes TryToInsertLibrary take its
                // placeholder branch.
                TryToInsertLibrary(
                    nProjectHandle,
                    objectGuid,
                    info.LibraryName,
                    string.Empty,

                    ((IPlaceholderLibraryInfo)info).PlaceholderName,
                    ((IPlaceholderLibraryInfo)info).DefaultResolution,
                    ((IPlaceholderLibraryInfo)info).ResolverGuid,
                    info.InsertAsSystemLibrary);
            }
        }

        /// <summary>
        /// Returns the GUID of the first direct child whose type is a library manager, or
        /// Guid.Empty if there is none.
        /// </summary>
        public static Guid GetApplicationLibMan(int nProjectHandle, Guid applicationObjectGuid)
        {
            IMetaObjectStub pApplication = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, applicationObjectGuid);
            foreach (Guid guidChild in pApplication.SubObjectGuids)
            {
                IMetaObjectStub child = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidChild);
                if (typeof(PELTELOR.ElreVia.LibManObject.ILibManObject).IsAssignableFrom(child.ObjectType))
                {
                    return guidChild;
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// An entry like "Name, version (company)" matches when the part before the first comma
        /// equals DataSourcesLibName, ignoring case. An entry without a comma matches when it
        /// starts with '#' and the rest equals DataSourcesPlaceholder. A name whose only comma is
        /// at index 0 falls through to the placeholder test.
        /// </summary>
        public static LibManObject.ILibManItem FindDataSourcesLibraryInLibMan(int nProjectHandle, Guid libManObjectGuid)
        {
            string libManName = string.Empty;
            var libMan = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, libManObjectGuid).Object as LibManObject.ILibManObject;

            foreach (LibManObject.ILibManItem item in libMan.GetAllLibraries(false))
            {
                if (item.Name.IndexOf(',') > 0)
                {
                    libManName = item.Name.Substring(0, item.Name.IndexOf(','));
                    if (String.Compare(libManName, DataSourcesLibName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return item;
                    }
                }
                else
                {
                    if (item.Name.StartsWith("#"))
                    {
                        if (String.Compare(item.Name.Substring(1),
                                           DataSourcesPlaceholder,
                                           StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            return item;
                        }
                    }
                }
            }
            return null;
        }

        
        /// <summary>
        /// Fallback display name, used as the default resolution when the OEM customization does
        /// not set LibraryNameWithVersion.
        /// </summary>
        private static string DefaultDataSourcesLibrary
        {
            get
            {
                return "Datasources, 3.5.9.0 (PELTELOR - Smart Software Solutions GmbH)";
            }
        }


        /// <summary>
        /// Returns false only when an exception is thrown. A return of true does not mean a library
        /// was added, because insertion silently does nothing without a primary project or when an
        /// exact match already exists.
        /// </summary>
        public static bool TryToInsertDataSourcesLibrary(int nProjectHandle, Guid objectGuid)
        {
            try
            {
                string stDataSourcesLibraryWithVersion = DefaultDataSourcesLibrary;

                // If the engine does not implement IEngine3, the cast throws and the catch turns
                // it into false.
                IOEMCustomization oem = ((IEngine3)APEnvironment.Engine).OEMCustomization;
                if (oem.HasValue("DataSources", "LibraryNameWithVersion"))
                {
                    stDataSourcesLibraryWithVersion = oem.GetStringValue("DataSources", "LibraryNameWithVersion");
                }

                // The library is inserted with the "LibraryNameWithVersion" value from the OEM
                // customization as the default resolution, or DefaultDataSourcesLibrary if none is set.
                TryToInsertLibrary(nProjectHandle,
                                   objectGuid,
                                   DataSourcesLibName,
                                   string.Empty,
                                   DataSourcesPlaceholder,
                                   stDataSourcesLibraryWithVersion,
                                   Guid.Empty, /* with placeholder this guid MUST be set to Guid.Empty */
                                   true);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Resolves the owning application and lists the libraries it already references in the
        /// primary project. It then returns early if a library with the same name, company and
        /// version is found. Otherwise it loads the library by display name when one is given, or
        /// as a placeholder library; a reference to a different version does not stop the load.
        /// </summary>
        private static void TryToInsertLibrary(int nProjectHandle, Guid objectGuid, string stLibraryName, string stDisplayName, string stPlaceholderName, string stDefaultResolution, Guid resolverGuid, bool bSystemLibrary)
        {
            // Only insert the library if there is a current hardware project
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return;
            }

            // Referenced libraries are queried and loaded with the primary project's handle, while
            // the owning application is resolved with nProjectHandle.
            int nHardwareHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            // Generic Insertion
            Guid gdApplication = GetApplicationGuid(nProjectHandle, objectGuid);

            // Determine already inserted Libs
            string[] stsCurrentLibs = APEnvironment.LibraryLoader.GetReferencedLibraries(nHardwareHandle, gdApplication, null, null);

            // check if lib to load, or a correlating lib interface version is already
            // referenced (compatible versioning)
            bool bExactMatch;
            // Only bExactMatch decides what happens next.
            string stLibInterim = FindCorrelatingLibIf(stLibraryName, stsCurrentLibs, out bExactMatch);
            if (bExactMatch == true)
            {
                // Exact match. Nothing to do.
                return;
            }
            else
            {
                // A non-empty display name selects the versioned load; callers that use
                // placeholders pass an empty display name.
                if (!string.IsNullOrEmpty(stDisplayName))
                {
                    LoadLibrary(nHardwareHandle, gdApplication, stDisplayName, bSystemLibrary);
                }
                else
                {
                    LoadPlaceholderLibrary(nHardwareHandle, gdApplication, stPlaceholderName, stDefaultResolution, resolverGuid, bSystemLibrary);
                }
            }          
        }

        /// <summary>
        /// An empty application GUID, which occurs when no application ancestor exists, raises
        /// ArgumentNullException. TryToInsertDataSourcesLibrary catches it, but InsertLibraryInfo
        /// lets it propagate.
        /// </summary>
        private static void LoadLibrary(int nProjectHandle, Guid gdApplication, string stDisplayName, bool bSystemLibrary)
        {
            if (gdApplication == Guid.Empty)
                throw new ArgumentNullException("gdApplication");
            if (String.IsNullOrEmpty(stDisplayName))
                throw new ArgumentNullException("stDisplayName");

            APEnvironment.LibraryLoader.LoadLibrary(stDisplayName, nProjectHandle, gdApplication, bSystemLibrary);

        }

        /// <summary>
        /// Requires an application, a placeholder name and a default resolution, and throws
        /// ArgumentNullException for any that is missing.
        /// </summary>
        private static void LoadPlaceholderLibrary(int nProjectHandle, Guid gdApplication, string stPlaceholderName, string stDefaultResolution, Guid resolverGuid, bool bSystemLibrary)
        {
            if (gdApplication == Guid.Empty)
                throw new ArgumentNullException("gdApplication");
            if (String.IsNullOrEmpty(stPlaceholderName))
                throw new ArgumentNullException("stPlaceholderName");
            if (String.IsNullOrEmpty(stDefaultResolution))
                throw new ArgumentNullException("stDefaultResolution");


            APEnvironment.LibraryLoader.LoadPlaceholderLibrary(stPlaceholderName, stDefaultResolution, nProjectHandle, gdApplication, resolverGuid, bSystemLibrary);
        }


        /// <summary>
        /// Determines if a library that correlates to a given library display name is contained within
        /// a given set of library display names ignoring versions 
        /// (eg. "Core, 4.4.0.0 (Vendor)" correlates 
        /// with "Core, 4.6.0.0 (Vendor)")
        /// </summary>
        /// <param name="stLibtoLoad">The display name of the library to find a correlating library for.</param>
        /// <param name="stsCurrentLibs">An array containing display names of libraries to search in</param>
        /// <param name="bExactMatch">Returns true if the given library to load and a correlating library have
        /// the same version</param>
        /// <returns>The display name (including versioning information) of the correlating library or null if
        /// there is currently no correlating library in the given set of libraries.</returns>
        private static string FindCorrelatingLibIf(string stLibtoLoad, string[] stsCurrentLibs, out bool bExactMatch)
        {
            // Stays false on every path except a correlating library with an identical version
            // string.
            bExactMatch = false;

            // parse the display name of the library to get the name and company :
            string stNameLib;
            string stVerLib;
            string stCompanyLib;
            // If the requested name cannot be parsed, the method returns null with no exact match,
            // so the caller goes on to load the library.
            if (!APEnvironment.LibraryLoader.ParseDisplayName(stLibtoLoad, out stNameLib, out stVerLib, out stCompanyLib))
                return null;

            // parse the library display names in the array on by one :
            foreach (string stLib in stsCurrentLibs)
            {
                string stName;
                string stVer;
                string stCompany;
                // Entries that cannot be parsed are skipped. Name and company are compared
                // ordinally and case-sensitively.
                if (APEnvironment.LibraryLoader.ParseDisplayName(stLib, out stName, out stVer, out stCompany))
                {
                    // compare name and company of the libraries. If they are equal :
                    if ((stCompany == stCompanyLib) && (stName == stNameLib))
                    {
                        // The libraries names and companies are equal, so the libs correlate. Now we need to figure
                        // out if they are the same version, or whether we read info stating
                        // a newer/older version of the library is necessary :
                        // (With newest version this simply compares differences of the version strings,
                        //  but the underling version numbers could also be taken into account, since the version number in
                        //  the display name is derived from the underlying version numbers of the interface info)
                        bExactMatch = (stVer == stVerLib);

                        // The first correlating entry is returned even when its version differs,
                        // so a later entry with the exact version is never examined.
                        return stLib;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the guid of the parent object of the given type
        /// </summary>
        /// <param name="nProjectHandle">The project handle</param>
        /// <param name="gdObject">The object within the parent hierarchy</param>
        /// <param name="t">The type of the parent object</param>
        /// <returns>Guid.Empty if no parent object of the given type could be found otherwise
        /// the guid of the parent object of the given type</returns>
        /// <remarks>Neither arguments can be Guid.Empty</remarks>
        private static Guid GetParentObjectOfType(int nProjectHandle, Guid gdObject, Type t)
        {
            // The object itself is tested first, so an object of the requested type returns its
            // own GUID.
            IMetaObjectStub pObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObject);

            while (!t.IsAssignableFrom(pObject.ObjectType))
            {
                if (pObject.ParentObjectGuid == Guid.Empty)
                {
                    return Guid.Empty;
                }
                // Each step uses the current stub's ProjectHandle for the lookup.
                pObject = APEnvironment.ObjectMgr.GetMetaObjectStub(pObject.ProjectHandle, pObject.ParentObjectGuid);
            }

            return pObject.ObjectGuid;
        }

    }

    /// <summary>
    /// Holds a text and a position set through SetText and wraps them in a SearchableTextBlock on
    /// request. Before SetText is called, the block has null text and position 0.
    /// </summary>
    public class SearchableTextBlockHelper
    {
        private string _stText;
        private long _lPos;

        public void SetText(string stText, long lPos)
        {
            _stText = stText;
            _lPos = lPos;
        }


        /// <summary>
        /// Each call builds a new block with new arrays. Both offset entries are 0, and the
        /// position ids are 0 and the stored position.
        /// </summary>
        public SearchableTextBlock GetTextBlock()
        {
            SearchableTextBlock textBlock =
                new SearchableTextBlock
                {
                    Text = _stText,
                    PositionOffsets = new int[] { 0, 0 },
                    PositionIds = new long[] { 0, _lPos }
                };

            return textBlock;
        }
    }

    /// <summary>
    /// Converts between positions and position info for one data source object. Both directions go
    /// through SourcePositionTool: decoding uses the wrapped object, and encoding uses only the
    /// info.
    /// </summary>
    public class SourcePositionHelperImpl : ISourcePositionHelper
    {
        private IDataSourceObject _dso = null;

        public SourcePositionHelperImpl(IDataSourceObject dso)
        {
            if (dso == null)
            {
                // A null object is rejected here, so GetPositionInfo always has an object to
                // resolve against.
                throw new ArgumentNullException("dso");
            }

            this._dso = dso;
        }

        #region ISourcePositionHelper Members

        public ISourcePositionInfo GetPositionInfo(long lPosition)
        {
            SourcePositionTool spt = new SourcePositionTool( lPosition );
            return spt.GetPositionInfo(this._dso);
        }

        public long GetSourcePosition(ISourcePositionInfo info)
        {
            return SourcePositionTool.CreateForMapping(info);
        }

        public ISourcePositionInfo CreateNewPositionInfo()
        {
            // The new info starts with default values: the enum's zero page type, mapping id 0 and
            // null details.
            return new SourcePosition();
        }

        #endregion
    }

    /// <summary>
    /// A plain holder for the page type, mapping id and mapping details. GetSourcePosition encodes
    /// it with the same SourcePositionTool.CreateForMapping call that
    /// SourcePositionHelperImpl.GetSourcePosition uses, so both give the same position for the same
    /// info.
    /// </summary>
    public class SourcePosition : ISourcePositionInfo
    {
        private DataSourceEditorPageType _pageType;

        private long _mappingId;

        private MappingPositionInfo _mappingInfo;

        #region ISourcePositionInfo Members

        public DataSourceEditorPageType DataSourceEditorPageType
        {
            get
            {
                return this._pageType;
            }
            set
            {
                this._pageType = value;
            }
        }

        public long MappingId
        {
            get
            {
                return this._mappingId;
            }
            set
            {
                this._mappingId = value;
            }
        }

        public MappingPositionInfo MappingDetails
        {
            get
            {
                return this._mappingInfo;
            }
            set
            {
                this._mappingInfo = value;
            }
        }

        public long GetSourcePosition()
        {
            return SourcePositionTool.CreateForMapping(this);
        }

        #endregion
    }

}
