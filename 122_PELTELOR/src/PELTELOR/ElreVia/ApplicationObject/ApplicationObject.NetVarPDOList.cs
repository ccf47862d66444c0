/*
 * Builds the packets (NetVarPDO) for one send or receive group that shares identical network
 * settings. AddVariable recurses through a variable's type, expanding structs into members, arrays
 * into single elements, and enums, subranges and typedefs into their base types. Each elementary
 * leaf goes into the last packet when packing is enabled and it fits there, and otherwise into a
 * new packet. The method returns the byte total of all leaves, or -1 with stError set; packets
 * created before a failure remain in the list. The shared recursion set holds the struct types on
 * the current descent path.
 */
#define CODE_ANALYSIS

using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.GVLObject;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.ApplicationObject
{
	public class NetVarPDOList
	{
		private readonly bool _bSend;
		private readonly INetVarProperties _nwProps;
		// maximale PDO-Groesse
		private readonly int _nPacketSize;
		private readonly ArrayList _alNetVarPDOList = new ArrayList();
		/// <summary>
		/// The object passed to the constructor is the first entry; AddInvolvedObject appends the
		/// rest, duplicates included.
		/// </summary>
		private readonly ArrayList _alInvolvedNetVarObjects = new ArrayList();

		public NetVarPDOList(NetVarObject nwObject)
		{
			_bSend = nwObject.IsSender;
			_nwProps = nwObject.NetVarProperties;
			INetVarTargetSettings targetSettings = nwObject.NetVarTargetSettings;
			_nPacketSize = targetSettings.GetPackageSize(_nwProps.ProtocolName);
			_alInvolvedNetVarObjects.Add(nwObject);
		}

		public void AddInvolvedObject(NetVarObject nwObject)
		{
			_alInvolvedNetVarObjects.Add(nwObject);
		}

		public ArrayList InvolvedObjects
		{
			get { return _alInvolvedNetVarObjects; }
		}

		public ArrayList PDOs
		{
			get { return _alNetVarPDOList; }
		}

		public INetVarProperties NetVarProperties
		{
			get { return _nwProps; }
		}

		/// <summary>
		/// Appends one comma-joined index string per element of the dimensions from iStartIndex
		/// onward to the prefix stAccess. For example, with prefix "1", lower bounds [1,0], upper
		/// bounds [2,1] and start 1, it adds "1,0" and "1,1".
		/// </summary>
		private void AddDimensions(ArrayList alAccess, string stAccess, int iStartIndex, int[] arLower, int[] arUpper)
		{
			if (iStartIndex > arLower.Length)
			{
				return;
			}

			for (int i = arLower[iStartIndex]; i <= arUpper[iStartIndex]; i++)
			{
				string stSubAccess = stAccess + "," + i.ToString();
				if (iStartIndex == arLower.Length - 1)
				{
					alAccess.Add(stSubAccess);
				}
				else
				{
					AddDimensions(alAccess, stSubAccess, iStartIndex + 1, arLower, arUpper);
				}
			}
		}

		[SuppressMessage(
			"Critical Code Smell",
			"S3776:Cognitive Complexity of methods should not be too high",
			Justification = "Will be fixed with FENVAVEL-91271")]
		public int AddVariable(
			string stVarName,
			IType type,
			IPrecompileScope2 scope,
			ApplicationObject appl,
			IVariable var,
			out string stError,
			HashSet<int> hsRecursionCheck)
		{
			// The contract is that a result of zero or more is the byte size added, and -1 means
			// failure with stError describing it.
			stError = string.Empty;
			if (type == null)
			{
				stError = Helper.I18N("UnknownType", stVarName);
				stError = Helper.I18N("NetVarsError", stError);
				return -1;
			}

			if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0))
			{
				if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 84) ||
				    APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 90))
				{
					if (var != null && var.Address != null && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0))
					{
						stError = Helper.I18N("DirectAdressNotAllowed", var.OrgName);
						stError = Helper.I18N("NetVarsError", stError);
						return -1;
					}
				}
			}

			int iSize = 0;
			switch (type.Class)
			{
				case TypeClass.T_STRUCT:
				{
					// A struct-class type that is not IUserdefType2, or any such type with a null
					// scope, falls through with size 0.
					if (type is IUserdefType2 userType)
					{
						if (scope != null)
						{
							ISignature6 signature = scope.FindSignatureGlobal(userType.NameExpression) as ISignature6;
							if (signature != null)
							{
								// issue #18141:
								// If the netvar manager or communication interface reference a variable in an included library via a GVL, all variable settings inside the GVL
								// becomes invalid during MassPrecompile of the current applicaation, because switching to an included library invalidates the UID of every parameter
								// inside the GVL. In order to get valid parameters for the GVL, its containing variable lists must be searched in the context of the included library.
								// If the above two items are present, the following changes are required:
								// 1.) The precompile scope must be retrieved from the referenced library using the LanguageModelMgr and the *signature.PrecompileId*
								// 2.) The GVL signature must be retrieved from the previously returned scope also using the *signature.PrecompileId*
								if (!string.IsNullOrWhiteSpace(signature.LibraryPath) && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 0))
								{
									// The scope is replaced for this call and all nested calls; if
									// the library context is not found the current scope is kept.
									IPrecompileScope2 libraryScope = GetLibraryContext(signature.LibraryPath)?.CreatePrecompileScope(signature.ObjectGuid) as IPrecompileScope2;
									if (libraryScope != null)
									{
										scope = libraryScope;
									}
								}

								if (signature.POUType == Operator.function_block)
								{
									stError = Helper.I18N("NetVarsError", stVarName);
									stError += Helper.I18N("FunctionBlocksNotAllowed");
									return -1;
								}

								// An enum is sized by the base type taken from its first value's
								// type; an enum with no values, or with a value type that is not
								// IEnumType2, fails.
								if (signature.GetFlag(SignatureFlag.Enum))
								{
									IVariable[] allEnumVars = signature.All;
									if (allEnumVars.Length == 0)
									{
										// Error handling
										stError = Helper.I18N("NetVarsError", stVarName);
										return -1;
									}

									IEnumType2 enumType = allEnumVars[0].Type as IEnumType2;
									if (enumType == null)
									{
										// Error handling
										stError = Helper.I18N("NetVarsError", stVarName);
										return -1;
									}

									iSize = AddVariable(stVarName, enumType.BaseType, scope, appl, null, out stError, hsRecursionCheck);
									if (iSize <= 0)
									{
										return -1;
									}
								}
								else if (signature.GetFlag(SignatureFlag.typedef))
								{
									IVariable[] allTypedefVars = signature.All;
									if (allTypedefVars.Length == 0)
									{
										// Error handling
										stError = Helper.I18N("NetVarsError", stVarName);
										return -1;
									}

									// A typedef is sized as the type of its first entry.
									iSize = AddVariable(stVarName, allTypedefVars[0].Type, scope, appl, null, out stError, hsRecursionCheck);
									if (iSize <= 0)
									{
										return -1;
									}
								}
								else
								{
									if (signature.GetFlag(SignatureFlag.union))
									{
										stError = Helper.I18N("NetVarsError", stVarName);
										stError += Helper.I18N("UnionNotAllowed");
										return -1;
									}

									IVariable[] allStructVars = signature.All;
									// Newer compilers take the member list from the language
									// model's flattened variable set instead of the signature's
									// own members.
									if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 19, 20))
									{
										IVariable[] allStructVarsFlatten = APEnvironment.LanguageModelMgr.GetAllVariables((ISignature2)signature);
										allStructVars = allStructVarsFlatten;
									}

									// type is a derived data type: "struct"
									foreach (IVariable itemVar in allStructVars)
									{
										// A nested struct's precompile id is added before its
										// members are descended into and removed afterwards, so
										// only a type that repeats along one path is rejected.
										// Sibling members of the same struct type are allowed, and
										// so is a struct used twice in parallel.
										int currentNestedTypePrecompileId = -1;
										if (itemVar.Type != null && itemVar.Type.Class == TypeClass.T_STRUCT)
										{
											IUserdefType2 nestedUserType = itemVar.Type as IUserdefType2;
											// The scope is never null here, since the library
											// lookup above keeps the current scope on failure.
											ISignature6 signatureNested = scope.FindSignatureGlobal(nestedUserType.NameExpression) as ISignature6;
											if (signatureNested != null)
											{
												currentNestedTypePrecompileId = signatureNested.PrecompileId;
												if (hsRecursionCheck.Contains(currentNestedTypePrecompileId))
												{
													stError = Helper.I18N("RecursiveDataTypesNotAllowed", stVarName);
													return -1;
												}

												hsRecursionCheck.Add(currentNestedTypePrecompileId);
											}
										}

										int nCurrSize = AddVariable(stVarName + "." + itemVar.Name, itemVar.Type, scope, appl, null, out stError, hsRecursionCheck);
										// Newer compilers accept a zero-size member, while older
										// ones treat zero as a failure.
										if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 18, 0))
										{
											if (nCurrSize < 0)
											{
												return -1;
											}
										}
										else if (nCurrSize <= 0)
										{
											return -1;
										}

										iSize += nCurrSize;
										if (currentNestedTypePrecompileId != -1)
										{
											hsRecursionCheck.Remove(currentNestedTypePrecompileId);
										}
									}
								}
							}
							else
							{
								// An unresolved type yields -1 with this message set.
								stError = Helper.I18N("NetVarTypeNotFound", userType.NameExpression.ToString());
								return -1;
							}
						}
					}
				}

				break;
				// Both bounds of every dimension must resolve to constants with upper ≥ lower, and
				// each element becomes its own leaf. For example, ARRAY[1..2,0..1] yields x[1,0],
				// x[1,1], x[2,0] and x[2,1].
				case TypeClass.T_ARRAY:
				{
					if (!(type is IArrayType arrayType))
					{
						// A type that is array-class but not IArrayType contributes size 0.
						break;
					}

					if (arrayType.Dimensions.Length == 0)
					{
						stError = Helper.I18N("NetVarsError", stVarName);
						return -1;
					}

					int[] lowerBorders = new int[arrayType.Dimensions.Length];
					int[] upperBorders = new int[arrayType.Dimensions.Length];
					for (int j = 0; j < arrayType.Dimensions.Length; j++)
					{
						IExpression2 exprDim = arrayType.Dimensions[j].LowerBorder as IExpression2;

						if (!NetVarLanguageModel.ResolveLiteralExpression(exprDim, scope, out int nValue))
						{
							stError = Helper.I18N("NetVarsError", exprDim);
							stError += Helper.I18N("NotAllowed") + ". ";
							stError += Helper.I18N("LiteralOrConstantExpected") + ".";
							return -1;
						}

						lowerBorders[j] = nValue;

						IExpression2 exprDim2 = arrayType.Dimensions[j].UpperBorder as IExpression2;

						if (!NetVarLanguageModel.ResolveLiteralExpression(exprDim2, scope, out int nValue2))
						{
							stError = Helper.I18N("NetVarsError", exprDim2);
							stError += Helper.I18N("NotAllowed") + ". ";
							stError += Helper.I18N("LiteralOrConstantExpected") + ".";
							return -1;
						}

						if (nValue2 < nValue)
						{
							stError = Helper.I18N("NetVarsError", stVarName);
							return -1;
						}

						upperBorders[j] = nValue2;
					}

					ArrayList alAccess = new ArrayList();
					for (int i = lowerBorders[0]; i <= upperBorders[0]; i++)
					{
						string stAccess = i.ToString();
						if (arrayType.Dimensions.Length > 1)
						{
							AddDimensions(alAccess, stAccess, 1, lowerBorders, upperBorders);
						}
						else
						{
							alAccess.Add(stAccess);
						}
					}

					for (int i = 0; i < alAccess.Count; i++)
					{
						int nCurrSize = AddVariable(stVarName + "[" + alAccess[i] + "]", arrayType.Base, scope, appl, null, out stError, hsRecursionCheck);
						// Every element must add a positive size; a zero-size element fails the
						// whole array.
						if (nCurrSize <= 0)
						{
							return -1;
						}

						iSize += nCurrSize;
					}

					break;
				}
				case TypeClass.T_SUBRANGE:
				{
					// type is a derived data type: subrange
					if (!(type is ISubrangeType2 subrangeType))
					{
						// Error handling
						stError = Helper.I18N("NetVarsError", stVarName);
						stError += Helper.I18N("SubrangeTypesNotAllowed");
						return -1;
					}

					iSize = AddVariable(stVarName, subrangeType.BaseType, scope, appl, null, out stError, hsRecursionCheck);
					if (iSize <= 0)
					{
						return -1;
					}

					break;
				}
				case TypeClass.T_REFERENCE:
					stError = Helper.I18N("NetVarsError", stVarName);
					stError += Helper.I18N("ReferencesNotAllowed");
					return -1;
				// Elementary types end the recursion and are the only place where packets are
				// created or filled.
				default:
				{
					if (_nwProps.PackVariables && _alNetVarPDOList.Count > 0)
					{
						// Packoption is set: try to put a variable into a PDO already created (put into last PDO)
						iSize = (_alNetVarPDOList[_alNetVarPDOList.Count - 1] as NetVarPDO).AddVariable(stVarName, type, scope, out string stRet);
						// A positive size means the leaf fit into the last packet. A non-positive
						// size with an empty message means it did not fit, and execution falls
						// through to create a new packet.
						if (iSize > 0)
						{
							// Variable was added successfully
							break;
						}

						if (!string.IsNullOrEmpty(stRet))
						{
							// Error handling
							stError = stRet;
							return -1;
						}
					}

					// Packing variables not possible so create new PDO
					int iNewPDOIndex = _alNetVarPDOList.Count;
					NetVarPDO pdo = new NetVarPDO(_bSend, int.Parse(_nwProps.ListIdentifier), iNewPDOIndex, _nwProps, _nPacketSize);
					iSize = pdo.AddVariable(stVarName, type, scope, out string msg);
					if (iSize <= 0)
					{
						// Error handling
						stError = msg;
						return -1;
					}

					_alNetVarPDOList.Add(pdo);
				}

				break;
			}

			return iSize;
		}

		/// <summary>
		/// Returns the first loaded precompile context whose library path matches exactly, or null
		/// when there is none or it is not an IPreCompileContext9.
		/// </summary>
		private IPreCompileContext9 GetLibraryContext(string stLibraryPath)
		{
			foreach (IPreCompileContext catched in APEnvironment.LanguageModelMgr.AllPreCompileContexts(false, true))
			{
				if (catched.LibraryPath == stLibraryPath)
				{
					return catched as IPreCompileContext9;
				}
			}

			return null;
		}

		/// <summary>
		/// NetVarManager.AddObject uses this to decide whether a new object joins this packet
		/// group.
		/// </summary>
		public bool HasEqualSettings(INetVarProperties nwProps)
		{
			return _nwProps.HasEqualSettings(nwProps);
		}

		/// <summary>
		/// The identifier is parsed on every read, and a non-numeric value throws.
		/// </summary>
		public int ListIdentifier
		{
			get { return int.Parse(_nwProps.ListIdentifier); }
		}
	}
}
