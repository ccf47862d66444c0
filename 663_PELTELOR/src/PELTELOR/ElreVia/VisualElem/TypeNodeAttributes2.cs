/*
 * Adds to the string attribute table a 64-bit flag set of well-known attributes, so presence can
 * be tested by CommonAttributes value and checked against the language model version that
 * introduced each attribute. Static tables, built in declaration order, map each known name
 * case-insensitively to its flag and introduction version. They also map each introduction version
 * to the flags usable at that version. After the base update step, every known name in the table
 * sets its bit in _ulAttributes, and flag lookups walk the parent chain like the string lookups.
 * LocalizationInfo separately carries library, element, display text and description text ids.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
	[TypeGuid("{C1464DBE-C10D-4717-BE8F-63EFE8638434}"), StorageVersion("3.3.0.0")]
	public class TypeNodeAttributes2 : TypeNodeAttributes, ITypeNodeAttributes4, ITypeNodeAttributes3
	{
		/// <summary>
		/// Bit set of the CommonAttributes present on this node, filled only by ORing in
		/// DoAttributeUpdatesWork and copied explicitly in Clone.
		/// </summary>
		[DefaultSerialization("AttrFlags"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.NewInstance)]
		private UInt64 _ulAttributes;

		/// <summary>
		/// Static initializers run in textual order, so this dictionary must stay above the two
		/// fields below, whose initializers enumerate it.
		/// </summary>
		private static Dictionary<string, KeyValuePair<CommonAttributes, uint>> s_dictCommonAttributes =
			InitDictCommonAttributes();

		private static CommonAttributes s_allCommonAttrs = InitCommonAttributes();
		/// <summary>
		/// Keyed by introduction version; CheckForNonCommonByUnknownLanguageModelVersion adds
		/// further keys at run time.
		/// </summary>
		private static Dictionary<uint, CommonAttributes> s_IntroductionVersionToAllowedAttributes = 
			InitIntroductionVersionToAllowedAttributes();

		private static Dictionary<uint, CommonAttributes> InitIntroductionVersionToAllowedAttributes()
		{
			var dict = new Dictionary<uint, CommonAttributes>();
			// The first pass creates one empty entry per distinct introduction version found among
			// the known attributes.
			foreach (var entry in s_dictCommonAttributes)
			{
				if (!dict.ContainsKey(entry.Value.Value))
					dict[entry.Value.Value] = 0;
			}
			// The second pass ORs an attribute with version value A into key A and every larger
			// key, so each key ends up holding all attributes introduced at or before it.
			foreach (var entry in s_dictCommonAttributes)
			{
				var keysToAdd = new HashSet<uint>();
				foreach (var key in dict.Keys)
				{
					if (key >= entry.Value.Value)
						keysToAdd.Add(key);
				}
				foreach (var key in keysToAdd)
				{
					dict[key] |= entry.Value.Key;
				}
			}
			return dict;
		}

		private static CommonAttributes InitCommonAttributes()
		{
			// Union of every known flag, used to tell whether a queried value names any common
			// attribute at all.
			var res = default(CommonAttributes);
			foreach (var entry in s_dictCommonAttributes)
			{
				res |= entry.Value.Key;
			}
			return res;
		}

		private static Dictionary<string, KeyValuePair<CommonAttributes, uint>> InitDictCommonAttributes()
		{
			// OrdinalIgnoreCase matches the case-insensitive attribute table, so a name stored as
			// visible still maps to Visible.
			var dict = new Dictionary<string, KeyValuePair<CommonAttributes, uint>>(StringComparer.OrdinalIgnoreCase);
			dict.Add("Visible", Entry(CommonAttributes.Visible, 0, 0));
			dict.Add("OmitAssign", Entry(CommonAttributes.OmitAssign, 0, 0));
			dict.Add("FlagBase", Entry(CommonAttributes.FlagBase, 0, 0));
			dict.Add("FlagOffset", Entry(CommonAttributes.FlagOffset, 0, 0));
			dict.Add("FlagValue", Entry(CommonAttributes.FlagValue, 0, 0));
			dict.Add("FlagVariable", Entry(CommonAttributes.FlagVariable, 0, 0));
			dict.Add("AddressAssign", Entry(CommonAttributes.AddressAssign, 0, 0));
			dict.Add("ExactType", Entry(CommonAttributes.ExactType, 0, 0));
			dict.Add("MultipleUsage", Entry(CommonAttributes.MultipleUsage, 0, 0));
			dict.Add("AllocateText", Entry(CommonAttributes.AllocateText, 0, 0));
			dict.Add("TypeAssignSource", Entry(CommonAttributes.TypeAssignSource, 0, 0));
			dict.Add("TypeAssignDest", Entry(CommonAttributes.TypeAssignDest, 0, 0));
			dict.Add("ComplexElementInitProvider", Entry(CommonAttributes.ComplexElementInitProvider, 0, 0));
			dict.Add("Input", Entry(CommonAttributes.Input, 0, 0));
			dict.Add("Storable", Entry(CommonAttributes.Storable, 0, 0));
			dict.Add("Animation", Entry(CommonAttributes.Animation, 0, 0));
			dict.Add("Category", Entry(CommonAttributes.Category, 0, 0));
			dict.Add("ExpressionAllowed", Entry(CommonAttributes.ExpressionAllowed, 0, 0));
			dict.Add("Editable", Entry(CommonAttributes.Editable, 0, 0));
			dict.Add("EditableChildren", Entry(CommonAttributes.EditableChildren, 0, 0));
			dict.Add("VisibleChildren", Entry(CommonAttributes.VisibleChildren, 0, 0));
			dict.Add("VisuBlobInit", Entry(CommonAttributes.VisuBlobInit, 0, 0));
			dict.Add("SizeAssignSource", Entry(CommonAttributes.SizeAssignSource, 0, 0));
			dict.Add("SizeAssignDest", Entry(CommonAttributes.SizeAssignDest, 0, 0));
			// Entries created with 0, 0 form the base set; the later pairs only decide from which
			// language model version HasAttribute reports the attribute as common.
			dict.Add("EditorType", Entry(CommonAttributes.EditorType, 2, 1));
			dict.Add("BitOffsetNode", Entry(CommonAttributes.BitOffsetNode, 2, 1));
			dict.Add("AttachedInstanceVariable", Entry(CommonAttributes.AttachedInstanceVariable, 2, 1));
			dict.Add("UseInitValue", Entry(CommonAttributes.UseInitValue, 2, 1));
			dict.Add("ConfigurationType", Entry(CommonAttributes.ConfigurationType, 2, 1));
			dict.Add("ConfigurationDefault", Entry(CommonAttributes.ConfigurationDefault, 2, 1));
			dict.Add("TextIdNode", Entry(CommonAttributes.TextIdNode, 2, 1));
			dict.Add("TooltipIdNode", Entry(CommonAttributes.TooltipIdNode, 2, 1));
			dict.Add("TriggerStandardInput", Entry(CommonAttributes.TriggerStandardInput, 2, 1));
			dict.Add("RequiresValue", Entry(CommonAttributes.RequiresValue, 2, 2));
			dict.Add("PossibleRequiredValue", Entry(CommonAttributes.PossibleRequiredValue, 2, 2));
			dict.Add("UseOnlyVarAccess", Entry(CommonAttributes.UseOnlyVarAccess, 2, 3));
			dict.Add("PossibleOnlyVarAccess", Entry(CommonAttributes.PossibleOnlyVarAccess, 2, 3));
			dict.Add("UseDefaultToggleTapVariable", Entry(CommonAttributes.UseDefaultToggleTapVariable, 2, 3));
			dict.Add("AnimationBasic", Entry(CommonAttributes.AnimationBasic, 2, 4));
			dict.Add("OverlayVisuOnly", Entry(CommonAttributes.OverlayVisuOnly, 2, 4));
			dict.Add("RequiresConfiguredVariableValue", Entry(CommonAttributes.RequiresConfiguredVariableValue, 2, 5));
			dict.Add("RotationAngle", Entry(CommonAttributes.RotationAngle, 2, 6));
			dict.Add("IsHierarchicalCategoryNode", Entry(CommonAttributes.IsHierarchicalCategoryNode, 2, 6));
			dict.Add("VariableNameToGenerate", Entry(CommonAttributes.VariableNameToGenerate, 2, 6));
			return dict;
		}

		private static KeyValuePair<CommonAttributes, uint> Entry(CommonAttributes attr, int majorVer, int minorVer)
		{
			// Common.LanguageModelVersion turns the major/minor pair into the uint used as a key
			// in the version table.
			return new KeyValuePair<CommonAttributes, uint>(attr, Common.LanguageModelVersion(majorVer, minorVer));
		}

		public bool HasAttribute(CommonAttributes ca, out bool bNoCommon)
		{
			// Version 0 is passed, so the common check uses whatever set the version table holds
			// or derives for 0.
			return HasAttribute(ca, 0U, out bNoCommon);
		}

		public bool HasAttribute(CommonAttributes ca, uint currentLanguageModelVersion, out bool bNoCommon)
		{
			// bNoCommon is true when ca contains no known flag, or none of its flags is allowed at
			// the given version; it does not affect the return value.
			bNoCommon = ((ca & s_allCommonAttrs) != 0) == false;
			if (!bNoCommon)
			{
				CommonAttributes inAvailAttrs;
				// Known versions read their set directly; any other version is resolved once and
				// then cached in the static table.
				if (s_IntroductionVersionToAllowedAttributes.TryGetValue(currentLanguageModelVersion, out inAvailAttrs))
					bNoCommon = ((inAvailAttrs & ca) != 0) == false;
				else
					bNoCommon = CheckForNonCommonByUnknownLanguageModelVersion(ca, currentLanguageModelVersion);
			}
			// As in the string overload, the result is true for presence in this node, presence in
			// an ancestor for inherited flags, or a built-in default.
			if (RecursivelyFindAttributesContainingAttribute(ca) == null)
			{
				if (DefaultValueAttributes.IsDefaultValue(ca))
					return true;
				return false;
			}
			return true;
		}

		private bool CheckForNonCommonByUnknownLanguageModelVersion(CommonAttributes ca, uint currentLanguageModelVersion)
		{
			// Picks the largest known version not above the requested one, so with keys 10 and 20
			// a request for 15 takes the set of 10.
			var highestVersion = 0U;
			foreach (var entryVersion in s_IntroductionVersionToAllowedAttributes.Keys)
			{
				if (entryVersion <= currentLanguageModelVersion && entryVersion > highestVersion)
					highestVersion = entryVersion;
			}
			// Storing the set under the requested version sends later calls for that version down
			// the TryGetValue path.
			s_IntroductionVersionToAllowedAttributes[currentLanguageModelVersion] 
				= s_IntroductionVersionToAllowedAttributes[highestVersion];
			return ((s_IntroductionVersionToAllowedAttributes[currentLanguageModelVersion] & ca) != 0) == false;
		}

		private TypeNodeAttributes RecursivelyFindAttributesContainingAttribute(CommonAttributes ca)
		{
			if (!RecursiveAttributes.IsRecursive(ca))
			{
				// Non-recursive flags are tested only on this node; a value with several bits
				// counts as found when any one of them is set.
				if ((_ulAttributes & (UInt64)ca) != 0)
					return this;
				else
					return null;
			}
			var nodeAttr = this;
			do
			{
				if ((nodeAttr._ulAttributes & (UInt64)ca) != 0)
					return nodeAttr;
				// The cast requires every parent in the chain to be a TypeNodeAttributes2; any
				// other type throws InvalidCastException.
				nodeAttr = (TypeNodeAttributes2)nodeAttr.m_Parent;
			} while (nodeAttr != null);

			return null;
		}

		protected override void DoAttributeUpdatesWork()
		{
			// The base work runs once per instance, but this loop runs on every call and maps each
			// table name found in the static dictionary to its bit. When the base step has run,
			// names are read in their converted form.
			base.DoAttributeUpdatesWork();
			foreach (System.Collections.DictionaryEntry entry in m_htAttributes)
			{
				KeyValuePair<CommonAttributes, uint> pair;
				if (s_dictCommonAttributes.TryGetValue((string)entry.Key, out pair))
					_ulAttributes |= (UInt64)pair.Key;
			}
		}
		#region IClone

		public override object Clone()
		{
			TypeNodeAttributes2 result = new TypeNodeAttributes2();
			CloneBase(result);
			// Assigned after CloneBase, whose closing EndAddAttributes may already OR in bits from
			// the copied table, so the copy ends with exactly the source's flag set.
			result._ulAttributes = _ulAttributes;
			result.AfterClone();
			return result;
		}
		#endregion
	}

	/// <summary>
	/// Holds the ids needed to localize a variable or element; its fields are set only in
	/// constructors and exposed read-only.
	/// </summary>
	public class LocalizationInfo
	{
		private string _libId;
		private string _elementId;
		private string _textId;
		private string _descId;
		private bool _useParentDesc;

		public static LocalizationInfo CreateFromVariable(string libId, IVariable var, string elementId)
		{
			string textId = null;
			string descId = null;
			bool useParentDesc = false;
			// A null variable yields null text and description ids, with UseParentDescription
			// false.
			if (var != null)
			{
				if (var.HasAttribute("DisplayTextId"))
				{
					textId = var.GetAttributeValue("DisplayTextId");
				}
				if (var.HasAttribute("DescriptionTextId"))
				{
					descId = var.GetAttributeValue("DescriptionTextId");
				}
				// Only the presence of DescriptionUseFromParent matters; its value is never read.
				if (var.HasAttribute("DescriptionUseFromParent"))
				{
					useParentDesc = true;
				}
			}
			return new LocalizationInfo(libId, textId, descId, useParentDesc, elementId);
		}

		public LocalizationInfo(string libId, string textId, string descId, bool useParentDescription, string elementId)
		{
			_libId = libId;
			_textId = textId;
			_descId = descId;
			_useParentDesc = useParentDescription;
			_elementId = elementId;
		}

		/// <summary>
		/// The call form of the visualization node's interface variables, which belong to no element.
		/// </summary>
		public LocalizationInfo(string libId, string textId, string descId, bool useParentDescription)
			: this(libId, textId, descId, useParentDescription, null)
		{
		}

		/// <summary>
		/// Leaves the display and description ids null and UseParentDescription false.
		/// </summary>
		public LocalizationInfo(string libId, string elementId)
		{
			_libId = libId;
			_elementId = elementId;
		}

		public string LibraryId
		{
			get
			{
				return _libId;
			}
		}

		public string ElementId
		{
			get
			{
				return _elementId;
			}
		}

		public string DisplayTextId
		{
			get
			{
				return _textId;
			}
		}

		public string DescriptionTextId
		{
			get
			{
				return _descId;
			}
		}

		public bool UseParentDescription
		{
			get
			{
				return _useParentDesc;
			}
		}
	}
}
