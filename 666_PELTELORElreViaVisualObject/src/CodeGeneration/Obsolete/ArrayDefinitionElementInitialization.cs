using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
    /// <summary>
    /// The attribute GUID must match the string returned by the TypeGuid override, written without
    /// braces.
    /// </summary>
    [TypeGuid("{96DB6EF0-7924-4c65-912F-5CFFCECFA56E}")]
    public class ArrayDefinitionElementInitialization : AbstractComplexInitialization, IComplexElementInitializationProvider2
    {
        #region Fields

        private string _stFbName;
        /// <summary>
        /// Stays empty unless Initialize receives a string as initData. The generators test for an
        /// empty value and then skip the registration loop and the type check.
        /// </summary>
        private string _stVariableName = string.Empty;
        private List<String> _lstCompileErrors = new List<string>();
        private ILibraryIdentifiers _identifiers;

        /// <summary>
        /// Holds the computed sVariable string length, not an index. The value -1 means "not
        /// computed". A computed value is at least 5, so it never collides with the sentinel.
        /// </summary>
        private int _cachedArrayEndIndex = -1;

        #endregion


        #region IComplexElementInitializationProvider2
        
        public void Initialize(IMetaObject moVisu, IVisualElem elem, Object initData, string stFbName, bool bImplicit)
        {
            Debug.Assert(moVisu != null);
            Debug.Assert(elem != null);
            Debug.Assert(stFbName != null);

            _stFbName = stFbName;
            _visuElem = elem;

            // Any non-string initData leaves the variable name empty.
            if (initData != null && initData is string)
            {
                _stVariableName = (string)initData;
            }
            _identifiers = LibraryIdentifiersFactory.CreateLibraryIdentifiers(moVisu);
        }

        public string GenerateInitFbDeclaration()
        {
            return string.Format (@"{{implicit}}FUNCTION_BLOCK {0} EXTENDS {2} IMPLEMENTS {3}
VAR
    {1}
END_VAR
", _stFbName, string.Empty, _identifiers.Visu_FbComplexElementCallBase, _identifiers.Interfaces.IComplexElementCall);
        }

        public string GenerateInitFbInitializeDeclaration(string stMethodName, bool bImplicit)
        {
            // The dwFlags input type depends on the compiler version: __XWORD from 3.5.5 on, DWORD
            // before that.
            string longType = "__XWORD";
            if (!CompilerVersions.GE_V35_5)
                longType = "DWORD";
            // This computes and caches the length that the implementation later reads back for its
            // concatenation limits. The declaration and the implementation therefore agree only if
            // no state changes between the two calls.
            int arrayMaxStringLength = ArrayVariableMaxStringLength();

            return string.Format(@"METHOD {0} : BOOL

VAR_INPUT
      pVisElement : POINTER TO BYTE;
      parentVis : {1};
      dwFlags : {3};
END_VAR
VAR
    pHistogram : POINTER TO VisuFbHistogram;
    pClientData : POINTER TO {2};
    bUnregister : BOOL;
    sVariable : STRING({4});
    i : INT;
    sVariableTmp : STRING;
END_VAR
", stMethodName, _identifiers.Interfaces.IVisualization, _identifiers.VisuStructClientData, longType, arrayMaxStringLength);
        }

        private int ArrayVariableMaxStringLength()
        {

            // Returns the value cached by an earlier call in the same declaration/implementation
            // pair.
            if (_cachedArrayEndIndex != -1)
            {
                return _cachedArrayEndIndex;
            }

            

            int variableNameStringLegth;
            // A missing or whitespace-only name falls back to 80 characters.
            if( string.IsNullOrWhiteSpace(_stVariableName) )
            {
                variableNameStringLegth = 80;
            }
            else
            {
                variableNameStringLegth = _stVariableName.Length;
            }

            int endIndex;
            int startIndex;

            // When the subrange flag is set, the subrange end index sizes the string. Example:
            // name "PRG.arr" (7 characters) and end index 4743 (4 digits) give 7 + 4 + 1 + 2 = 14,
            // so sVariable becomes STRING(14). A negative end such as -5 contributes 2 digits,
            // because the minus sign counts.
            if (CheckUseArrayVariableSubrange())
            {
                GetArrayVariableSubrangeStartEndIndex(out startIndex, out endIndex);
            }
            else
            {
                GetArrayVariableStartEndIndex(out startIndex, out endIndex);
            }

            // _stVariableName + '[' + iEnd.ToString () + ']'
            _cachedArrayEndIndex = variableNameStringLegth + endIndex.ToString().Length + 1 + 2;
            return _cachedArrayEndIndex;
        }

        public string GenerateInitFbInitializeImplementation(string stMethodName, bool bImplicit)
        {

            StringBuilder sb = new StringBuilder();

            if (_visuElem is IVisualElem5 && _stVariableName != null)
            {
                IVisualElem5 visuElement = VisuElem;

                string stVariableName = _stVariableName;
                if (_position != null)
                    stVariableName = string.Format("{{p {0}}}{1}", _position.Position, _stVariableName);

                // The labels 0 to 3 match the ArrayComplexElementCallConstants values INITIALIZE,
                // REGISTER, UNREGISTER and UPDATE.
                sb.AppendLine("CASE dwFlags OF");

                // Initialize
                sb.Append(0).AppendLine(":");

                sb.AppendLine(@"{implicit on}
");
                
                int iStart;
                int iEnd;
                bool hasRowIndices = GetArrayVariableStartEndIndex(out iStart, out iEnd);
                // If the base type member is missing, T_INT is kept. The base-type switch then
                // passes, and only the one-dimensional-array error is reported.
                TypeClass baseType = TypeClass.T_INT; /*dummy*/
                IVisualElemMember typeMember = visuElement.GetVisualElemMember("m_DataArrayType.dwVarType");
                bool bBaseTypeFound = hasRowIndices && typeMember != null; /*other dimensions were sorted out*/
                if( bBaseTypeFound ) baseType = (TypeClass)typeMember.Value;

                // These lines use the whole-array bounds, even when a subrange is active. The
                // subrange only limits the registration loop below.
                sb.AppendLine(string.Format("pHistogram^.m_DataArrayType.iStartIndex := {0};", iStart));
                sb.AppendLine(string.Format("pHistogram^.m_DataArrayType.iEndIndex := {0};", iEnd));
                // From 3.5.2 on, the result of the type function is wrapped in INT_TO_DWORD before
                // it is assigned.
                if (CompilerVersions.GE_V35_2)
                    sb.AppendLine(string.Format("pHistogram^.m_DataArrayType.dwVarType := INT_TO_DWORD({0}({1}));", _identifiers.Visu_FctGetVisuType, (int) baseType));
                else
                    sb.AppendLine(string.Format("pHistogram^.m_DataArrayType.dwVarType := {0}({1});", _identifiers.Visu_FctGetVisuType, (int) baseType));

                sb.AppendLine(@"{implicit off}
");

                // Register / unregister / update
                sb.Append(ArrayComplexElementCallConstants.REGISTER + "," + ArrayComplexElementCallConstants.UNREGISTER).AppendLine (":");
                // REGISTER and UNREGISTER share one branch. The flag decides the bUnregister
                // argument passed to the activation function.
                sb.AppendLine(string.Format("IF dwFlags = {0} THEN", ArrayComplexElementCallConstants.UNREGISTER));
                    sb.AppendLine("bUnregister := TRUE;");
                sb.AppendLine("END_IF");
                if( !string.IsNullOrEmpty(_stVariableName) )
                {
                    int iStartI = iStart;
                    int iEndI = iEnd;
                    // Example: array bounds 0..99 with the subrange 10..19 enabled loop i from 10
                    // to 19.
                    if (CheckUseArrayVariableSubrange())
                    {
                        GetArrayVariableSubrangeStartEndIndex(out iStartI, out iEndI);
                    }

                    sb.AppendLine(string.Format("FOR i := {0} TO {1} DO", iStartI, iEndI));
                    sb.AppendLine(string.Format("sVariable := '{0}[';", _stVariableName));
                    int arrayMaxStringLength = ArrayVariableMaxStringLength();
                    sb.AppendLine(@"sVariableTmp := INT_TO_STRING(i);");
                    // Each StuConcat call appends to sVariable, limited by the cached length. For
                    // i = 12, the string built is "PRG.arr[" then "PRG.arr[12" then "PRG.arr[12]".
                    sb.AppendLine(string.Format("{0}(ADR(sVariableTmp), ADR(sVariable), {1});", _identifiers.StuConcat, arrayMaxStringLength ));
                    sb.AppendLine(string.Format("{0}(ADR(']'), ADR(sVariable), {1});", _identifiers.StuConcat, arrayMaxStringLength));
                    sb.AppendLine(string.Format("{0}(ADR(sVariable), bUnregister);", _identifiers.Visu_FctActivateDataSourcesVar));
                    sb.AppendLine("END_FOR");
                }

                // Update (only if variable in different project)
                if (CompilerVersions.GE_V35_9_30)
                {
                    sb.Append(ArrayComplexElementCallConstants.UPDATE).AppendLine(":");
                    // With no variable name, the pointer is reset to 0 instead of taking an
                    // address.
                    if (string.IsNullOrEmpty(_stVariableName))
                    {
                        sb.AppendLine("pHistogram^.m_DataArrayType.pVar := 0;");
                    }
                    else
                    {
                        sb.AppendLine(string.Format ("pHistogram^.m_DataArrayType.pVar := ADR({0});",stVariableName));
                    }
                }

                sb.AppendLine("END_CASE");

                #region CheckElementTypeMatchesVariableType

                // The type check runs only when the element stores its array type as text and a
                // variable name is set.
                typeMember = visuElement.GetVisualElemMember("m_DataArrayTypeAsString");
                if (typeMember != null && typeMember.Value is string && !string.IsNullOrEmpty(_stVariableName))
                {
                    string variableType = (string)typeMember.Value;
                    // From 3.5.20 on, the expected type text is rebuilt through
                    // ParseArrayHelper.ChangeBounds2, using iStart and iEnd as plain
                    // MonoArrayBounds. Non-array or empty parses keep the stored text.
                    if (CompilerVersions.GE_V35_20)
                    {
                        var parser = new ParseArrayHelper();
                        bool isArrayType;
                        parser.ParseArrayExpression(variableType, out isArrayType);
                        if (isArrayType && parser.Tokens.Count > 0)
                        {
                            PELTELOR.ElreVia.VisualElem.IArrayBoundDescription[] arrayDesr = {
                                new MonoArrayBounds( iStart) ,
                                new MonoArrayBounds( iEnd )};

                            variableType = parser.ChangeBounds2(arrayDesr);
                        }
                    }
                    String errorMsg = String.Format(Strings.TableArrayTypeMismatch_Error, _stVariableName, _visuElem.InstanceName);
                    sb.AppendFormat("{{assert(hastype(variable:{0}, {1}), '{2}')}}", _stVariableName, variableType, errorMsg);
                }
                #endregion

                #region Check certain conditions

                // A false bBaseTypeFound means either the start or end index member or the type
                // member was missing.
                if (!bBaseTypeFound)
                    _lstCompileErrors.Add(String.Format(Strings.HistogramOnlyOneDimArrays_Error, visuElement.ElementName));

                // Only integer, bit-string and REAL/LREAL base types pass. Any other TypeClass
                // adds a compile error.
                switch (baseType)
                {
                    case TypeClass.T_BYTE:
                    case TypeClass.T_WORD:
                    case TypeClass.T_DWORD:
                    case TypeClass.T_LWORD:
                    case TypeClass.T_SINT:
                    case TypeClass.T_INT:
                    case TypeClass.T_DINT:
                    case TypeClass.T_LINT:
                    case TypeClass.T_USINT:
                    case TypeClass.T_UINT:
                    case TypeClass.T_UDINT:
                    case TypeClass.T_ULINT:
                    case TypeClass.T_REAL:
                    case TypeClass.T_LREAL:
                        //ok, no compile error
                        break;
                    default:
                        _lstCompileErrors.Add(String.Format(Strings.HistogramWrongBaseType_Error, visuElement.ElementName));
                        break;
                }
                #endregion
            }

            StringBuilder errors = new StringBuilder();
            if (_lstCompileErrors.Count > 0)
            {
                
                foreach (String error in _lstCompileErrors)
                {
                    errors.AppendFormat("{{error '{0}' show_compile}}", error);
                }
                return errors.ToString();
            }

            // Clears the cached length, so the next declaration/implementation pair recomputes it
            // from the current element values.
            _cachedArrayEndIndex = -1;

            // pHistogram and pClientData are set before the CASE, so every branch can dereference
            // them.
            return string.Format(
@"
pHistogram := pVisElement;
pClientData := pHistogram^.GetClientData();
{0}
", sb);
        }

        #region CodeGeneration helper stuff

        private IVisualElem5 VisuElem
        {
            get
            {
                // The cast throws InvalidCastException for elements that do not implement
                // IVisualElem5. The helpers below rely on the element check made in the
                // implementation.
                return ((IVisualElem5)this._visuElem);
            }
        }

        /// <summary>
        /// Gets the starting and ending row index position for an array like "PRG.arr[4..4743]".
        /// </summary>
        /// <param name="nFirstRowIndex">Start.</param>
        /// <param name="nLastRowIndex">Ende.</param>
        /// <returns>True if one dimensional array, else false.</returns>
        private bool GetArrayVariableStartEndIndex(out int nFirstRowIndex, out int nLastRowIndex)
        {
            // Both indices default to 0 when their members are missing.
            nFirstRowIndex = 0;
            nLastRowIndex = 0;

            IVisualElemMember predRows = VisuElem.GetVisualElemMember("m_DataArrayType.iStartIndex");
            bool bOneDim = predRows != null;
            // The start member's value must be a boxed Int32. Unboxing any other type throws.
            if (predRows != null)
                nFirstRowIndex = (Int32)predRows.Value;
            predRows = VisuElem.GetVisualElemMember("m_DataArrayType.iEndIndex");
            // Returns true only when both members exist. The start index can still be set when the
            // end member is missing.
            bool bHasRowIndices = bOneDim && predRows != null;
            if (bHasRowIndices)
                nLastRowIndex = (Int32)predRows.Value;
            return bHasRowIndices;
        }

        /// <summary>
        /// Gets the starting and ending column index position for an array like "PRG.arr[4..4743]".
        /// </summary>
        /// <param name="iStartIndex">Start.</param>
        /// <param name="iEndIndex">Ende.</param>
        private void GetArrayVariableSubrangeStartEndIndex(out int iStartIndex, out int iEndIndex)
        {
            iStartIndex = 0;
            iEndIndex = 0;

            IVisualElemMember member = VisuElem.GetVisualElemMember("m_ArraySubRange.iStartIndex");
            // Accepts Int16 or Int32 values. Other types, or a missing member, leave the index at
            // 0.
            if (member != null && member.Value is Int16)
            {
                Int16 iStart;
                iStart = (Int16)member.Value;
                iStartIndex = iStart; 
            }
            else if (member != null && member.Value is Int32)
            {
                iStartIndex = (Int32)member.Value;
            }

            member = VisuElem.GetVisualElemMember("m_ArraySubRange.iEndIndex");
            if (member != null && member.Value is Int16)
            {
                Int16 iEnd;
                iEnd = (Int16)member.Value;
                iEndIndex = iEnd;
            }
            else if (member != null && member.Value is Int32)
            {
                iEndIndex = (Int32)member.Value;
            }
        }

        private bool CheckUseArrayVariableSubrange()
        {
            IVisualElemMember member = VisuElem.GetVisualElemMember("m_ArraySubRange.bSubRange");
            // A missing member means no subrange. A present member must box a bool.
            return member != null && ((bool)member.Value);
        }

        #endregion

        #endregion

        #region overrides

        protected override string TypeGuid
        {
            get { return "96DB6EF0-7924-4c65-912F-5CFFCECFA56E"; }
        }

        #endregion
    }
}
