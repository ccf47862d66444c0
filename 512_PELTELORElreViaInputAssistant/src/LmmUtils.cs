using System;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// Helpers over the language model's precompile context, scopes, signatures and types, used by
	/// the input assistant.
	/// </summary>
	public static class LmmUtils
	{
		#region Methods for IPrecompileContext

		/// <summary>
		/// Searches for a FB_INIT-Method in the scope specified by the given FB.
		/// </summary>
		/// <param name="signFB"><see cref="ISignature"/> of the FB.</param>
		/// <param name="pcc">The <see cref="IPreCompileContext"/> containing the FB.</param>
		/// <returns><see cref="ISignature"/> of the found FB_INIT-Method or null.</returns>
		public static ISignature FindFBInitSignature(ISignature signFB, IPreCompileContext pcc)
		{
			// Either argument null yields null rather than an exception.
			if (signFB == null || pcc == null)
				return null;

			// Only ISignature2 signatures are searched; any other kind yields null.
			if (!(signFB is ISignature2))
				return null;

			// The cast throws if the context is not an ILMPreCompileSet, so only such contexts may
			// be passed.
			ILMPreCompileSet lmpcc = (ILMPreCompileSet)pcc;
			IPrecompileScope psFB = APEnvironment.LMServiceProvider.PreCompileService.CreatePrecompileScope(lmpcc, signFB.ObjectGuid);
			if (psFB == null)
				return null;

			// Looks only in the FB's own scope, so an FB_INIT inherited from elsewhere is not
			// found here.
			return psFB.FindSignatureLocal("FB_INIT");
		}

		#endregion

		#region Methods for IPrecompileScope, ISignature, IType

		/// <summary>
		/// Returns the <see cref="ISignature"/> of the declaration section, if and only if the <c>signature</c> has <c>POUType==OP.ALIAS</c>
		/// and syntactically it is a alias for a function block.
		/// </summary>
		/// <param name="pcc"><see cref="IPreCompileContext"/> to be used.</param>
		/// <param name="signature"><see cref="ISignature"/> to be resolved.</param>
		/// <returns><see cref="ISignature"/> referenced by the <paramref name="signature"/>.</returns>
		public static ISignature ResolveAlias(IPreCompileContext pcc, ISignature signature)
		{
			// Anything not flagged as alias comes back unchanged, so callers can pass any
			// signature.
			if ((signature.GetFlag(SignatureFlag.ALIAS)) == false)
				return signature;

			IVariable[] vars = signature.All;
			// An alias resolves only when it declares exactly one variable; otherwise the alias
			// itself is returned.
			if (vars == null || vars.Length != 1)
				return signature;

			if ((vars[0].Type != null) && (vars[0].Type.Class == TypeClass.USERDEFINED))
			{
				// The lookup is by the type's text, so it must match exactly one signature;
				// ambiguous or missing names leave the alias unresolved.
				ISignature[] signs = pcc.FindSignature(vars[0].Type.ToString());
				if (signs != null && signs.Length == 1)
				{
					// Only function block targets replace the alias; an alias to any other POU
					// stays as it is.
					if (signs[0].POUType == Operator.FUNCTION_BLOCK)
						signature = signs[0];
				}
			}

			return signature;
		}

		/// <summary>
		/// Returns true, if the <paramref name="signature"/> references a callable function, function block, method, property or action
		/// </summary>
		/// <param name="pcc">The <see cref="IPreCompileContext"/> to be used.</param>
		/// <param name="signature">The <see cref="ISignature"/> to be checked.</param>
		/// <returns>true, if the <paramref name="signature"/> references an action, function, function block, method or property.</returns>
		public static bool IsSignatureCallable(IPreCompileContext pcc, ISignature signature)
		{
			if (signature == null)
				return false;

			switch (signature.POUType)
			{
				case Operator.METHOD:
				case Operator.ACTION:
				case Operator.FUNCTION:
				case Operator.FUNCTION_BLOCK:
				case Operator.PROPERTY:
					return true;

				case Operator.ALIAS:
					// An alias counts as callable only when it resolves to a function block, so
					// aliases of other kinds are never callable.
					return ResolveAlias(pcc, signature).POUType == Operator.FUNCTION_BLOCK;

				default:
					return false;
			}
		}

		/// <summary>
		/// Returns the signature for the specified type.
		/// </summary>
		/// <param name="pcc">The <see cref="IPreCompileContext"/> to be used.</param>
		/// <param name="type">The <see cref="IType"/> to be searched.</param>
		/// <returns><c>null</c> if the type is not a user defined type,
		///          otherwise the <see cref="ISignature"/> of the type found.</returns>
		public static ISignature FindSignature(IPreCompileContext pcc, IType type)
		{
			// Pointers, references and arrays recurse down to their base type, for example ARRAY
			// OF POINTER TO FB reaches the FB's signature; any other base type yields null.
			switch (type.Class)
			{
				case TypeClass.USERDEFINED:
					{
						// Assumes every USERDEFINED type is an IUserdefType2; otherwise ut2 is
						// null and the next line throws.
						IUserdefType2 ut2 = type as IUserdefType2;
						string stType = ut2.ToString();

						// Guid.Empty requests the global scope, so the name is resolved globally,
						// not relative to the caller's object.
						IPrecompileScope2 globalScope = pcc.CreatePrecompileScope(Guid.Empty) as IPrecompileScope2;
						if (globalScope == null)
							break;

						IQualifiedNameExpression qn = ut2.NameExpression as IQualifiedNameExpression;
						// Without a qualified name expression no global lookup is possible, and
						// null is returned.
						if (qn == null)
							break;

						return globalScope.FindSignatureGlobal(qn);
					}

				case TypeClass.POINTER:
					{
						IPointerType pt = type as IPointerType;
						switch (pt.Base.Class)
						{
							case TypeClass.POINTER:
							case TypeClass.ARRAY:
							case TypeClass.USERDEFINED:
								return FindSignature(pcc, pt.Base);
						}

						break;
					}

				case TypeClass.REFERENCE:
					{
						IReferenceType rt = type as IReferenceType;
						switch (rt.Base.Class)
						{
							case TypeClass.POINTER:
							case TypeClass.ARRAY:
							case TypeClass.USERDEFINED:
								return FindSignature(pcc, rt.Base);
						}

						break;
					}

				case TypeClass.ARRAY:
					{
						IArrayType at = type as IArrayType;
						switch (at.Base.Class)
						{
							case TypeClass.POINTER:
							case TypeClass.ARRAY:
							case TypeClass.USERDEFINED:
								return FindSignature(pcc, at.Base);
						}

						break;
					}
			}

			return null;
		}

		/// <summary>
		/// Returns the placeholder, that is added to the name of generic functions, methods, ...
		/// </summary>
		/// <param name="signature">The <see cref="ISignature"/> to be used.</param>
		/// <returns>The generic arguments placeholder.</returns>
		public static string GetGenericArgPlaceholder(ISignature signature)
		{
			if (signature == null)
				return "";

			// Throws if signature.All is null; only the null signature itself is guarded.
			int iGenericArgCnt = signature.All.Count(v => v.HasFlag(VarFlag.GENERIC));
			if (iGenericArgCnt > 0)
			{
				// n generic arguments give n-1 commas: 1 gives "<>", 3 gives "<,,>".
				return "<" + new string(',', iGenericArgCnt - 1) + ">";
			}

			return "";
		}

		#endregion
	}
}
