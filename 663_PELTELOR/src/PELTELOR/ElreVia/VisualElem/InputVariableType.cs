/*
 * Describes which types an input variable may take: one concrete compiled type, a whole type class
 * with no concrete type, or a set of type classes. The standard instances are built once, when the
 * type is initialized, by parsing type names with the language model's scanner and parser.
 * CreateType wraps a single name in an instance carrying that compiled type and its class. Several
 * names give a MultipleTypes instance that lists their classes but has no compiled type.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisuGenerated;


namespace PELTELOR.ElreVia.VisualElem
{
    internal class InputVariableType : IInputVariableType2
    {
        #region standard types

        /// <summary>
        /// Type-class-only instances: Type stays null and AllowedTypeClasses stays null.
        /// </summary>
        public static readonly IInputVariableType AnyType = new InputVariableType(TypeClass.Any);
        public static readonly IInputVariableType AnyNumType = new InputVariableType(TypeClass.AnyNum);
        public static readonly IInputVariableType AnyIntType = new InputVariableType(TypeClass.AnyInt);
        public static readonly IInputVariableType StdLengthStringType = CreateType("STRING");
        internal static readonly IInputVariableType StdLengthWStringType = CreateType("WSTRING");
        /// <summary>
        /// Two names, so the MultipleTypes path runs: Type is null, and AllowedTypeClasses holds
        /// the class of STRING, then the class of WSTRING.
        /// </summary>
        internal static readonly IInputVariableType StdLengthStringOrWStringType = CreateType("STRING", "WSTRING");
        public static readonly IInputVariableType BoolType = CreateType("BOOL");
        public static readonly IInputVariableType ConversionType = CreateType("CONVERSION");

        #endregion

        internal InputVariableType(ICompiledType type)
        {
            if(type == null)
                throw new ArgumentNullException("type");

            _type = type;
            // The class is taken from the compiled type, so AllowedTypeClass always agrees with
            // Type for this form.
            _allowedTypeClass = _type.Class;
        }

        internal InputVariableType(TypeClass tc)
        {
            _type = null;
            _allowedTypeClass = tc;
        }

        #region IInputVariableType Members

        public ICompiledType Type
        {
            get {return _type;}
        }

        public TypeClass AllowedTypeClass
        {
            get { return _allowedTypeClass; }
        }

        public ICollection<TypeClass> AllowedTypeClasses
        {
            // Null unless the instance came from CreateType with more than one name.
            get { return _lstAllowedTypeClasses; }
        }

        #endregion

        /// <summary>
        /// The assertion only acts in debug builds. In release builds a failed parse returns null,
        /// and on the single-name path the constructor then throws ArgumentNullException.
        /// </summary>
        internal static ICompiledType CreateCompiledType(string stType)
        {
            IScanner scan = APEnvironment.LanguageModelMgr.CreateScanner(stType);
            IParser2 p = (IParser2)APEnvironment.LanguageModelMgr.CreateParser(scan);
            ICompiledType ctStd = p.ParseTypeDeclaration();
            Debug.Assert(ctStd != null);

            return ctStd;
        }

        private static IInputVariableType CreateType(params string[] stTypes)
        {
            Debug.Assert(stTypes != null && stTypes.Length != 0 );

            ICompiledType ctStd = null;
            if(1 == stTypes.Length)
            {
                ctStd = CreateCompiledType(stTypes[0]);
                return new InputVariableType(ctStd);
            }
            
            List<ICompiledType> lstCts = new List<ICompiledType>();
            foreach(string strType in stTypes)
            {
                ctStd = CreateCompiledType(strType);
                lstCts.Add(ctStd);
            }

            // _type stays null here; callers must read AllowedTypeClasses for the permitted
            // classes.
            InputVariableType ivt = new InputVariableType(TypeClass.MultipleTypes);
            ivt._lstAllowedTypeClasses = new List<TypeClass>();
            foreach(ICompiledType ctAllowed in lstCts)
            {
                ivt._lstAllowedTypeClasses.Add(ctAllowed.Class);
            }

            return ivt;
        }

        #region fields
        private ICompiledType _type;
        private TypeClass _allowedTypeClass;
        private List<TypeClass> _lstAllowedTypeClasses;
        #endregion
    }
}
