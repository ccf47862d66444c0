/*
 * Runs project-level checks on safety objects: rules on each object's own properties, name clashes
 * between one object and every object a cursor yields, and a whole-application summary.
 * CheckObjectPropertiesAndConflicts runs the property rules first, and their result decides
 * whether the name-clash pass runs. That pass compares the object's identifier with each cursor
 * object and, where the names don't clash, with that object's declarations through
 * CheckVarToObjectConflict. CheckObjectsAndGlobalsSummary walks all objects once, and several
 * object kinds must be present. Findings go to the Reporter, while structural violations throw and
 * end the check.
 */
using System;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Declarations;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical;
using Rules = _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Global.Rules;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Global;

[ConditionalActivateMessages("AP.Safety")]
internal static class Checker
{
	internal static void CheckObjectPropertiesAndConflicts(AbstractObjectProvider opro, ObjectCursor ocurBack, Reporter rep)
	{
		if (opro == null)
		{
			throw new ArgumentNullException("opro");
		}
		if (ocurBack == null)
		{
			throw new ArgumentNullException("ocurBack");
		}
		if (rep == null)
		{
			throw new ArgumentNullException("rep");
		}
		// The property result gates the name comparisons. When the identifier check returns false,
		// no name-clash diagnostics are produced, but the type-uniqueness rule still runs against
		// every cursor object.
		bool bCheckNameConflicts = MyCheckProperties(opro, rep);
		MyCheckGlobalPropertyConflicts(bCheckNameConflicts, opro, ocurBack, rep);
	}

	/// <summary>
	/// Returns true unless the rules require the name to be an identifier and the lexical check
	/// rejects it. The library-type and comment/version checks do not affect the result.
	/// </summary>
	private static bool MyCheckProperties(AbstractObjectProvider opro, Reporter rep)
	{
		IObjectMetaInfo objMeta = opro.PObject.ObjectMetaInfo;
		bool result;
		if (Rules.ObjectNameMustBeIdentifier(objMeta, out var code))
		{
			result = PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical.Checker.CheckObjnameIdentifier(objMeta.Level, objMeta.ObjectName, rep, opro.PPosONameOTypeOUseage, code);
		}
		else
		{
			result = true;
		}
		// A library element whose type the rules reject aborts the whole check instead of being
		// reported and continued.
		if (opro.PIsLibraryElement && !Rules.LibraryObtypeOk(objMeta.Type, out var level))
		{
			throw new ReportAndAbortException("PSERR3_ProjStructXY", (int)level, objMeta.ObjectName);
		}
		// An empty comment or an empty version string is enough, but the warning is raised only
		// when the rule asks for it for this object type.
		if ((string.IsNullOrEmpty(objMeta.ObjectComment) || string.IsNullOrEmpty(objMeta.ObjectVersionString)) && Rules.WarnMissingObjectCommentOrVersion(objMeta.Type, out var cult))
		{
			rep.UserWarning(Warn.NoComment, opro.PPosProperties, cult);
		}
		return result;
	}

	/// <summary>
	/// Consumes the whole back cursor. bConflictReported limits object-name diagnostics to the
	/// first exact or similar match, while variable-to-object checks run for every later object
	/// whose name does not clash.
	/// </summary>
	private static void MyCheckGlobalPropertyConflicts(bool bCheckNameConflicts, AbstractObjectProvider opro, ObjectCursor ocurBack, Reporter rep)
	{
		IObjectMetaInfo objectMetaInfo = opro.PObject.ObjectMetaInfo;
		XIdentifier pIdentifier = opro.PIdentifier;
		bool bConflictReported = false;
		bool bWarnLimits = Rules.WarnObjectLimits(objectMetaInfo.Level, opro.PIsLibraryElement);
		for (ocurBack.MoveNext(false); ocurBack.Valid; ocurBack.MoveNext(false))
		{
			IObjectMetaInfo backMetaInfo = ocurBack.PObject.ObjectMetaInfo;
			if (bCheckNameConflicts)
			{
				XIdentifier backIdentifier = ocurBack.PIdentifier;
				// Similar-name warnings apply if either the current object or the compared object
				// falls under the limit rule, hence the OR of both sides.
				bool bWarnSimilarNames = bWarnLimits | Rules.WarnObjectLimits(backMetaInfo.Level, ocurBack.PIsLibraryElement);
				// A potential IEC match is an error. A match only within the significant
				// characters becomes a warning, and only if the other object's name must itself be
				// an identifier.
				if (backIdentifier.IsMatchingIec(Same.Potentially, pIdentifier))
				{
					if (!bConflictReported)
					{
						rep.UserError(opro.PPosONameOTypeOUseage, "A33a_NameOfObjectXIsNotUnique", objectMetaInfo.ObjectName);
						rep.AddDetails(ocurBack.PPosONameOTypeOUseage, "_seeObjectExactlySameName");
						bConflictReported = true;
					}
				}
				else if (bWarnSimilarNames && Rules.ObjectNameMustBeIdentifier(backMetaInfo, out var _) && backIdentifier.IsMatchingSignificant(pIdentifier))
				{
					if (!bConflictReported)
					{
						rep.UserWarning(Warn.UserLimit, opro.PPosONameOTypeOUseage, "A33b_w_ObjectXHidesSimilarObject", objectMetaInfo.ObjectName);
						rep.AddDetails(ocurBack.PPosONameOTypeOUseage, "_seeObjectXSameWithinY", backMetaInfo.ObjectName, ocurBack.SignificantCharacters);
						bConflictReported = true;
					}
				}
				else
				{
					// No clash between object names, so the compared object's declarations are
					// searched. A potential IEC match is tried first, and the first
					// significant-character match is the fallback.
					DeclarationCursor declarationCursor = new DeclarationCursor(ocurBack);
					if (declarationCursor.MoveToFirstMatchingIec(Same.Potentially, pIdentifier, false))
					{
						CheckVarToObjectConflict(declarationCursor, declarationCursor.PAttribs, backMetaInfo, ocurBack.PIsLibraryElement, pIdentifier, opro, rep);
					}
					else
					{
						DeclarationCursor firstSignificant = DeclarationCursor.GetFirstSignificant(ocurBack, pIdentifier);
						if (firstSignificant != null)
						{
							CheckVarToObjectConflict(firstSignificant, firstSignificant.PAttribs, backMetaInfo, ocurBack.PIsLibraryElement, pIdentifier, opro, rep);
						}
					}
				}
			}
			// Checked for every pair regardless of bCheckNameConflicts, and a disallowed type
			// combination aborts immediately.
			if (!Rules.ObtypeUniquenessOk(objectMetaInfo.Type, backMetaInfo.Type, out var level))
			{
				throw new ReportAndAbortException("PSERR3_ProjStructXY", (int)level, 0);
			}
		}
	}

	/// <summary>
	/// Each object gets either the unused warning (the rule asks for it and Referenced is 0) or the
	/// useless-global-declaration check, never both. Object types are tallied for the checks after
	/// the loop.
	/// </summary>
	internal static void CheckObjectsAndGlobalsSummary(IAppContextProvider appcontext, IPositionProvider ppEntireApp, Reporter rep)
	{
		if (appcontext == null)
		{
			throw new ArgumentNullException("appcontext");
		}
		if (ppEntireApp == null)
		{
			throw new ArgumentNullException("ppEntireApp");
		}
		if (rep == null)
		{
			throw new ArgumentNullException("rep");
		}
		int nObjects = 0;
		bool bAppFound = false;
		bool bTaskFound = false;
		bool bPouFound = false;
		ObjectCursor allObjects = appcontext.AllObjects;
		for (allObjects.MoveNext(false); allObjects.Valid; allObjects.MoveNext(false))
		{
			nObjects++;
			string cultRest;
			if (Rules.WarnIfObjectUnused(allObjects, out cultRest) && allObjects.PAttribs.Referenced == 0)
			{
				rep.UserWarning(Warn.UnusedObject, allObjects.PPosONameOTypeOUseage, "A04wU_UnusedXObjectInCode", cultRest);
			}
			else
			{
				DeclSummaryChecker.CheckUselessGlobalDeclarations(new DeclarationCursor(allObjects), rep);
			}
			switch (allObjects.PObject.ObjectMetaInfo.Type)
			{
			case SafetyObjectType.App:
				bAppFound = true;
				break;
			case SafetyObjectType.Task:
				bTaskFound = true;
				break;
			case SafetyObjectType.FunctionBlock:
			case SafetyObjectType.Program:
				bPouFound = true;
				break;
			case SafetyObjectType.GVL:
			case SafetyObjectType.Method:
			case SafetyObjectType.Action:
				break;
			default:
				// An object type outside the listed cases is treated as an internal error, not a
				// user diagnostic.
				throw new InternalLogicErrorException(CodesClass.ObjectTypes);
			}
		}
		// A missing App is an internal logic error, whereas a missing POU or Task is a fatal user
		// diagnostic. Both are raised at the whole-application position, after all per-object
		// warnings.
		if (!bAppFound)
		{
			throw new InternalLogicErrorException();
		}
		if (!bPouFound)
		{
			rep.Fatal(ppEntireApp, "A01wE_NoPouInApplication");
		}
		if (!bTaskFound)
		{
			rep.Fatal(ppEntireApp, "A02a_A41a_NoTaskInApplication");
		}
	}

	/// <summary>
	/// Returns true, with nothing reported, when the names differ within the significant characters
	/// or the declaration rules say this scope cannot conflict with an object. Otherwise it reports
	/// an error for a potential IEC match or a warning for a significant-only match, and returns
	/// false.
	/// </summary>
	internal static bool CheckVarToObjectConflict(IPositionProvider ppVar, DeclarationAttributes vardeclattr, IObjectMetaInfo varcontextinfo, bool bVarInLibrary, XIdentifier objectident, AbstractObjectProvider opro2, Reporter rep)
	{
		if (ppVar == null)
		{
			throw new ArgumentNullException("ppVar");
		}
		if (opro2 == null)
		{
			throw new ArgumentNullException("opro2");
		}
		if (rep == null)
		{
			throw new ArgumentNullException("rep");
		}
		XIdentifier vIdent = vardeclattr.VarIdent;
		if (!objectident.IsMatchingSignificant(vIdent))
		{
			return true;
		}
		FullScope pDecl = vardeclattr.PDecl;
		if (!_3S.ElreVia.SafetyChecker.SK1.SCCInternal.Declarations.Rules.IsConflictingWithObject(pDecl, vIdent, varcontextinfo, bVarInLibrary))
		{
			return true;
		}
		if (objectident.IsMatchingIec(Same.Potentially, vIdent))
		{
			rep.UserError(ppVar, "A35_V35_VariableXHidesObject", vIdent.VisibleName);
			rep.AddDetails(opro2.PPosONameOTypeOUseage, "_seeObjectExactlySameName");
		}
		else
		{
			rep.UserWarning(Warn.UserLimit, ppVar, "A35_V35_w_VariableXHidesSimilarObject", vIdent.VisibleName);
			rep.AddDetails(opro2.PPosONameOTypeOUseage, "_seeObjectXSameWithinY", objectident.VisibleName, opro2.SignificantCharacters);
		}
		return false;
	}
}
