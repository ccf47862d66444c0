/*
 * Finds the properties that the selected POU inherits, so they can be offered as ready-made
 * suggestions. GetPropertiesForBaseSignaturesOfCurrentSelection asks the facade for the selected
 * POU and application, resolves the POU's signature, gathers its base function blocks and
 * interfaces, and then lists the property accessors of each. All results are lazy iterators, so no
 * lookup runs until they are enumerated. A single name dictionary is shared across all inherited
 * signatures, so a property that is blocked as final or hidden in one of them is not suggested
 * from any later one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PropertyObject
{
	internal class PropertySuggestionHelper
	{
		private readonly IAPEnvironmentFacade _apEnvironmentFacade;

		internal PropertySuggestionHelper(IAPEnvironmentFacade apEnvironmentFacade)
		{
			_apEnvironmentFacade = apEnvironmentFacade;
		}

		private IEnumerable<ISignature> GetAllInheritedSignatures(ISignature2 sign, Guid appGuid)
		{
			HashSet<ISignature> inheritedbaseSignatures = new HashSet<ISignature>();

			var precomp = APEnvironment.LMServiceProvider.PreCompileService;

			// Each round adds the interfaces of the current signature and then its base; the
			// starting signature itself is not added. For C extends B extends A: round one adds
			// C's interfaces and B, round two adds B's interfaces and A, round three adds A's
			// interfaces, and then the null base ends the loop.
			do
			{
				inheritedbaseSignatures.AddRange(precomp.GetAllInterfaces(sign, appGuid));

				// Need to keep track of all base signatures so as not to enter an infinite loop because of
				// a cycle resulting from inheriting from the same FB multiple times.
				ISignature2 baseSignature = precomp.GetBaseSignature(sign, appGuid);
				if (baseSignature != null && !inheritedbaseSignatures.Add(baseSignature))
					break;

				sign = baseSignature;
			}
			while (sign != null);

			return inheritedbaseSignatures;
		}

		private IEnumerable<int> GetBaseSignatureIDsOfSelectedPou()
		{
			string selectedPou = _apEnvironmentFacade.SelectedPou;
			// Every missing step returns an empty sequence, so the caller yields no suggestions.
			if (selectedPou == null)
			{
				return Array.Empty<int>();
			}
			var appGuid = _apEnvironmentFacade.ApplicationGuid;
			var precompContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(appGuid);
			if (precompContext == null)
			{
				return Array.Empty<int>();
			}
			var precompScope = precompContext.CreatePrecompileScope(Guid.Empty);
			if (precompScope == null)
			{
				return Array.Empty<int>();
			}
			var sign = precompScope.FindSignatureGlobal(selectedPou) as ISignature6;
			if (sign == null)
			{
				return Array.Empty<int>();
			}
			LList<int> props = new LList<int>();
			// Callers get precompile IDs instead of signatures and resolve them back to signatures
			// later.
			props.AddRange(GetAllInheritedSignatures(sign, appGuid).Select(inheritedSign => ((ISignature6)inheritedSign).PrecompileId));
			return props;
		}

		private static string GetGetterName(ISignature subsign)
		{
			// Builds the matching getter name from either accessor: for a setter, "__set" in the
			// original name is replaced, e.g. "__setSpeed" becomes "__getSpeed"; the result is
			// then matched against accessor names ignoring case.
			if (subsign.Name.StartsWith("__get", StringComparison.OrdinalIgnoreCase))
				return subsign.OrgName;
			return subsign.OrgName.Replace("__set", "__get");
		}

		private static string GetSetterName(ISignature subsign)
		{
			if (subsign.Name.StartsWith("__set", StringComparison.OrdinalIgnoreCase))
				return subsign.OrgName;
			return subsign.OrgName.Replace("__get", "__set");
		}

		private IEnumerable<PropertySuggestion> GetPropertiesForSignature(IPreCompileContext signPrecom, ISignature6 sign, Dictionary<string, bool> htPropertyHiddenOrFinal)
		{
			// Deferred query: each FirstOrDefault below runs through the sub-signatures again.
			var allPropertyAccessorsOfSignature = signPrecom.GetSubSignatures(sign.ObjectGuid).Where(subsign => subsign.IsPropertyAccessorMethod());
			foreach (var subsign in allPropertyAccessorsOfSignature)
			{
				var varname = subsign.Name.Substring(5); // 5: length of "__GET" and "__SET"
				                
				// Inherited properties cannot be overridden if any of the accessors is FINAL or HIDDEN
				if (subsign.GetFlag(SignatureFlag.Final) ||
					subsign.GetFlag(SignatureFlag.Hidden) ||
					APEnvironment.LMServiceProvider.PreCompileService.IsHiddenSignature(subsign, GUIHidingFlags.HideFromDiagnosis))
				{
					htPropertyHiddenOrFinal[varname] = true;
					continue;
				}
				// Another accessor of this property is FINAL or HIDDEN
				else if (htPropertyHiddenOrFinal.ContainsKey(varname))
					continue;

				// The property's own variable supplies the name and type; an accessor without such
				// a variable is skipped.
				var propVar = sign.All.FirstOrDefault(var => var.Name.Equals(varname, StringComparison.CurrentCultureIgnoreCase));
				if (propVar == null)
					continue;

				// Both counterparts are looked for in this same signature, so each qualifying
				// accessor yields its own suggestion, with both flags set when both accessors
				// exist.
				bool bExistsGetter = allPropertyAccessorsOfSignature.FirstOrDefault(sig => sig.Name.Equals(GetGetterName(subsign), StringComparison.OrdinalIgnoreCase)) != null;
				bool bExistsSetter = allPropertyAccessorsOfSignature.FirstOrDefault(sig => sig.Name.Equals(GetSetterName(subsign), StringComparison.OrdinalIgnoreCase)) != null;
				yield return this.CreatePropertySuggestion(subsign, propVar, bExistsGetter, bExistsSetter);
			}
		}

		internal IEnumerable<PropertySuggestion> GetPropertiesForBaseSignaturesOfCurrentSelection()
		{
			var baseSignIDs = GetBaseSignatureIDsOfSelectedPou();
			var htPropertyHiddenOrFinal = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
			foreach (var precomID in baseSignIDs)
			{
				// Negative IDs are skipped.
				if (precomID < 0)
					continue;
				var sign = APEnvironment.LanguageModelMgr.GetSignatureForPrecompileID(precomID);
				if (sign == null)
					continue;
				var signPrecom = APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(sign);
				foreach (var propSug in GetPropertiesForSignature(signPrecom, sign, htPropertyHiddenOrFinal))
					yield return propSug;
			}

		}

		private PropertySuggestion CreatePropertySuggestion(ISignature getterSetter, IVariable propVar, bool bExistsGetter, bool bExistsSetter)
		{
			string name = propVar.OrgName;
			string returnType = propVar.Type.ToString();
			string accessModifier = "";
			// PROTECTED wins when both flags are set; when neither is set the modifier stays
			// empty.
			if (getterSetter.GetFlag(SignatureFlag.Protected))
			{
				accessModifier = "PROTECTED";
			}
			else if (getterSetter.GetFlag(SignatureFlag.Internal))
			{
				accessModifier = "INTERNAL";
			}
			return new PropertySuggestion
			{
				Name = name,
				ReturnType = returnType,
				AccessModifier = accessModifier,
				HasGetter = bExistsGetter,
				HasSetter = bExistsSetter
			};
		}
	}
}
