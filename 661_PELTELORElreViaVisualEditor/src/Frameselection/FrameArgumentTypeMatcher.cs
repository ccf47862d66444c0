/*
 * Resolves a string to an IEC type, either by parsing it as a type declaration or by looking it up
 * as an identifier in a precompile context. It also produces an upper-cased type name in which the
 * innermost base type is written without qualification, so that differently qualified spellings
 * compare equal. The instance-path variant also reports whether the identifier found is a
 * variable. The type-or-instance filter uses this to compare a variable's type with frame
 * parameter types.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
    class FrameArgumentTypeMatcher
    {
        /// <summary>
        /// Context used for identifier lookup.
        /// </summary>
        IPreCompileContext _comcon;

        internal FrameArgumentTypeMatcher(IPreCompileContext comcon)
        {
            Debug.Assert(comcon != null, "comcon != null");
            _comcon = comcon;
        }

        /// <summary>
        /// If the text does not parse as a type, GetTypeOfExpression still falls back to identifier
        /// lookup.
        /// </summary>
        internal IType GetTypeOfTypeString(string st)
        {
            Debug.Assert(st != null, "st != null");
            bool unused;
            return GetTypeOfExpression(st, false, out unused);
        }

        internal IType GetTypeOfTypeStringOrInstancePath(string st)
        {
            Debug.Assert(st != null, "st != null");
            bool unused;
            return GetTypeOfTypeStringOrInstancePath(st, out unused);
        }

        internal IType GetTypeOfTypeStringOrInstancePath(string st, out bool isVariable)
        {
            Debug.Assert(st != null, "st != null");
            return GetTypeOfExpression(st, true, out isVariable);
        }

        /// <summary>
        /// Example: if the type prints as "POINTER TO Lib.FB_Motor", its base type prints as
        /// "Lib.FB_Motor" and its last segment is "FB_Motor". Every occurrence of the upper-cased
        /// base name is replaced, giving "POINTER TO FB_MOTOR".
        /// </summary>
        internal string NormalizeType(IType type)
        {
            Debug.Assert(type != null, "type != null");

            IType baseType = GetBaseMostType(type);

            // Despite the local name, this holds only the last dot-separated segment of the base
            // type.
            string qualifiedBaseTypeName = UnqualifyType(baseType);

            var qualifiedCollectiveType = type.ToString();

            var qualifiedBaseType = baseType.ToString();

            return qualifiedCollectiveType.ToUpperInvariant().Replace(qualifiedBaseType.ToUpperInvariant(), qualifiedBaseTypeName.ToUpperInvariant());
        }

        static string UnqualifyType(IType type)
        {
            Debug.Assert(type != null, "type != null");

            var qualifiedName = type.ToString();

            // Example: "A.B.C" gives "C"; a name without a dot is returned whole.
            var tokens = qualifiedName.Split(new[]{'.'});
            Debug.Assert(tokens.Length > 0, "tokens.Length > 0");

            return tokens[tokens.Length - 1];
        }

        /// <summary>
        /// Strips every array, reference and pointer layer, so a pointer to an array of X yields X.
        /// </summary>
        static IType GetBaseMostType(IType type)
        {
            Debug.Assert(type != null, "type != null");

            switch(type.Class)
            {
                case TypeClass.Array:
                    return GetBaseMostType(((IArrayType)type).Base);
                case TypeClass.Reference:
                    return GetBaseMostType(((IReferenceType)type).Base);
                case TypeClass.Pointer:
                    return GetBaseMostType(((IPointerType)type).Base);
                default:
                    return type;
            }
        }

        IType GetTypeOfExpression(string st, bool canBeInstancePath, out bool isVariable)
        {
            Debug.Assert(st != null, "st != null");

            var scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(st, false, false, false, false);
            IToken token;
            // For instance paths, the text is parsed as a type only when its first token scans as
            // EXTERN; type strings are always parsed first.
            if(!canBeInstancePath || scanner.GetNext(out token) == TokenType.EXTERN)
            {
                // A fresh scanner is needed because the first token has already been consumed from
                // the previous one.
                scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(st, false, false, false, false);
                var parser = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateParser(scanner);
                var type = parser.ParseTypeDeclaration();
                if(type != null)
                {
                    isVariable = false;
                    return type;
                }
            }

            isVariable = false;
            var identifierInfo = _comcon.GetIdentifierInfo(new System.Guid () , st);
            if(identifierInfo != null)
            {
                // The first entry that has a type decides both the result and isVariable.
                foreach(var entry in identifierInfo)
                {
                    if(entry.Type != null)
                    {
                        isVariable = (entry.Flags & IdFlags.Variable) == IdFlags.Variable;
                        return entry.Type;
                    }
                }
            }

            // Neither parsing nor lookup produced a type.
            isVariable = false;
            return null;
        }
    }
}
