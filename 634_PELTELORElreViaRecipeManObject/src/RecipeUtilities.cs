/*
 * Turns recipe values into literal text and resolves the type name, or the type, recorded for a
 * recipe variable. GetHashedTypenameOrTypeFromVariable is the central lookup. It folds array
 * indexes out of the variable name, so every element of an array shares one entry in the caller's
 * Hashtable. On a miss it fills that entry through DetermineBaseEnumType, CreateQualifiedTypename
 * or the language model's variable type. IsBaseDataType answers from the static set of base type
 * classes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
namespace PELTELOR.ElreVia.RecipeManObject
{
	[TypeGuid("{5FC64425-AC1A-40C0-9CFA-9354B1FB09BD}")]
	public class RecipeUtilities : IRecipeUtilities3, IRecipeUtilities2, IRecipeUtilities
	{
		private static readonly TypeClass[] BASE_DATA_TYPES;
		/// <summary>
		/// IsBaseDataType looks type classes up in this set.
		/// </summary>
		private static readonly HashSet<TypeClass> s_BaseDataTypes;
		public string ConvertToRecipeLiteral(object value, TypeClass typeClass, IConverterToIEC conv)
		{
			return this.ConvertToRecipeLiteral(value, typeClass, conv, true);
		}
		public string ConvertToRecipeLiteral(object value, TypeClass typeClass, IConverterToIEC conv, bool convertSingleByteString)
		{
			string text;
			// Strings are quoted here rather than going through conv. When convertSingleByteString
			// is set, the already quoted text goes to GetSingleByteString, and its result is
			// wrapped in quotes once more.
			if (TypeClass.String == typeClass)
			{
				IConverterFromIEC converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
				text = value.ToString();
				text = "'" + text + "'";
				if (convertSingleByteString)
				{
					text = converterFromIEC.GetSingleByteString(text);
					text = "'" + text + "'";
				}
			}
			else
			{
				text = conv.GetLiteralText(value, typeClass);
			}
			return text;
		}
		public string GetHashedQualifiedTypenameFromVariable(string sVarName, Hashtable ht, IType type, Guid guidOwningObject, bool xDetermineBaseEnumType)
		{
			IType type2;
			return this.GetHashedTypenameOrTypeFromVariable(sVarName, ht, type, guidOwningObject, xDetermineBaseEnumType, false, out type2);
		}
		public string CreateQualifiedTypename(IType t, Guid objGuid, string stVarName)
		{
			IPreCompileUtilities12 preCompileUtilities = (object)APEnvironment.LanguageModelUtilities.PreCompileUtils as IPreCompileUtilities12;
			// Returns an empty string when the pre-compile utilities lack this interface.
			// DetermineBaseEnumType treats that empty result as the cue to fall back.
			if (preCompileUtilities == null)
			{
				return string.Empty;
			}
			int handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			return preCompileUtilities.PrependNamespaceToVariableTypename(handle, objGuid, t, stVarName);
		}
		internal string GetHashedTypenameOrTypeFromVariable(string sVarName, Hashtable ht, IType type, Guid guidOwningObject, bool xDetermineBaseEnumType, bool xGetType, out IType result)
		{
			string indexIndependantArrayVarname = this.GetIndexIndependantArrayVarname(sVarName);
			result = null;
			object obj;
			// The cache key is the index-free name, so once 'a[1].x' is resolved, 'a[7].x' is
			// served from the same entry without a new lookup.
			if (ht.ContainsKey(indexIndependantArrayVarname))
			{
				obj = ht[indexIndependantArrayVarname];
			}
			else
			{
				if (xGetType)
				{
					// The lookup uses the real name with its indexes, but the result is stored
					// under the index-free key.
					obj = LanguageModelUtilities.GetVariableType(guidOwningObject, Common.GetApplicationGuid(APEnvironment.Engine.Projects.PrimaryProject.Handle, guidOwningObject), sVarName);
					ht[indexIndependantArrayVarname] = obj;
				}
				else
				{
					if (xDetermineBaseEnumType)
					{
						obj = this.DetermineBaseEnumType(type, guidOwningObject, sVarName);
					}
					else
					{
						obj = this.CreateQualifiedTypename(type, guidOwningObject, sVarName);
					}
					ht[indexIndependantArrayVarname] = obj;
				}
			}
			// With xGetType set, the cached object is cast to IType. One Hashtable must therefore
			// not be shared between calls with and without xGetType, because a cached string would
			// fail the cast.
			if (xGetType)
			{
				result = (IType)obj;
			}
			// A null entry, such as a variable type that could not be resolved, comes back as an
			// empty string.
			if (obj == null)
			{
				return "";
			}
			return obj.ToString();
		}
		/// <summary>
		/// Replaces every index with '*', e.g. a[3].b[1,2] becomes a[*].b[*]; a '[' without a
		/// closing ']' ends the scan, and the rest of the name is treated as its index.
		/// </summary>
		private string GetIndexIndependantArrayVarname(string stVarname)
		{
			int num = stVarname.IndexOf('[');
			int i = 0;
			if (num < 0)
			{
				return stVarname;
			}
			StringBuilder stringBuilder = new StringBuilder(100);
			while (num >= 0)
			{
				stringBuilder.Append(stVarname.Substring(i, num + 1 - i));
				stringBuilder.Append('*');
				stringBuilder.Append(']');
				i = stVarname.IndexOf(']', num + 1);
				if (i < 0)
				{
					i = stVarname.Length;
					break;
				}
				i++;
				num = stVarname.IndexOf('[', i);
			}
			if (i < stVarname.Length)
			{
				stringBuilder.Append(stVarname.Substring(i, stVarname.Length - i));
			}
			return stringBuilder.ToString();
		}
		private string DetermineBaseEnumType(IType type, Guid guidOwningObject, string sVariable)
		{
			string text = string.Empty;
			if (type.Class == TypeClass.String || type.Class == TypeClass.WString)
			{
				text = this.CreateQualifiedTypename(type, guidOwningObject, sVariable);
			}
			// This branch runs for every non-string type, and for strings whose qualified name
			// came back empty. Base data types then use their plain type text, and all other types
			// get the namespace-qualified name.
			if (string.IsNullOrEmpty(text))
			{
				if (this.IsBaseDataType(type.Class))
				{
					text = type.ToString();
				}
				else
				{
					text = this.CreateQualifiedTypename(type, guidOwningObject, sVariable);
				}
			}
			return text;
		}
		public bool IsBaseDataType(TypeClass aType)
		{
			return RecipeUtilities.s_BaseDataTypes.Contains(aType);
		}
	}
}
