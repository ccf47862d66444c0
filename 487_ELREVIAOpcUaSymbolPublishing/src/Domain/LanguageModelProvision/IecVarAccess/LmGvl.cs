using PELTELOR.ElreVia.Core.LanguageModel;
using ELREVIA.OpcUaDataModel.Domain.LanguageModelProvision;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using System;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess
{
    public class LmGvl : ILmIecVarAccessDeclarations, IVariableDeclarationLm
    {
        public string Name { get; private set; }
        /// <summary>
        /// Names are compared ignoring case, so after declaring "Foo", HasDeclaration("foo")
        /// returns true.
        /// </summary>
        private readonly LHashSet<string> _declaredVariables = new LHashSet<string>(System.StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Maps a base name to the suffix the next request for that name will receive.
        /// </summary>
        private readonly LDictionary<string, int> _implicitVariableNames = new LDictionary<string, int>();

        private readonly ILanguageModelBuilder3 _lmb;
        private readonly ILanguageModel _lm;
        /// <summary>
        /// Stays null until CreateGlobalVarListAsContainer assigns it, and every add method appends
        /// here, so that method has to be called before any variable is added.
        /// </summary>
        private ISequenceStatement2 _varDeclList;

        private const string c_IecVarAccessInstName = "iecVarAccessInst";
        internal const string c_TypeListName = "_typeList";
        internal const string c_RootItfName = "_RootItf";

        /// <summary>
        /// The anonymous-variable methods all draw from this one counter, so numbers never repeat
        /// across prefixes, for example _anonVar_0, then _anonArrayVar_1, then _anonVar_2.
        /// </summary>
        private uint _anonVarIndex;

        internal LmGvl(ILanguageModelBuilder3 lmb, ILanguageModel lm)
        {
            _lmb = lmb;
            _lm = lm;
        }

        internal Guid ApplicationGuid { get { return _lm.ApplicationGuid; } }

        internal void CreateGlobalVarListAsContainer(string uniqueBaseName)
        {
            // A base name of "Foo" gives "Foo_IecVarAccessInstance", and the list's GUID is
            // derived from that full name, so the same base name always yields the same GUID.
            this.Name = uniqueBaseName + "_IecVarAccessInstance";
            ILMGlobVarlist iecVarAccessContainer = _lmb.CreateGlobVarlist(Name, LanguageModelCreationService.Instance.CreateNameBasedGuid(Name));

            _lm.AddGlobalVariableList(iecVarAccessContainer);

            var GVLInterface = _lmb.CreateSequenceStatement(null);
            WriteAttribute(GVLInterface, CompileAttributes.ATTRIBUTE_LINK_ALWAYS);
            WriteAttribute(GVLInterface, CompileAttributes.ATTRIBUTE_QUALIFIED_ONLY);
            WriteAttribute(GVLInterface, CompileAttributes.ATTRIBUTE_NO_INIT_CALL);
            WriteAttribute(GVLInterface, CompileAttributes.ATTRIBUTE_RECREATED_ON_ONLINE_CHANGE);

            // The inner sequence is kept in a field so that later declarations can be appended
            // after the interface has already been attached.
            _varDeclList = _lmb.CreateSequenceStatement(null);
            var decl = _lmb.CreateVariableDeclarationListStatement(null, VarFlag.VARFLAG_Global, _varDeclList);
            GVLInterface.AddStatement(decl);

            iecVarAccessContainer.Interface = GVLInterface;
        }

        private void WriteAttribute(ISequenceStatement2 interfaceSeq, string attribute)
        {
            interfaceSeq.AddStatement(_lmb.CreatePragmaAttributeStatement(null, attribute, string.Empty));
        }

        internal void CreateIecVarAccessInstance()
        {
            // Only the instance is added with callInGlobalExit set, so it is the one declaration
            // here that does not get the no-exit attribute.
            AddVariable(LmGvl.c_IecVarAccessInstName, "IecVarAccess", true);
            AddVariable(LmGvl.c_RootItfName, "POINTER TO SymbolsBaseNode");
        }

        public void AddVariable(string name, string iecType)
        {
            AddVariable(name, iecType, false);
        }
        internal void AddVariable(string name, string type, bool callInGlobalExit)
        {
            // The type string is parsed into a type node, and the declaration is built with no
            // initial value.
            var iecType = _lmb.ParseType(type);
            var varDecl = _lmb.CreateVariableDeclarationStatement(null, name, iecType, null, null);
            AddVarDecl(varDecl, callInGlobalExit);
        }

        public void AddVariableWithInitialValue(string name, string iecType, IExpression initialExp)
        {
            var dataType = _lmb.ParseType(iecType);
            var varDecl = _lmb.CreateVariableDeclarationStatement(null, name, dataType, initialExp, null);
            AddVarDecl(varDecl);
        }

        public string AddAnonVariable(string typeName)
        {
            // The counter is incremented after formatting, so the first call returns "_anonVar_0".
            var varName = String.Format("_anonVar_{0}", _anonVarIndex++);
            var varType = _lmb.ParseType(typeName);
            var varDecl = _lmb.CreateVariableDeclarationStatement(null, varName, varType, null, null);
            AddVarDecl(varDecl);
            return varName;
        }

        public string AddAnonVariableWithInitialValue(string typeName, IExpression initialValue)
        {
            var varName = String.Format("_anonVar_{0}", _anonVarIndex++);
            var varType = _lmb.ParseType(typeName);
            var varDecl = _lmb.CreateVariableDeclarationStatement(null, varName, varType, initialValue, null);
            AddVarDecl(varDecl);
            return varName;
        }

        public void AddArrayTypeVariableWithInitialValues(string name, string iecBaseTypeName, IEnumerable<IExpression> initialValues)
        {
            // The input is copied into a list so that its count can give the upper array bound,
            // which is one less than the count. Three values give ARRAY[0..2] OF the base type.
            var initialValuesList = new List<IExpression>(initialValues);

            var arrayIecInitialValue = _lmb.CreateArrayInitialisation(null, initialValuesList);
            var arrayIecType = _lmb.ParseType(string.Format("ARRAY[0..{0}] OF {1}", initialValuesList.Count - 1, iecBaseTypeName));

            var varDecl = _lmb.CreateVariableDeclarationStatement(null, name, arrayIecType, arrayIecInitialValue, null);
            AddVarDecl(varDecl);
        }

        public void AddArrayTypeVariableWithInitialValues(string varName, string baseTypeName, List<IExpression> initialValues)
        {
            var arrayInitialization = _lmb.CreateArrayInitialisation(null, initialValues);
            // This overload uses the list directly, so its count is read at the time of the call.
            var arrayType = _lmb.ParseType(string.Format("ARRAY[0..{0}] OF {1}",
                initialValues.Count - 1,
                baseTypeName));
            var varDecl = _lmb.CreateVariableDeclarationStatement(null, varName, arrayType, arrayInitialization, null);
            AddVarDecl(varDecl);
        }

        public string AddAnonArrayTypeVariableWithInitialValues(string baseTypeName, List<IExpression> initialValues)
        {
            // This uses the same counter as the scalar anonymous variables but a different prefix.
            var varName = String.Format("_anonArrayVar_{0}", _anonVarIndex++);
            AddArrayTypeVariableWithInitialValues(varName, baseTypeName, initialValues);
            return varName;
        }

        internal void AddTypeList(int length)
        {
            // A length of 4 declares ARRAY[0..3], one pointer for each type descriptor.
            AddVariable(c_TypeListName, string.Format("ARRAY[0..{0}] OF POINTER TO IecVarAccessLibrary.SymbolicVarsBase.TypeDesc", length - 1));
        }

        public string UniqueImplicitVariableName(string baseName)
        {
            // On the first call for "x" the method returns "x" and stores 1. Later calls return
            // "x_1" and then "x_2". These names are not checked against the declared variables.
            if (_implicitVariableNames.TryGetValue(baseName, out var i))
            {
                _implicitVariableNames[baseName]++;
                return $"{baseName}_{i}";
            }

            _implicitVariableNames.Add(baseName, 1);
            return baseName;
        }
        public bool HasDeclaration(string name)
        {
            return _declaredVariables.Contains(name);
        }

        private void AddVarDecl(IVariableDeclarationStatement varDecl, bool callInGlobalExit = false)
        {
            WriteAttribute(_varDeclList, CompileAttributes.ATTRIBUTE_NO_COPY);
            if (!callInGlobalExit)
            {
                WriteAttribute(_varDeclList, CompileAttributes.ATTRIBUTE_NO_EXIT);
            }

            _varDeclList.AddStatement(varDecl);

            // The text of each name expression is stored, so a statement that declares several
            // names registers all of them.
            foreach (IExpression varName in varDecl.VariableNames)
            {
                _declaredVariables.Add(varName.ToString());
            }
        }

        public string IecVarAccessInstanceName => c_IecVarAccessInstName;
    }
}
