using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using System.Collections;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
	static class Utilities
	{
		#region Remove unused Types

		/// <summary>
		/// Split the mapping typename given into its components.
		/// </summary>
		/// <param name="stMappingTypeName">e.g. "MAIN EXTENDS BASETYPE"</param>
		/// <returns>an array of 2 items; the first is the mapping name, the second the base type name
		/// The array will be null if the name is without EXTENDS.
		/// </returns>
		public static string[] GetExtendsParts(string stMappingTypeName)
		{
			string stExtends = " EXTENDS ";
			int nPos = stMappingTypeName.IndexOf(stExtends);
			// A match at position 0 is rejected on purpose, because a name must come before
			// EXTENDS. Example: "A EXTENDS B" gives {"A", "B"}. The second part is not trimmed.
			if (nPos > 0)
			{
				return new List<string>
					{
						stMappingTypeName.Substring(0, nPos).Trim(),
						stMappingTypeName.Substring(nPos + stExtends.Length)
					}.ToArray();
			}

			return null;
		}

		/// <summary>
		/// Removes structured types that are empty, duplicated by name, or not reachable from the
		/// top-level mappings or base types, and repeats until nothing more is removed.
		/// </summary>
		public static void RemoveUnusedTypes(IDataSourceObject dso, Browse.TypeGenerationInfo typeGenerationInfo)
		{
			Hashtable htUsedMappings = new Hashtable();
			Hashtable htEmpty = new Hashtable();

			foreach (IMappingTypeBase mappingType in dso.Mapping.MappingTypes)
			{
				if (!(mappingType is IMappingTypeStructured))
				{
					continue;
				}

				//find empty mapping types
				IMappingTypeStructured structure = mappingType as IMappingTypeStructured;
				if (structure.Mappings.Mappings.Count() == 0)
				{
					htEmpty[structure.Name] = structure;
				}

				var mappingTypeId = mappingType.Id;
				//check structures with the same name
				var sameType = dso.Mapping.GetMappingTypeByName(structure.Name.ToUpper());
				// A different id stored under the same upper-case name counts as a duplicate.
				// A name already in htEmpty, for example an empty type that is also a duplicate,
				// is set again, not added twice.
				if (sameType != null && sameType.Id != mappingTypeId)
				{
					htEmpty[structure.Name] = structure;
				}
			}

			List<long> idsToDelete = new List<long>();
			foreach (IMappingTypeBase mappingType in dso.Mapping.MappingTypes)
			{
				if (!(mappingType is IMappingTypeStructured))
				{
					continue;
				}

				//check mappings for empty structures
				idsToDelete.Clear();
				IMappingTypeStructured structure = mappingType as IMappingTypeStructured;
				foreach (IMappingInstanceBase mapping in structure.Mappings.Mappings)
				{
					if (htEmpty.ContainsKey(mapping.MappingTypeName))
					{
						idsToDelete.Add(mapping.Id);
					}
					else
					{
						if (!htUsedMappings.ContainsKey(mapping.MappingTypeName))
						{
							htUsedMappings.Add(mapping.MappingTypeName, null);
						}
					}

				}

				// Removal happens after the enumeration finishes, so the collection being iterated
				// is not modified.
				foreach (var id in idsToDelete)
				{
					structure.Mappings.RemoveMappingById(id);
				}

				//add base type
				IMappingTypeStructured2 structure2 = structure as IMappingTypeStructured2;
				// A base type counts as used, so a type referenced only through EXTENDS is kept.
				if (structure2 != null && !string.IsNullOrEmpty(structure2.BaseType))
				{
					if (!htUsedMappings.ContainsKey(structure2.BaseType))
					{
						htUsedMappings.Add(structure2.BaseType, null);
					}
				}
			}

			//toplevel mappings
			idsToDelete.Clear();
			foreach (IMappingInstanceBase mapping in dso.Mapping.ToplevelMappings.Mappings)
			{
				if (htEmpty.ContainsKey(mapping.MappingTypeName))
				{
					idsToDelete.Add(mapping.Id);
				}
				else
				{
					if (!htUsedMappings.ContainsKey(mapping.MappingTypeName))
					{
						htUsedMappings.Add(mapping.MappingTypeName, null);
					}
				}
			}

			foreach (var id in idsToDelete)
			{
				dso.Mapping.ToplevelMappings.RemoveMappingById(id);
			}

			//if 0 mappings in toplevel (e.g. deletion has cause empty)
			if (dso.Mapping.ToplevelMappings.Mappings.Count() == 0)
			{
				htUsedMappings.Clear();
			}

			//delete unused structures
			List<IMappingTypeBase> mappingTypesToRemove = new List<IMappingTypeBase>();
			foreach (IMappingTypeBase mappingType in dso.Mapping.MappingTypes)
			{
				if (!(mappingType is IMappingTypeStructured))
				{
					continue;
				}

				if (!htUsedMappings.ContainsKey(mappingType.Name))
				{
					mappingTypesToRemove.Add(mappingType);
				}
			}
			foreach (IMappingTypeBase mappingType in mappingTypesToRemove)
			{
				dso.Mapping.RemoveMappingTypeById(mappingType.Id);
			}

			//delete unused structures again
			if (mappingTypesToRemove.Count > 0)
			{
				// Removing a type can leave other types without users. The recursion ends once a
				// pass removes nothing.
				RemoveUnusedTypes(dso, typeGenerationInfo);
			}
		}
		#endregion

		#region Create Mapping Type

		public static IMappingTypeBase CreateMappingType(IDataSourceObject dso, Browse.IBrowseVariable browseVar, string stThisDataType, string stBaseDataType, 
													bool structuredMapping, string mappingName,
													string stTypeToGenerate, string stRemoteType)
		{
			IMappingTypeBase mappingType = null;
			if (structuredMapping)
			{
				// Enum variables get an enumeration type only when the factory supports
				// IMappingFactory3; otherwise they fall through to the structured path.
				if(browseVar.IsEnumType)
				{
					IEnumerationType enumType = browseVar.ProviderVariable.Type as IEnumerationType;
					if(enumType != null)
					{
						var factory3 = dso.Factory as IMappingFactory3;
						if(factory3 != null)
						{
							var mappingTypeEnum = factory3.CreateMappingTypeEnumeration(mappingName, enumType.BaseType.Name, enumType.Enumerations);
							return mappingTypeEnum;
						}
					}
				}
				if ((browseVar.StructuredType is IStructuredType2) && (dso.Factory is IMappingFactory2))
				{
					mappingType = (dso.Factory as IMappingFactory2).
						CreateMappingTypeStructuredWithBaseType(mappingName, stTypeToGenerate.Replace('#', '_'), stTypeToGenerate,
															stRemoteType, MapCreateType.CreateNew, browseVar.IsTypeSet, 
															stBaseDataType);
				}
				else
				{
					mappingType = dso.Factory.CreateMappingTypeStructured(mappingName, stTypeToGenerate.Replace('#', '_'), stTypeToGenerate,
												stRemoteType, MapCreateType.CreateNew, browseVar.IsTypeSet);
				}
			}
			else
			{
				// Scalar types use the same name on the local and the remote side.
				mappingType = dso.Factory.CreateMappingTypeScalar(stTypeToGenerate, stTypeToGenerate);
			}
			return mappingType;
		}

		public static IMappingTypeBase CloneMappingType(IDataSourceObject dso, IMappingTypeBase mappingType, string stOriginalRemoteType)
		{
			IMappingTypeBase clonedType = null;
			// Only IMappingTypeStructured2 and enumeration types are cloned. Any other kind, or an
			// enumeration without IMappingFactory3, returns null.
			if(mappingType is IMappingTypeStructured2 && (dso.Factory is IMappingFactory2))
			{
				clonedType = (dso.Factory as IMappingFactory2).
					CreateMappingTypeStructuredWithBaseType(mappingType.Name, mappingType.LocalType, mappingType.RemoteType, stOriginalRemoteType, 
					((IMappingTypeStructured)mappingType).MapCreateType, 
					((IMappingTypeStructured)mappingType).MappingTypeNameSet, 
					((IMappingTypeStructured2)mappingType).BaseType);
			}
			else if (mappingType is IMappingTypeStructured2)
			{
				clonedType = dso.Factory.CreateMappingTypeStructured(mappingType.Name, mappingType.LocalType, mappingType.RemoteType, stOriginalRemoteType, 
					((IMappingTypeStructured)mappingType).MapCreateType, 
					((IMappingTypeStructured)mappingType).MappingTypeNameSet);
			}
			else if (mappingType is IMappingTypeEnumeration)
			{
				IMappingTypeEnumeration enumerationMappingType = mappingType as IMappingTypeEnumeration;
				if (enumerationMappingType != null && dso.Factory is IMappingFactory3)
				{
					IMappingFactory3 factory3 = dso.Factory as IMappingFactory3;
					clonedType = factory3.CreateMappingTypeEnumeration(mappingType.Name, enumerationMappingType.BaseTypeName, enumerationMappingType.Enumerations);
				}
			}

			return clonedType;
		}
		#endregion

		public static string CheckArraySyntax(string stTypeCode)
		{
			// Only the first space after ARRAY is removed: "ARRAY [1..3]" becomes "ARRAY[1..3]".
			if (stTypeCode.Contains("ARRAY ["))
			{
				//check for syntax "ARRAY [1..3]"
				stTypeCode = stTypeCode.Replace("ARRAY [", "ARRAY[");
			}

			return stTypeCode;
		}
        /// <summary>
        /// Returns the objects of the given Guid and all objects below, which match the given type. All projects are browsed too.
        /// </summary>
        /// <typeparam name="T">the type T of the objects to be found</typeparam>
        /// <param name="projectHandle">handle of the project containing the object with objectGuid</param>
        /// <param name="objectGuid">Guid of the objects, which should be itterated</param>
        /// <returns>returns all objects of Type T which are at this node and below</returns>
        public static IEnumerable<T> GetAllObjectsOfTypeBelow<T>(int projectHandle, Guid objectGuid)
        {
            // Each stub is loaded through GetObjectToRead and then cast, so the cast relies on the
            // stub filter having matched T.
            foreach (IMetaObjectStub mos in GetAllObjectStubsOfTypeBelow<T>(projectHandle, objectGuid))
                yield return  (T)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;
        }

        /// <summary>
        /// Returns the object stubs of the objects with the given Guid and all objects below, which match the given type. All projects are browsed too.
        /// </summary>
        /// <typeparam name="T">the type T of the objects to be found</typeparam>
        /// <param name="projectHandle">handle of the project containing the object with objectGuid</param>
        /// <param name="objectGuid">Guid of the objects, which should be itterated</param>
        /// <returns>returns all objects of Type T which are at this node and below</returns>
        public static IEnumerable<IMetaObjectStub> GetAllObjectStubsOfTypeBelow<T>(int projectHandle, Guid objectGuid)
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            // A depth-first walk that yields the parent before its children. The recursion depth
            // follows the depth of the object tree.
            if (typeof(T).IsAssignableFrom(mos.ObjectType))
                yield return mos;

            foreach (Guid childGuid in mos.SubObjectGuids)
                foreach (IMetaObjectStub subObject in GetAllObjectStubsOfTypeBelow<T>(projectHandle, childGuid))
                    yield return subObject;
        }

		#region Generication of Type Code For UpdateProvider

		/// <summary>
		/// Generate the typecode for a structure.
		/// </summary>
		/// <param name="structuredType"></param>
		/// <returns></returns>
		internal static string GenerateTypeCodeOfMappingTypeStructured(IMappingTypeStructured structuredType)
		{
			string stTypeCode = string.Empty;
			stTypeCode = structuredType.OriginalRemoteType;
			foreach (IMappingInstanceBase child in structuredType.Mappings.Mappings)
			{
				// Each child adds "#name#type#access", with the access right as an integer.
				// Example: "T#a#INT#1".
				stTypeCode += "#" + child.RemoteVariableName + "#" + child.MappingTypeName + "#" + ((int)child.AccessRight).ToString();
			}
			return stTypeCode;
		}

		/// <summary>
		/// Generate the typecode for an enumeration.
		/// </summary>
		/// <param name="enumerationType"></param>
		/// <returns></returns>
		internal static string GenerateTypeCodeOfMappingTypeEnumeration(IMappingTypeEnumeration enumerationType)
		{
			StringBuilder stTypeBuilder = new StringBuilder();
			stTypeBuilder.Append(enumerationType.OriginalRemoteType);
			stTypeBuilder.Append("#" + enumerationType.BaseTypeName);
			foreach (IEnumerationValue enumValue in enumerationType.Enumerations)
			{
				// Layout: "origRemote#base#name#value..." for each value, in enumeration order.
				stTypeBuilder.Append("#" + enumValue.Name + "#" + enumValue.Value.ToString());
			}
			return stTypeBuilder.ToString();
		}

		/// <summary>
		/// Generate the typecode for an enumeration.
		/// </summary>
		/// <param name="enumerationType"></param>
		/// <returns></returns>
		internal static string GenerateTypeCodeOfMappingTypeEnumeration(IEnumerationType enumerationType)
		{
			StringBuilder stTypeBuilder = new StringBuilder();
			stTypeBuilder.Append(enumerationType.Name);
			stTypeBuilder.Append("#" + enumerationType.BaseType.Name);
			foreach (IEnumerationValue enumValue in enumerationType.Enumerations)
			{
				stTypeBuilder.Append("#" + enumValue.Name + "#" + enumValue.Value.ToString());
			}
			return stTypeBuilder.ToString();
		}

		/// <summary>
		/// Fill the type code and the type name to generate for the given structured variable.
		/// </summary>
		/// <param name="variable"></param>
		/// <param name="typeGenerationInfo"></param>
		internal static void FillVariableInfo(Browse.IBrowseVariable variable, Browse.TypeGenerationInfo typeGenerationInfo)
		{
			var typeCode = variable.TypeCode;
			IMappingTypeBase newMappingType = null;
			string stOldType = string.Empty;
			// A clashing type was renamed, so the lookup uses the old name; the generation table
			// is keyed by the old name.
			if (string.IsNullOrEmpty(typeCode)
				&& typeGenerationInfo.renamedMappingTypes.TryGetValue(variable.Type, out stOldType))
			{
				//type name was changed because of names clash -> search for old type name
				typeCode = stOldType;
				// The Hashtable indexer returns null for a missing key. The type checks that
				// follow then leave the variable unchanged.
				newMappingType = typeGenerationInfo.htMappingTypesToGenerate[typeCode] as IMappingTypeBase;
				if (newMappingType is IMappingTypeStructured)
				{
					variable.TypeToGenerate = newMappingType.Name;
					variable.TypeCode = GenerateTypeCodeOfMappingTypeStructured(newMappingType as IMappingTypeStructured);
				}
				else if (newMappingType is IMappingTypeEnumeration)
				{
					variable.TypeToGenerate = newMappingType.Name;
					variable.TypeCode = GenerateTypeCodeOfMappingTypeEnumeration(newMappingType as IMappingTypeEnumeration);
				}
			}
			else if (string.IsNullOrEmpty(typeCode))
			{
				typeCode = variable.Type;
				newMappingType = typeGenerationInfo.htMappingTypesToGenerate[typeCode] as IMappingTypeBase;
				if (newMappingType is IMappingTypeStructured)
				{
					variable.TypeToGenerate = newMappingType.Name;
					variable.TypeCode = GenerateTypeCodeOfMappingTypeStructured(newMappingType as IMappingTypeStructured);
				}
				else if (newMappingType is IMappingTypeEnumeration)
				{
					variable.TypeToGenerate = newMappingType.Name;
					variable.TypeCode = GenerateTypeCodeOfMappingTypeEnumeration(newMappingType as IMappingTypeEnumeration);
				}
			}

			//type code and type to generate not set by structural type
			if (string.IsNullOrEmpty(variable.TypeToGenerate) && string.IsNullOrEmpty(variable.TypeCode) && variable.IsEnumType)
			{
				var providerEnum = variable.ProviderVariable.Type as IEnumerationType;
				if(providerEnum != null)
				{
					variable.TypeToGenerate = providerEnum.Name;
					variable.TypeCode = GenerateTypeCodeOfMappingTypeEnumeration(providerEnum);
				}
			}
		}

		/// <summary>
		/// Get the type code of the given variable.
		/// If not already exists generate it before.
		/// If a mapping type already exists for the given provider type then this type is used for
		/// the variable.
		/// </summary>
		/// <param name="variable"></param>
		/// <param name="typeGenerationInfo"></param>
		/// <returns></returns>
		internal static string TryGetTypeCodeOfVariable(Browse.IBrowseVariable variable, Browse.TypeGenerationInfo typeGenerationInfo)
		{
			string stTypeCode = variable.TypeCode;
			// Scalars that are not enums use their type name as the type code.
			if (string.IsNullOrEmpty(stTypeCode) && variable.IsScalar && !variable.IsEnumType)
			{
				//scalar type
				stTypeCode = variable.Type;
			}
			else if (string.IsNullOrEmpty(stTypeCode) && !variable.IsScalar)
			{
				FillVariableInfo(variable, typeGenerationInfo);
				stTypeCode = variable.TypeCode;
			}

			// A match from the existing mappings overrides the computed code. When several names
			// match, the last one enumerated wins.
			foreach (string stMappingTypeName in typeGenerationInfo.type2Mapping.Keys)
			{
				if (typeGenerationInfo.type2Mapping[stMappingTypeName].Name.Equals(variable.Type))
				{
					variable.TypeCode = stMappingTypeName;
					variable.TypeToGenerate = variable.Type;
					stTypeCode = stMappingTypeName;
				}
			}

			if (string.IsNullOrEmpty(stTypeCode))
			{
				return null;
			}

			if (stTypeCode.Contains("ARRAY ["))
			{
				//check for syntax "ARRAY [1..3]"
				stTypeCode = stTypeCode.Replace("ARRAY [", "ARRAY[");
				variable.TypeCode = stTypeCode;
			}

			// TIMEOFDAY and DATEANDTIME are spelled with underscores to match the scalar names.
			// Only one of the two is rewritten per call.
			if (stTypeCode.Contains("TIMEOFDAY"))
			{
				//check for syntax "TIMEOFDAY"
				stTypeCode = stTypeCode.Replace("TIMEOFDAY", "TIME_OF_DAY");
				variable.TypeCode = stTypeCode;
			}
			else if (stTypeCode.Contains("DATEANDTIME"))
			{
				//check for syntax "DATEANDTIME"
				stTypeCode = stTypeCode.Replace("DATEANDTIME", "DATE_AND_TIME");
				variable.TypeCode = stTypeCode;
			}
			return stTypeCode;
		}

		#endregion
	}
}
