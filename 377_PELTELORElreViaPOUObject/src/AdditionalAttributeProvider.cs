using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.POUObject
{
	public partial class AdditionalAttributeProvider
	{
		/// <summary>
		/// Whether a block that signFB extends, directly or further up, already holds a method of
		/// that name that is not abstract, so that the new one overrides it.
		/// </summary>
		internal static bool BaseImplementationExists(ISignature2 signFB, ISignature2 signMethod, IPreCompileContext3 precom)
		{
			return signMethod != null && BaseImplementationExists(signFB, signMethod.Name, precom);
		}

		/// <summary>The same for a property, found by the name of its declaration.</summary>
		internal static bool BaseImplementationExists(ISignature2 signFB, IVariable varProperty, IPreCompileContext3 precom)
		{
			return varProperty != null && BaseImplementationExists(signFB, varProperty.Name, precom);
		}

		private static bool BaseImplementationExists(ISignature2 signFB, string stName, IPreCompileContext3 precom)
		{
			if (signFB == null || precom == null || precom.AllSignatures == null)
				return false;
			HashSet<ISignature> seen = new HashSet<ISignature>();
			ISignature2 sign = signFB;
			while (sign != null && sign.BaseExpression != null)
			{
				string stBase = sign.BaseExpression.ToString();
				sign = precom.AllSignatures.OfType<ISignature2>().FirstOrDefault(s => string.Equals(s.Name, stBase, StringComparison.OrdinalIgnoreCase));
				// A cycle of EXTENDS ends the walk.
				if (sign == null || !seen.Add(sign))
					break;
				ISignature[] subSignatures = precom.GetSubSignatures(sign.ObjectGuid);
				if (subSignatures != null && subSignatures.Any(sub => string.Equals(sub.Name, stName, StringComparison.OrdinalIgnoreCase) && !sub.GetFlag(SignatureFlag.Abstract)))
					return true;
			}
			return false;
		}
	}
}
