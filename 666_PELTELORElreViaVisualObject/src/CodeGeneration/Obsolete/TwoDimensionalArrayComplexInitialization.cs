/*
 * Generates ST source for a function block that initializes and monitors an array bound to a
 * visual element. Initialize reads the element's members to get the bound variable name, the
 * analyzer path and the array description. GenerateInitFbDeclaration declares the block with its
 * base type member and its address array. The two initialize methods then produce a method whose
 * body is a CASE on the call type, with branches built by the private statement builders. Each
 * step reads state set by the earlier one, so calls must follow this order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;




namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete  
{
	#region TwoDimensionalArrayComplexInitialization//------------------------------------------------
	
	//--------------------------------------------------------------------
	[TypeGuid("{F73CFE3C-F156-4A05-A02C-7A48C3C1E0E9}")]
	public class TwoDimensionalArrayComplexInitialization : VisualElem.IComplexElementInitializationProvider
	{
		#region private members

		private List<string> _lstCompileErrors = new List<string>();
		/// <summary>
		/// Holds the value of the member named by initData, not the name itself. It is used in the
		/// hastype check and the mismatch message, and stays empty if that member or its value is
		/// missing.
		/// </summary>
		private string _stVariableName = string.Empty;

		private string _stFbName;
		private VisualElem.IVisualElem _visuElem;

		/// <summary>
		/// Set by GenerateInitFbDeclaration to m_iBaseType or m_aiBaseType and later used in the
		/// ADR assigned to pBaseType. The declaration must therefore be generated before the
		/// implementation.
		/// </summary>
		private string _stBaseTypeMember;

		/// <summary>
		/// Prefix placed directly in front of member names such as diLowerBoundX after
		/// "pVisuElement^.". It is empty when initData contains no dot, and an empty prefix
		/// suppresses all initialization statements.
		/// </summary>
		private string _stCompletePathVisuFbAnalyzeTwoDimensionalArray;

		private VisualElem.IArrayVariableDescription _arrayVariableDescription;
		private ILibraryIdentifiers _identifiers;
		/// <summary>
		/// Member name appended to the initData path to locate the array description.
		/// </summary>
		internal static readonly string ARRAY_TYPE_MEMBER = "m_DataArrayType";

		/// <summary>
		/// The numeric values are written as CASE labels and compared against m_iCallType in the
		/// generated code.
		/// </summary>
		private enum EArrayComplexElementCallType : short
		{
			UNDEFINED = 0,
			INITIALIZE = 1,
			ENABLE_MONITORING = 2,
			MONITOR_SUBRANGE = 3,
			GET_VALUE_AS_STRING = 4,
			GET_VALUE_AS_REAL = 5,
			GET_VALUE = 6,
			SET_VALUE_AS_REAL = 7,
			SET_VALUE = 8,
			CONVERT_TO_STRING = 9,
		}

		#endregion private members

		#region overriden methods

		public void Initialize(IMetaObject moVisu, IVisualElem elem, object initData, string stFbName, bool bImplicit)
		{
			System.Diagnostics.Debug.Assert(moVisu != null);
			System.Diagnostics.Debug.Assert(elem != null);
			System.Diagnostics.Debug.Assert(stFbName != null);
			_stFbName = stFbName;

			_visuElem = elem;

			//input parameter: variable name of initialization structure
			if (initData != null && initData is string)
			{
				string stVariableName = (string)initData;
                IVisualElemMember xVisualElemMember = elem.GetVisualElemMember(stVariableName);
                if (xVisualElemMember != null &&
                    xVisualElemMember.Value != null)
                {
                    _stVariableName = xVisualElemMember.Value as string;
                }

				// Drops the last path segment, so "a.b.c" gives "a.b". A name like "fb..c" gives
				// "fb.", which is rewritten below to "fb^." so that the prefix dereferences a
				// pointer.
				string[] astrParts = stVariableName.Split('.');
				_stCompletePathVisuFbAnalyzeTwoDimensionalArray = string.Join(".", astrParts, 0, astrParts.Length - 1);
				if (_stCompletePathVisuFbAnalyzeTwoDimensionalArray.EndsWith("."))
				{
					_stCompletePathVisuFbAnalyzeTwoDimensionalArray = _stCompletePathVisuFbAnalyzeTwoDimensionalArray.Substring(0, _stCompletePathVisuFbAnalyzeTwoDimensionalArray.Length - 1) + "^.";
				}

				// The array description lives in a member under the full initData name, for
				// example "a.b.c.m_DataArrayType".
				stVariableName = string.Format("{0}.{1}", stVariableName, ARRAY_TYPE_MEMBER);
				IVisualElemMember visuElemMember = elem.GetVisualElemMember(stVariableName);
				if (visuElemMember != null && visuElemMember.Value != null)
				{
					_arrayVariableDescription = visuElemMember.Value as IArrayVariableDescription;
				}
			}
			// Library identifiers supply the type, interface and function names used in every
			// generated text.
			_identifiers = LibraryIdentifiersFactory.CreateLibraryIdentifiers(moVisu);
		}

		public string GenerateInitFbDeclaration()
		{
			// Without an array description, this emits an INT base type with value 29 and a
			// one-element aAddresses array.
			string baseType = "INT";
			string baseTypeValue = System.Convert.ToString(29);
			_stBaseTypeMember = "m_iBaseType";
			int variableCount = 1;

			if (_arrayVariableDescription != null)
			{
				// aAddresses gets one entry per column, so ColumnCount 3 declares ARRAY [0..2].
				variableCount = _arrayVariableDescription.ColumnCount;
				TypeClass[] ACBaseTypes = _arrayVariableDescription.ColumnTypes;
				switch (_arrayVariableDescription.ArrayType)
				{
					case VisualElem.EArrayType.TwoDimensional:
					case VisualElem.EArrayType.Variable:
					case VisualElem.EArrayType.OneDimensional:
						{
							if (ACBaseTypes != null && 0 < ACBaseTypes.Length)
							{
								// For these array kinds, only the first column type is stored, as
								// a single INT.
								baseTypeValue = System.Convert.ToString((int)ACBaseTypes[0]);
							}
						}
						break;
					case VisualElem.EArrayType.ArrayOfStruct:
						{
							if (ACBaseTypes != null && 0 < ACBaseTypes.Length)
							{
								// One INT is declared per column type. Example: three types whose
								// integer values are 4, 7 and 2 give ARRAY [0..2] OF INT
								// initialized to [4,7,2].
								baseType = string.Format("ARRAY [0..{0}] OF INT", ACBaseTypes.Length - 1);
								StringBuilder sb = new StringBuilder();
								for (int i = 0; i < ACBaseTypes.Length; i++)
								{
									if (0 < i)
									{
										sb.Append(",");
									}
									sb.Append((int)ACBaseTypes[i]);
								}
								baseTypeValue = string.Format("[{0}]", sb.ToString());
							}
							// This name is set even when there are no column types. In that case
							// the member stays an INT with value 29, but under m_aiBaseType.
							_stBaseTypeMember = "m_aiBaseType";
						}
						break;
				}
			}
            string structInitFbDeclaration = string.Format("{{implicit}}FUNCTION_BLOCK {0} EXTENDS {1} IMPLEMENTS {2}\r\nVAR\r\n    {3} : {4} := {5};\r\n    aAddresses\t: ARRAY [0..{6}] OF {7};\r\nEND_VAR\r\n",
								_stFbName, _identifiers.Visu_FbComplexElementCallBase, _identifiers.Interfaces.IComplexElementCall,
								_stBaseTypeMember, baseType, baseTypeValue, variableCount - 1, _identifiers.VisuStructArrayAddresses);

			return structInitFbDeclaration;
		}

		public string GenerateInitFbInitializeDeclaration(string stMethodName, bool bImplicit)
		{
			// The dwFlags input uses __XWORD unless CompilerVersions.GE_V35_5 is false, in which
			// case it uses DWORD. The locals declared here are the ones the generated
			// implementation relies on.
			string sFlagsType = "__XWORD";
			if (!CompilerVersions.GE_V35_5)
				sFlagsType = "DWORD";
			string structInitFbInitializeDecl = string.Format("METHOD {0} : BOOL\r\n\r\nVAR_INPUT\r\n      pVisElement : POINTER TO BYTE;\r\n      parentVis : {1};\r\n      dwFlags : {5};\r\nEND_VAR\r\nVAR\r\n    pVisuElement : POINTER TO {2};\r\n    pElementCallParam : POINTER TO {3};\r\n    xUnregister : BOOL;\r\n    diIndex : DINT;\r\n    sVariable : STRING;\r\n    pVisuFbAnalyzeTwoDimensionalArray : POINTER TO {4};\r\nEND_VAR\r\n",
									stMethodName,
									_identifiers.Interfaces.IVisualization, 
									_visuElem.TypeName,
									_identifiers.VisuStructTwoDimensionalArrayElementCallParam,
									_identifiers.VisuFbAnalyzeTwoDimensionalArray,
									sFlagsType);

			return structInitFbInitializeDecl;
		}

		public string GenerateInitFbInitializeImplementation(string stMethodName, bool bImplicit)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("pVisuElement := pVisElement;");
			// The generated code treats dwFlags as the pointer to the call parameter structure. It
			// dereferences that pointer to read the analyzer pointer and the call type.
			sb.AppendLine("pElementCallParam := dwFlags;");
			sb.AppendLine("pVisuFbAnalyzeTwoDimensionalArray := pElementCallParam^.m_pVisuFbAnalyzeTwoDimensionalArray;");
			// Only INITIALIZE (1) and ENABLE_MONITORING (2) get branches. Any other call type
			// matches no label, and the generated method then does nothing inside the CASE.
			sb.AppendLine("CASE pElementCallParam^.m_iCallType OF");
			sb.Append((short)EArrayComplexElementCallType.INITIALIZE).AppendLine(":");
			// Must run before the error check below, because building these statements is what
			// adds compile errors.
			sb.Append(CreateInitializationStatements());
			sb.Append((short)EArrayComplexElementCallType.ENABLE_MONITORING).AppendLine(":");
			sb.Append(CreateEnableMonitoringStatements());

			sb.AppendLine("END_CASE");

			StringBuilder sbStructInitFbInitializeImpl = new StringBuilder();
			if (_lstCompileErrors.Count > 0)
			{
				foreach (string errText in _lstCompileErrors)
				{
					sbStructInitFbInitializeImpl.AppendFormat("{{error '{0}' show_compile}}", errText);
				}
				return sbStructInitFbInitializeImpl.ToString();
			}

			string structInitFbInitializeImpl = sb.ToString();

			return structInitFbInitializeImpl;
		}

		#endregion overriden methods

		#region private functionality

		//--------------------------------------------------------------------
		private string CreateInitializationStatements()
		{
			StringBuilder sb = new StringBuilder(); 
			// Skipped entirely, adding no statements and no errors, when there is no array
			// description or no analyzer path.
			if (_arrayVariableDescription != null && !string.IsNullOrEmpty(_stCompletePathVisuFbAnalyzeTwoDimensionalArray))
			{
				string stPath = string.Format("pVisuElement^.{0}", _stCompletePathVisuFbAnalyzeTwoDimensionalArray);
				// X bounds come from the columns and Y bounds from the rows. Example:
				// FirstColumnIndex 1 with ColumnCount 3 gives 1..3; FirstRowIndex 0 with RowCount
				// 10 gives 0..9.
				sb.AppendLine(string.Format("{0}diLowerBoundX := {1};", stPath, _arrayVariableDescription.FirstColumnIndex));
				sb.AppendLine(string.Format("{0}diUpperBoundX := {1};", stPath, _arrayVariableDescription.FirstColumnIndex + _arrayVariableDescription.ColumnCount - 1));
				sb.AppendLine(string.Format("{0}diLowerBoundY := {1};", stPath, _arrayVariableDescription.FirstRowIndex));
				sb.AppendLine(string.Format("{0}diUpperBoundY := {1};", stPath, _arrayVariableDescription.FirstRowIndex + _arrayVariableDescription.RowCount - 1));

				string stArrayType = null;
				switch (_arrayVariableDescription.ArrayType)
				{
					case VisualElem.EArrayType.OneDimensional:
						stArrayType = "ONE_DIMENSIONAL";
						break;
					case VisualElem.EArrayType.TwoDimensional:
						stArrayType = "TWO_DIMENSIONAL";
						break;
					case VisualElem.EArrayType.ArrayOfStruct:
						stArrayType = "ARRAY_OF_STRUCT";
						break;
					case VisualElem.EArrayType.Variable:
						stArrayType = "VARIABLE";
						break;
				}
				// An array type outside the four handled kinds records a compile error instead of
				// emitting the eArrayType assignment. The element is cast to IVisualElem5 to get
				// its name for the message.
				if (string.IsNullOrEmpty(stArrayType))
				{
					VisualElem.IVisualElem5 visuElem5 = _visuElem as VisualElem.IVisualElem5;
					_lstCompileErrors.Add(string.Format(Strings.InvalidArrayType_Error, visuElem5.ElementName, _arrayVariableDescription.DataArrayType));
				}
				else
				{
					sb.AppendLine(string.Format("{0}eArrayType := {1}.{2};", stPath, _identifiers.VisuEnumArrayType, stArrayType));
				}
				// Uses the base type member name chosen earlier by GenerateInitFbDeclaration.
				sb.AppendLine(string.Format("{0}pBaseType := ADR({1});", stPath, _stBaseTypeMember));
				sb.AppendLine(string.Format("{0}paAddresses := ADR(aAddresses);", stPath));
				AddAddressesForColumnDataCells(sb, _arrayVariableDescription);


				IArrayBoundDescription[] bounds = _arrayVariableDescription.ArrayBounds;
				// Builds a compile-time condition: the error below is raised when the bound
				// variable does not have the described array type, or when a checked bound is not
				// the recorded constant.
				sb.AppendFormat("{{IF NOT (hastype(variable:{0}, {1})", _stVariableName, _arrayVariableDescription.DataArrayType);
				if (bounds != null)
				{
					for (int i = 0; i < bounds.Length; i++)
					{
						// On GE_V35_14 profiles, bounds flagged IsVariableBound are skipped, while
						// bounds that do not implement IArrayBoundDescription2 are still checked.
						// Older profiles check every bound.
						if (VisualizationProfileVersions.GE_V35_14)
						{
							IArrayBoundDescription2 arrayBoundDescription2 = bounds[i] as IArrayBoundDescription2;
							if (null == arrayBoundDescription2 || false == arrayBoundDescription2.IsVariableBound)
							{
								sb.AppendFormat(" AND hasconstantvalue({0},{1})", bounds[i].BoundIdentifier, bounds[i].BoundValue);
							}
						}
						else
						{
							sb.AppendFormat(" AND hasconstantvalue({0},{1})", bounds[i].BoundIdentifier, bounds[i].BoundValue);
						}
					}
				}
				sb.AppendLine(")}");

				//compose error message
				string compileError = string.Format(Strings.ArrayTypeMismatch_Error, _stVariableName, _visuElem.InstanceName);

				// The message names the bound variable and the element instance and is shown at
				// compile time.
				sb.AppendFormat("{{error '{0}' show_compile}}", compileError);
				sb.AppendLine();
				sb.AppendLine("{END_IF}");
			}
			return sb.ToString();
		}

		//--------------------------------------------------------------------
		private void AddAddressesForColumnDataCells(StringBuilder sb, IArrayVariableDescription arrayVariableDescription)
		{
			// Address assignments are emitted only when there are exactly ColumnCount column
			// names; otherwise none are written.
			string[] columleNames = arrayVariableDescription.ColumnNames; 

			string firstRowIndex = System.Convert.ToString(arrayVariableDescription.FirstRowIndex);
			string secondRowIndex = firstRowIndex;
			// The second cell falls back to the first row when there is only one row. Example:
			// FirstRowIndex 1 with RowCount 5 gives rows 1 and 2; with RowCount 1 it gives rows 1
			// and 1.
			if (1 < arrayVariableDescription.RowCount)
			{
				secondRowIndex = System.Convert.ToString(arrayVariableDescription.FirstRowIndex+1);
			}

			if (columleNames != null && columleNames.Length == arrayVariableDescription.ColumnCount)
			{
				for (int i = 0; i < arrayVariableDescription.ColumnCount; i++)
				{
					// Each column name is passed with the token INDEX and the row index to
					// ReplaceTokenInString. The returned cell expression is the one whose address
					// is taken.
					string columnElement = APEnvironment.SharedTableComplexElementDelegate.ReplaceTokenInString(columleNames[i], "INDEX", firstRowIndex);

					sb.AppendLine(string.Format("aAddresses[{0}].m_pFirstCellData := ADR({1});", i, columnElement));
					
					columnElement = APEnvironment.SharedTableComplexElementDelegate.ReplaceTokenInString(columleNames[i], "INDEX", secondRowIndex); 

					sb.AppendLine(string.Format("aAddresses[{0}].m_pSecondCellData := ADR({1});", i, columnElement));
				}
			}
		}

		//--------------------------------------------------------------------
		private string CreateEnableMonitoringStatements()
		{
			StringBuilder sb = new StringBuilder();

			// The output is wrapped in {implicit on}/{implicit off} and compiled only when the
			// internal GVL defines g_DataServer. Registrations are bracketed by
			// BeginDataConfiguration and EndDataConfiguration.
			sb.AppendLine("{implicit on}");
			sb.AppendLine(string.Format("{{IF defined(variable:{0}.g_DataServer)}}", Common.GVL_DATASERVERINTERN));
			sb.AppendLine(string.Format("{0}.g_DataServer.BeginDataConfiguration(TRUE);", Common.GVL_DATASERVERINTERN));
			// The same loop either registers or unregisters, depending on m_xEnableMonitoring.
			sb.AppendLine("xUnregister := NOT pElementCallParam^.m_xEnableMonitoring;");

			if (_arrayVariableDescription != null)
			{
				// Rows from m_diYIndexFrom to m_diYIndexTo are iterated at runtime. For each row
				// and column, the analyzer builds the cell's variable name and passes its address
				// to the data server activation function.
				sb.AppendLine("FOR diIndex := pElementCallParam^.m_diYIndexFrom TO pElementCallParam^.m_diYIndexTo DO");

				// ATTENTION: the number of columns of the variable and the cells is equal.
				string[] columnNames = _arrayVariableDescription.ColumnNames;
				for (int i = 0; i < _arrayVariableDescription.ColumnCount; i++)
				{
					string stElementCell = string.Format("sVariable := pVisuFbAnalyzeTwoDimensionalArray^.prvReplaceRowIndex('{0}', diIndex);", columnNames[i]);
					sb.AppendLine(stElementCell);
					sb.AppendLine(string.Format("{0}(ADR(sVariable), xUnregister);", _identifiers.Visu_FctActivateDataServerVar));
				}

				sb.AppendLine("END_FOR");
			}
			sb.AppendLine(string.Format("{0}.g_DataServer.EndDataConfiguration();", Common.GVL_DATASERVERINTERN));
			sb.AppendLine("{END_IF}");

			sb.AppendLine("{implicit off}");
			return sb.ToString();
		}

		#endregion private functionality

    }
		#endregion TwoDimensionalArrayComplexInitialization//----------------------------------------------
}
