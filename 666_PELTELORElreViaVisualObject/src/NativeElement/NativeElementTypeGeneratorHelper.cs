using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject.NativeElement
{
    /// <summary>
    /// Class <c>NativeElementTypeGeneratorHelper</c> 
    /// </summary>
    internal class NativeElementTypeGeneratorHelper : NativeElementTypeGeneratorHelperBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        internal NativeElementTypeGeneratorHelper(ILanguageModelBuilderHelper lmbh, LanguageModelHelper lmh, IPouBuilder program, string rootSymbolsVarName) : base(lmbh, lmh, program, rootSymbolsVarName) { }

        /// <summary>
        /// Declares the type description variable for a structured or array type and returns three
        /// names: the declared variable name, the declaration text with '#' replaced, and the type
        /// name that is used later in generated expressions.
        /// </summary>
        private void AddStructuredTypeVariableDeclaration(IStructuredType structuredType, out string stTypeVariableName, out string stTypeDecl, out string stTypeName)
        {
            stTypeName = structuredType.TypeNameFromApp;

            //If signature of the structured type contains pound, we can not access that variable in the generated 
            // code, because it does not fullfill the IDentifierSyntax (check LanguageModel.TM);
            //Therefore we replace the pound by underscore name property variable name
            stTypeDecl = stTypeName.Replace('#', '_');
            stTypeVariableName = NativeElementTypeGeneratorUtilities.GetStandardTypeDescName(stTypeName);

            //We need to init the standard type before we are creating the struct or array type to be able to pass a valid
            //_ISymbolsRoot pointer to the constructor of structtyp or arraytype
            if (stTypeDecl.Contains("ARRAY["))
                _program.AddVariableDeclaration(null, VarFlag.Local, stTypeVariableName, @"VisuElems.VisuTypeDescArray");
            else
                _program.AddVariableDeclaration(null, VarFlag.Local, stTypeVariableName, @"VisuElems.VisuTypeDescStruct");

            //Assign member variable names for structured type to TypeName Property
            //ARRAY[0..3] OF INT just becomes ARRAY[0..3] of INT as variable name
            stTypeName = string.Empty;
            // For array types the name is rebuilt from the parsed type expression, so the
            // generated text follows the language model's formatting and not the raw application
            // string.
            if (stTypeDecl.Contains("ARRAY["))
            {
                ICompiledType arrayTypeDecl = _lmbh.LMB.ParseType(stTypeDecl);
                IExpression typeExpression = _lmbh.LMB.CreateTypeExpression(null, arrayTypeDecl);
                stTypeName = typeExpression.ToString();
            }
            else
            {
                stTypeName = stTypeDecl;
            }
        }

        private void AddVariableTypeDescStatementIfNecessary(ITypeBase member, IExpression componentChildrenIndexAccess,
            string stTypeDescName, string stOptimizedType, bool bOptimized)
        {
            //access member variable and assign limits to the type desc of the struct;
            string stMemberName = string.Empty;

            //Create Var decl string
            string stMemberDeclName = member.TypeNameFromApp.Replace('#', '_');

            //If member is an array use a type desc variable with a leading "m_"
            if (member.TypeName.Contains("ARRAY ["))
            {
                stMemberName = string.Format("m_{0}", NativeElementTypeGeneratorUtilities.MakeIdentifierString(stMemberDeclName));
            }

            // An individual assignment is emitted when optimization is off, when the member is an
            // array (it gets its own "m_" description), or when the member's type differs from the
            // shared optimized type. Otherwise the loop from CreateOptimizedType has already
            // assigned the description.
            if (!bOptimized || !string.IsNullOrEmpty(stMemberName) || !stTypeDescName.Equals(stOptimizedType))
            {
                //Assign all other type descs individully, no optimization possible, cause of bound range or arrays
                IVariableExpression2 typeDescExpressionVariable = (string.IsNullOrEmpty(stMemberName)) ? _lmbh.Var(stTypeDescName) : _lmbh.Var(stMemberName);
                _program.AddStatement(null, _lmbh.Assign(_lmh.Compo(componentChildrenIndexAccess, "_ITypeDesc"), typeDescExpressionVariable));
            }
        }

        /// <summary>
        /// Counts the scalar member types by name and picks the most frequent one. It then emits
        /// one loop that sets every component's type description to that type, so
        /// CreateStructuredType only needs to overwrite the components that differ.
        /// </summary>
        private bool OptimizedTypeInitialization(IStructuredType structuredType, string stTypeVariableName, out string stOptimizedType)
        {
            int iComponentCounter = 0;
            SortedDictionary<string, int> iMemberCounter = new SortedDictionary<string, int>();
            bool bDone = false;

            //check what is the most referenced type in the structured type and optimize it will all the variables in the structured type
            foreach (ITypeBase member in structuredType.Members)
            {
                int currentOffset;
                string memberNameArray, memberName;
                string stComponentVariableName = NativeElementTypeGeneratorUtilities.GetComponentVariableName(member, ref iComponentCounter, out currentOffset, out memberNameArray, out memberName);
                
                //count usages of scalar types
                if (!string.IsNullOrEmpty(memberName) && member is IScalarType)
                {
                    if (!iMemberCounter.ContainsKey(memberName))
                    {
                        iMemberCounter.Add(memberName, 1);
                    }
                    else
                    {
                        iMemberCounter[memberName]++;
                    }
                }

            }

            //we optimize type variable desc only for structs and not for arrays or fb
            stOptimizedType = "m_BOOL";
            // A zero component count means there were no members, so no loop is generated and
            // false is returned. stOptimizedType then stays at its "m_BOOL" default.
            if (iComponentCounter > 0)
            {
                //If there has been only one type for the complete structure, the most referenced buildin type might not be replaced at all, if it does not occur again
                int iMostReferensedCounter = 0;
                foreach (string val in iMemberCounter.Keys)
                {
                    // The comparison is strict and SortedDictionary enumerates keys in ordinal
                    // sort order, so a tie goes to the key that sorts first. For example, with
                    // {m_INT:3, m_BOOL:3}, m_BOOL wins.
                    if (iMemberCounter[val] > iMostReferensedCounter)
                    {
                        stOptimizedType = val;
                        iMostReferensedCounter = iMemberCounter[val];
                    }
                }

                // add variable type init statements for all sub types
                CreateOptimizedType(stTypeVariableName, stOptimizedType, iComponentCounter);

                //Optimization was successful
                bDone = true;
            }

            //Return TRUE if optimization was successful
            return bDone;
        }

        /// <summary>
        /// Creates the optimized type for the structured type initialization
        /// </summary>
        private void CreateOptimizedType(string stTypeVariableName, string stOptimizedType, int iComponentCounter)
        {
            // Both arrays are indexed by the runtime loop variable _iMemberCounter, so the
            // generated loop writes every component slot regardless of its actual type.
            IExpression structTypeVariableExpressionComponentIndex = _lmbh.CreateVariableArrayAccess(string.Format("{0}_{1}", stTypeVariableName, "Component"), "_iMemberCounter");
            IExpression structTypeVariableExpressionPtrIndex = _lmbh.CreateVariableArrayAccess(string.Format("{0}_{1}", stTypeVariableName, "ComponentsPtr"), "_iMemberCounter");

            // The pointer array is filled in the same loop, so each pointer slot refers to its
            // matching component entry even before the per-member pass runs.
            IExpressionStatement assignPtr = _lmbh.Assign(structTypeVariableExpressionPtrIndex, _lmbh.Op(Operator.AddressOf, _lmbh.Dup(structTypeVariableExpressionComponentIndex)));
            IVariableExpression2 optimizedTypeExpression = _lmbh.Var(stOptimizedType);
            IExpressionStatement assignOptimizedTypeDesc =
                _lmbh.Assign(_lmh.Compo(structTypeVariableExpressionComponentIndex, "_ITypeDesc"), optimizedTypeExpression);

            ISequenceStatement2 forStmtBody = _lmbh.LMB.CreateSequenceStatement(null);
            forStmtBody.AddStatement(assignPtr);
            forStmtBody.AddStatement(assignOptimizedTypeDesc);

            IAssignmentExpression exprStmt = _lmbh.LMB.CreateAssignmentExpression(null, _lmbh.Var("_iMemberCounter"), _lmbh.LMB.CreateLiteralExpression(null, 0));
            // The FOR loop runs from 0 to iComponentCounter-1 inclusive. For example, 4 components
            // produce FOR _iMemberCounter := 0 TO 3 BY 1.
            IForStatement forStmt = (IForStatement)_lmbh.LMB.CreateForStatement(null, exprStmt, _lmbh.LMB.CreateLiteralExpression(null, iComponentCounter - 1), _lmbh.LMB.CreateLiteralExpression(null, 1), forStmtBody);
            _program.AddStatement(null, forStmt);
        }

        /// <summary>
        /// Creates the structured type.
        /// </summary>
        /// <param name="structuredType">Type of the structured.</param>
        /// <param name="iCurrentIndex">either the tc5 InterfaceTypeM C, or a counter for our symbol array</param>
        /// <returns>variablename to assign to _symbolsRoot array</returns>
        internal string CreateStructuredType(IStructuredType structuredType, ref int iCurrentIndex)
        {
            //Local fields
            string stSimpleTypeName;
            string stTypeDecl;
            string stTypeVariableName;

            //Add type variable declaration
            AddStructuredTypeVariableDeclaration(structuredType, out stTypeVariableName, out stTypeDecl, out stSimpleTypeName);

            //Add variable in order to calculate type desc size
            _program.AddVariableDeclaration(null, VarFlag.Local, string.Format("{0}_SizeofPtr", stTypeVariableName), string.Format("POINTER TO {0}", stSimpleTypeName));

            //Add dereference expression of the size pointer
            IExpression GetSizePtr = _lmbh.LMB.CreateDeRefAccessExpression(null ,_lmbh.Var(string.Format("{0}_SizeofPtr", stTypeVariableName)));
            //Add type desc init statement with the size of the dereferenced type
            _program.AddStatement(null, _lmbh.Assign(_lmh.Compo(_lmh.CreateObjectExpression(stTypeVariableName), "_dwSize"), _lmbh.Op(Operator.SizeOf, GetSizePtr)));

            //Optimize type desc initialization with the most referenced type desc
            string stOptimizedType;
            // The optimization must run before the member loop, because
            // AddVariableTypeDescStatementIfNecessary uses its result to skip redundant
            // assignments.
            bool bTypesOptimized = OptimizedTypeInitialization(structuredType, stTypeVariableName, out stOptimizedType);

            // iterrate through all members
            int iComponentCounter = 0;
            int iChildrenCounter = 0;
            foreach (ITypeBase member in structuredType.Members)
            {
                int currentOffset;
                string memberNameArray, memberName;
                string stComponentVariableName = NativeElementTypeGeneratorUtilities.GetComponentVariableName(member, ref iComponentCounter, out currentOffset, out memberNameArray, out memberName);

                IExpression componentIndexAccess = _lmbh.CreateLiteralArrayAccess(string.Format("{0}_{1}", stTypeVariableName, stComponentVariableName), currentOffset);
                IExpression childrenIndexAccess = _lmbh.CreateLiteralArrayAccess(string.Format("{0}_ComponentsPtr", stTypeVariableName), iChildrenCounter);

                // memberName is the member's type description name as returned by
                // GetComponentVariableName. It is compared against stOptimizedType.
                AddVariableTypeDescStatementIfNecessary(member, componentIndexAccess, memberName, stOptimizedType, bTypesOptimized);
                
                //Create variabledecls for assign ment statements
                IExpression EasyMemberOffs = null;
                IExpression MemberOffs = null;
                // The TempPtr variable is never dereferenced at runtime. It only serves as the
                // operand of OffsetOf, so each member's offset can be computed without an
                // instance.
                MemberOffs = _lmh.DerefCompo(_lmbh.Var(string.Format("{0}_TempPtr", stTypeVariableName)), memberNameArray);
                IExpression castExpressionsub = _lmbh.LMB.CreateOperatorExpression(null, Operator.Offset, MemberOffs);
                // OffsetOf minus 8 is converted from INT to DINT before it is stored in _pAddress.
                // The component therefore holds a member offset relative to the structure, not an
                // absolute address.
                EasyMemberOffs = _lmbh.LMB.CreateConversionExpression(null, TypeClass.INT, TypeClass.DINT, _lmbh.LMB.CreateOperatorExpression(null, Operator.Sub, castExpressionsub, _lmbh.Lit(8)));
                IExpression componentAddrExpression = _lmh.Compo(componentIndexAccess, "_pAddress");
                _program.AddStatement(null, _lmbh.Assign(componentAddrExpression, EasyMemberOffs));

                // Each children pointer slot takes the address of the component entry.
                // iChildrenCounter advances once per member, so the pointer slots stay dense from
                // 0.
                _program.AddStatement(null, _lmbh.Assign(childrenIndexAccess, _lmbh.Op(Operator.AddressOf, _lmbh.Dup(componentIndexAccess))));
                
                iChildrenCounter++;
            }

            // _iComponents is the number of members processed, and _Components points to the
            // pointer array built above.
            _program.AddStatement(null, _lmbh.Assign(_lmh.Compo(_lmh.CreateObjectExpression(stTypeVariableName), "_iComponents"), _lmbh.Lit(iChildrenCounter)));
            _program.AddStatement(null, _lmbh.Assign(_lmh.Compo(_lmh.CreateObjectExpression(stTypeVariableName), "_Components"), _lmbh.Op(Operator.AddressOf, _lmbh.Var(string.Format("{0}_ComponentsPtr", stTypeVariableName)))));

            //create an array with all the members
            int iCompCounter = structuredType.Members.Count;
            string stCompType = "VisuElems.VisuVariableDesc";
            // The declared bounds are 0..Count-1. An empty structure would yield ARRAY[0..-1], and
            // the optimization loop would be skipped.
            _program.AddVariableDeclaration(null, VarFlag.Local, string.Format("{0}_Component", stTypeVariableName), string.Format("ARRAY[0..{0}] OF {1}", iCompCounter - 1, stCompType));

            //create pointer array with all the pointers
            _program.AddVariableDeclaration(null, VarFlag.Local, string.Format("{0}_ComponentsPtr", stTypeVariableName), string.Format("ARRAY[0..{0}] OF POINTER TO {1}", iCompCounter - 1, "VisuElems.VisuVariableDesc"));

            //helper pointer for register members
            _program.AddVariableDeclaration(null, VarFlag.Local, string.Format("{0}_TempPtr", stTypeVariableName), string.Format("POINTER TO {0}", stTypeDecl));

            //Assign ArgArray to _symbolsRoot
            IExpression expressionArray = _lmbh.CreateLiteralArrayAccess(_symbolsRootArrayVar, iCurrentIndex);
            IVariableExpression2 symbolsTypeExpression = _lmbh.Var(stTypeVariableName);
            // The description is stored in the symbols root at iCurrentIndex. The caller is
            // responsible for advancing that index; it is passed by ref but not changed here.
            _program.AddStatement(null, _lmbh.Assign(_lmbh.Dup(expressionArray), symbolsTypeExpression));

            //Add structured type member index
            return stTypeVariableName;
        }

        /// <summary>
        /// Creates the array type.
        /// </summary>
        /// <param name="structuredType">Type of the structured.</param>
        /// <param name="bArrayDimChanged">Indicates whether the array dimension has changed.</param>
        /// <param name="iCurrentIndex">either the tc5 InterfaceTypeM C, or a counter for our symbol array</param>
        internal string CreateArrayType(IStructuredType structuredType, IArrayType arrayType, int iCurrentIndex, bool bArrayDimChanged)
        {
            //typename for ArrayType
            string stTypeVariableName = NativeElementTypeGeneratorUtilities.GetStandardTypeDescName(structuredType.TypeNameFromApp);
            // The base type description variable must already exist under its standard name,
            // because the assignment to _IBaseTypeDesc only references it by name.
            string arraytypename = NativeElementTypeGeneratorUtilities.GetStandardTypeDescName(arrayType.BaseType.TypeNameFromApp);
            //Add Variable Declaration for ArrayType
            _program.AddVariableDeclaration(null, VarFlag.Local, stTypeVariableName, @"VisuElems.VisuTypeDescArray");
            //Add Variable Declaration for ArrayBaseType
            IVariableExpression2 basetypeexpression = _lmbh.Var(arraytypename);
            _program.AddStatement(null, _lmbh.Assign(_lmh.Compo(_lmh.CreateObjectExpression(stTypeVariableName), "_IBaseTypeDesc"), basetypeexpression));
            //calculate the size of the array type

            ICompiledType arrayType2 = _lmbh.LMB.ParseType(structuredType.TypeNameFromApp);
            //arrayChange Change for Savebug
            if (bArrayDimChanged)
            {
                int dims = arrayType.Dimensions.Length;
                switch (dims)
                {
                    case 1:
                        // For example, bounds 0 and 9 over INT produce "ARRAY [0..9] OF INT".
                        string typeString1 = $"ARRAY [{arrayType.Dimensions[0].LowerBound}..{arrayType.Dimensions[0].UpperBound}] OF {arrayType.BaseType.TypeNameFromApp}";
                        arrayType2 = _lmbh.LMB.ParseType(typeString1);
                        break;
                    case 2:
                        string typeString2 = $"ARRAY [{arrayType.Dimensions[0].LowerBound}..{arrayType.Dimensions[0].UpperBound}, {arrayType.Dimensions[1].LowerBound}..{arrayType.Dimensions[1].UpperBound}] OF {arrayType.BaseType.TypeNameFromApp}";
                        arrayType2 = _lmbh.LMB.ParseType(typeString2);
                        break;
                    case 3:
                        string typeString3 = $"ARRAY [{arrayType.Dimensions[0].LowerBound}..{arrayType.Dimensions[0].UpperBound}, {arrayType.Dimensions[1].LowerBound}..{arrayType.Dimensions[1].UpperBound}, {arrayType.Dimensions[2].LowerBound}..{arrayType.Dimensions[2].UpperBound}] OF {arrayType.BaseType.TypeNameFromApp}";
                        arrayType2 = _lmbh.LMB.ParseType(typeString3);
                        break;
                }
            }
            IExpression expression = _lmbh.LMB.CreateTypeExpression(null, arrayType2);
            // _dwSize is computed with SIZEOF on the type expression itself, so no helper pointer
            // variable is needed here, unlike for structures.
            _program.AddStatement(null, _lmbh.Assign(_lmh.Compo(_lmh.CreateObjectExpression(stTypeVariableName), "_dwSize"), _lmbh.LMB.CreateOperatorExpression(null, Operator.SizeOf, expression)));
            //struct nr of dimension
            _program.AddStatement(null, _lmbh.Assign(_lmh.Compo(_lmh.CreateObjectExpression(stTypeVariableName), "_iDimensions"), _lmbh.LMB.CreateLiteralExpression(null, arrayType.Dimensions.Count())));
            int dimnr = 0;
            // dimnr indexes _Dimension from 0 in declaration order. MinRange and MaxRange receive
            // the literal bounds of each dimension.
            foreach (ArrayDimension dimx in arrayType.Dimensions)
            {
                IExpression dimexpressionsource = _lmbh.LMB.CreateCompoAccessExpression(null, _lmbh.Var(stTypeVariableName), _lmbh.Var("_Dimension"));
                IExpression dimexpressiondest = _lmbh.LMB.CreateIndexAccessExpression(null, dimexpressionsource, _lmbh.LMB.CreateLiteralExpression(null, dimnr));
                _program.AddStatement(null, _lmbh.Assign(_lmh.Compo(_lmbh.Dup(dimexpressiondest), "MinRange"), _lmbh.LMB.CreateLiteralExpression(null, dimx.LowerBound)));
                _program.AddStatement(null, _lmbh.Assign(_lmh.Compo(_lmbh.Dup(dimexpressiondest), "MaxRange"), _lmbh.LMB.CreateLiteralExpression(null, dimx.UpperBound)));
                dimnr++;
            }
            //Assign ArgArray to _symbolsRoot               
            IExpression expressionArray = _lmbh.CreateLiteralArrayAccess(_symbolsRootArrayVar, iCurrentIndex);
            IVariableExpression2 symbolsTypeExpression = _lmbh.Var(stTypeVariableName);
            // The array description is stored in the symbols root at iCurrentIndex, the same way
            // as for structured types.
            _program.AddStatement(null, _lmbh.Assign(_lmbh.Dup(expressionArray), symbolsTypeExpression));

            return stTypeVariableName;
        }
    }
}
