/*
 * Describes one data type of a symbol configuration and emits the IEC text that declares and
 * initialises its type descriptor under __Symbols. Callers first run AddTypeNodes, which fixes the
 * node's byte size and recursively registers nodes for array bases, struct members and reference
 * bases in a shared dictionary and list, both keyed by GetVariableName. CalculateBitFieldNodeSize
 * then walks the same dictionary to find packed or bit-holding layouts. AddDeclarations or
 * AddGvlEntries emit the declarations, and AddInitcode writes the assignments, updates the size
 * fields and reads sibling nodes from the dictionary. The library version is a static field, so
 * the latest constructor or SetLibVersion call decides the version checks of every node and of the
 * static name builder.
 */
namespace PELTELOR.ElreVia.SymbolConfigObject.Legacy
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.Diagnostics.CodeAnalysis;

	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.Utilities;




	/// <summary>
	/// Instances are mutable. The size fields start at zero, are filled by AddTypeNodes and are
	/// overwritten again by AddInitcode, so what they hold depends on which of these calls has
	/// already run.
	/// </summary>
	internal sealed class SymbolTypeNode
	{
		/// <summary>
		/// Joins VariableName to suffixes such as Components, Values and PropertyInfo, and
		/// separates the parts of the property-info variable name.
		/// </summary>
		private const string NAME_SEPARATOR = "_";

		private static Version _libVersion = null;
		/// <summary>
		/// Byte size emitted as _dwSize. AddTypeNodes sets it from the compiled size and may
		/// enlarge it for reference members; AddInitcode may overwrite it, for example with 1 for
		/// bits or with element count times base size for arrays.
		/// </summary>
		private int _size = 0;
		/// <summary>
		/// Stays zero until AddInitcode has handled this node.
		/// </summary>
		private int _nativesize = 0;
		/// <summary>
		/// Emitted as _dwSwapSize. Also stays zero until AddInitcode has run.
		/// </summary>
		private int _swapsize = 0;
		/// <summary>
		/// Holds the last value the BitOffset getter computed or the setter stored.
		/// </summary>
		private int _bitoffset = 0;
		/// <summary>
		/// Set only by CalculateBitFieldNodeSize. It is read through BitFieldSize, which ignores it
		/// unless it is needed and larger than Size.
		/// </summary>
		private int _bitFieldSize = 0;
		private bool _bitFieldSizeNeeded = false;
		/// <summary>
		/// Set on entry to CalculateBitFieldNodeSize, so other nodes can tell that this one has
		/// already been processed.
		/// </summary>
		private bool _bitFieldSizeCalculated = false;

		/// <summary>
		/// These four overrides win over the values computed from _type when they are non-null.
		/// Only the compact-reference node built in AddTypeNodes sets them, through an object
		/// initializer.
		/// </summary>
		private string _stTypeClass = null;
		private string _stIecTypeClass = null;
		private string _stVariableName = null;
		private string _stTypeId = null;

		private ICompiledType _type = null;
		private IVariable2 _variable = null;
		/// <summary>
		/// Some members use this stored scope and others use a scope parameter, so both must
		/// describe the same project.
		/// </summary>
		private readonly IScope _scope;
		private readonly bool _bSupportOPCUA;
		private Operator _pouClass;



		/// <summary>
		/// A null version is replaced by a fixed default. Either way the shared static version is
		/// overwritten, which also affects nodes created earlier.
		/// </summary>
		internal SymbolTypeNode(Version libVersion, IScope scope, bool bSupportOPCUA)
		{
			_libVersion = libVersion;

			if (_libVersion == null)
			{
				_libVersion = new Version("3.2.2.0");
			}

			_scope = scope;
			_bSupportOPCUA = bSupportOPCUA;
		}



		internal Operator POUClass { get { return _pouClass; } set { _pouClass = value; } }
		internal ICompiledType Type { get { return _type; } set { _type = value; } }
		internal IVariable2 Variable { set { _variable = value; } }



		/// <summary>
		/// Null when no variable has been assigned; otherwise the variable's address, which may
		/// itself be null.
		/// </summary>
		internal IDirectVariable DirectVariable
		{
			get
			{
				if (_variable == null)
				{
					return null;
				}

				return _variable.Address;
			}
		}

		/// <summary>
		/// Unless an override was stored, the name is recomputed from type, variable and scope on
		/// every read, so it follows later changes to the static version.
		/// </summary>
		internal string VariableName
		{
			get
			{
				if (_stVariableName != null)
				{
					return _stVariableName;
				}

				return GetVariableName(_type, _variable, _scope);
			}

			private set
			{
				_stVariableName = value;
			}
		}



		/// <summary>
		/// Prefixes the node name with the __Symbols namespace; a node named T_INT becomes
		/// __Symbols.T_INT, the form used on the left of every init assignment.
		/// </summary>
		internal string QualifiedVariableName
		{
			get
			{
				return string.Format("__Symbols.{0}", VariableName);
			}
		}



		internal int Size
		{
			get
			{
				return _size;
			}
		}



		/// <summary>
		/// Falls back to Size unless a bit-field size is needed and exceeds it. For example, Size 4
		/// with a computed bit-field size of 6 yields 6, and with 3 it yields 4.
		/// </summary>
		internal int BitFieldSize
		{
			get
			{
				if (!BitFieldSizeNeeded || _bitFieldSize <= Size)
				{
					return Size;
				}

				return _bitFieldSize;
			}
		}



		internal bool BitFieldSizeNeeded
		{
			get
			{
				return _bitFieldSizeNeeded;
			}
		}



		private bool BitFieldSizeCalculated
		{
			get
			{
				return _bitFieldSizeCalculated;
			}
		}



		internal int NativeSize
		{
			get
			{
				return _nativesize;
			}
		}



		internal int SwapSize
		{
			get
			{
				return _swapsize;
			}
		}



		/// <summary>
		/// Recomputed on each read. With a direct address, the offset is the last address component
		/// modulo 8; for a BIT type it is the bit number of the variable's data location, which
		/// takes precedence. Otherwise the last stored value is returned.
		/// </summary>
		internal int BitOffset
		{
			get
			{
				IDirectVariable var = DirectVariable;

				if (var != null)
				{
					// For example, a last address component of 13 gives bit offset 5.
					_bitoffset = var.Components[var.Components.Length - 1] % 8;
				}

				//BIT-Variable
				if (_type != null && _type.Class == TypeClass.BIT)
				{
					// The BIT case assumes a variable has been assigned; the cast reads its data
					// location.
					_bitoffset = ((IVariable)_variable).DataLocation.BitNr;
				}

				return _bitoffset;
			}

			set
			{
				_bitoffset = value;
			}
		}



		/// <summary>
		/// Order of choice: the stored override, "Bit" for a node without a type, and otherwise the
		/// name of the type class.
		/// </summary>
		internal string TypeClassString
		{
			get
			{
				if (_stTypeClass != null)
				{
					return _stTypeClass;
				}

				if (_type == null)
				{
					return "Bit";
				}

				return _type.Class.ToString();
			}

			private set
			{
				_stTypeClass = value;
			}
		}



		/// <summary>
		/// Returns the IEC type text for this node. Order of choice: the stored override, "BIT"
		/// without a type, the array type text, the original-case enum name under OPC UA from
		/// s_version3550 on, and "REFERENCE TO" plus the type from s_version35350 on.
		/// </summary>
		internal string GetTypeIecString(IScope scope)
		{
			if (_stIecTypeClass != null)
				return _stIecTypeClass;

			if (_type == null)
			{
				return "BIT";
			}

			if (_type.Class == TypeClass.ARRAY)
			{
				return SymbolConfigObject.GetArrayType(_type, scope);
			}

			// Looks for a signature whose name equals the type text and returns its OrgName, which
			// is the spelling the user wrote.
			if (SupportOPCUA && _libVersion >= Constants.s_version3550  &&  _type.Class == TypeClass.ENUM)
			{
				try
				{
					var typeName = _type.ToString();
					var signatures = scope.FindSignature(typeName);
					if (signatures != null)
					{
						foreach (var sign in signatures)
						{
							if (typeName == sign.Name)
							{
								return sign.OrgName;
							}
						}
					}
				}
				catch { }
			}
			else if (_libVersion >= Constants.s_version35350 && _type.Class == TypeClass.REF)
			{
				// Reached only when the OPC UA enum condition above is false.
				return "REFERENCE TO " + _type?.ToString();
			}

			// Also reached for an OPC UA enum whose signature lookup finds no matching name or
			// throws, because the lookup exception is swallowed.
			return _type.ToString();
		}



		private string TypeIecString
		{
			set
			{
				_stIecTypeClass = value;
			}
		}



		/// <summary>
		/// The descriptor type name used in declarations; see GetVariableType.
		/// </summary>
		private string VariableType
		{
			get
			{
				return GetVariableType(_type);
			}
		}


		/// <summary>
		/// Maps a type class to the TypeClass enumerator name of the access library. Any class not
		/// listed throws InvalidOperationException.
		/// </summary>
		private string GetIecTypeClass(TypeClass tc)
		{
			string returnValue;

			switch (tc)
			{
				case TypeClass.BIT:
					returnValue = "TYPE_BIT";
					break;

				case TypeClass.BOOL:
					returnValue = "TYPE_BOOL";
					break;

				case TypeClass.BYTE:
				case TypeClass.WORD:
				case TypeClass.DWORD:
				case TypeClass.LWORD:
				case TypeClass.SINT:
				case TypeClass.INT:
				case TypeClass.DINT:
				case TypeClass.LINT:
				case TypeClass.USINT:
				case TypeClass.UINT:
				case TypeClass.UDINT:
				case TypeClass.ULINT:
				case TypeClass.REAL:
				case TypeClass.LREAL:
				case TypeClass.STRING:
				case TypeClass.WSTRING:
				case TypeClass.TIME:
				case TypeClass.DATE:
				case TypeClass.LTIME:
					// The enumerator is "TYPE_" plus the upper-cased class name; for example,
					// LREAL gives TYPE_LREAL.
					returnValue = "TYPE_" + tc.ToString().ToUpperInvariant();
					break;

				case TypeClass.SUBRANGE:
				case TypeClass.ENUM:
					// Uses this node's own base type, not a base type of tc, so subranges and
					// enums report the class of the type they are built on.
					returnValue = GetIecTypeClass(_type.BaseType.Class);
					break;

				case TypeClass.DATEANDTIME:
					returnValue = "TYPE_DATEANDTIME";
					break;

				case TypeClass.TIMEOFDAY:
					returnValue = "TYPE_TIMEOFDAY";
					break;

				case TypeClass.STRUCT:
					returnValue = "TYPE_USERDEF";
					break;

				case TypeClass.REF:
					// A reference is described as TYPE_REFERENCE from s_version35350 on, and as
					// TYPE_POINTER before that.
					if (_libVersion >= Constants.s_version35350)
					{
						returnValue = "TYPE_REFERENCE";
					}
					else
					{
						returnValue = "TYPE_POINTER";
					}
					break;

				case TypeClass.POINTER:
					returnValue = "TYPE_POINTER";
					break;

				case TypeClass.ARRAY:
					returnValue = "TYPE_ARRAY";
					break;

				default:
					throw new InvalidOperationException("Invalid type class");
			}


			return returnValue;
		}



		/// <summary>
		/// Fully qualified TypeClass enumerator for the _typeClass assignment. A stored override is
		/// only the enumerator name and gets the same prefix; a node without a type is TYPE_BIT.
		/// </summary>
		private string TypeId
		{
			get
			{
				if (_stTypeId != null)
				{
					return "IecVarAccessLibrary.IBaseLibrary.TypeClass." + _stTypeId;
				}

				string type;

				if (_type == null)
				{
					type = "TYPE_BIT";
				}

				else
				{
					type = GetIecTypeClass(_type.Class);
				}

				return "IecVarAccessLibrary.IBaseLibrary.TypeClass." + type;
			}

			set
			{
				_stTypeId = value;
			}
		}




		/// <summary>
		/// Returns the current _size, so it is meaningful only after AddTypeNodes, or an earlier
		/// AddInitcode branch, has set it.
		/// </summary>
		private int DetermineSize()
		{
			return Size;
		}


		/// <summary>
		/// Requires a non-null _type. Bool, bit, string, array and struct nodes have swap size 0,
		/// WSTRING has 2, and any other class swaps its whole size; for example, an INT of size 2
		/// gives 2.
		/// </summary>
		private int DetermineSwapSize()
		{
			switch (_type.Class)
			{
				default:
					return DetermineSize();

				case TypeClass.BOOL:
				case TypeClass.BIT:
				case TypeClass.STRING:
				case TypeClass.ARRAY:
				case TypeClass.STRUCT:
					return 0;

				case TypeClass.WSTRING:
					return 2;
			}
		}



		/// <summary>
		/// Forwards with no list for global property nodes.
		/// </summary>
		internal void AddTypeNodes(LegacyLanguageModelGenerator generator, ICompileContext comcon, IScope scope, SymbolConfigSignatureTable signsTable, LDictionary<string, SymbolTypeNode> dictTypes, IList<SymbolTypeNode> types, LDictionary<string, SymbolPathEntry> toplevelVars2Entry, bool bVarStaticAllowed)
		{
			AddTypeNodes( generator, comcon,  scope,  signsTable,  dictTypes, types, toplevelVars2Entry, null, bVarStaticAllowed );
		}

		internal void AddTypeNodes(LegacyLanguageModelGenerator generator, ICompileContext comcon, IScope scope, SymbolConfigSignatureTable signsTable, LDictionary<string, SymbolTypeNode> dictTypes, IList<SymbolTypeNode> types, LDictionary<string, SymbolPathEntry> toplevelVars2Entry, IList<SymbolTypeNode> typesGlobalProperties, bool bVarStaticAllowed )
		{
			// The largest element size found by the full overload is collected here and then
			// discarded.
			int maxGlobalElementSize = 0 ;
			
			AddTypeNodes(generator, comcon, scope, signsTable, dictTypes, types, toplevelVars2Entry, typesGlobalProperties, bVarStaticAllowed, ref maxGlobalElementSize);
		}


		/// <summary>
		/// Sets _size for this node and registers every nested type node it needs. Nested nodes are
		/// added to dictTypes and types only if their key is still free after their own recursion,
		/// and maxGlobalElementSize receives the largest element size seen, for the caller's
		/// alignment step.
		/// </summary>
		private void AddTypeNodes(LegacyLanguageModelGenerator generator, ICompileContext comcon, IScope scope, SymbolConfigSignatureTable signsTable, LDictionary<string, SymbolTypeNode> dictTypes, IList<SymbolTypeNode> types, LDictionary<string, SymbolPathEntry> toplevelVars2Entry, IList<SymbolTypeNode> typesGlobalProperties, bool bVarStaticAllowed, ref int maxGlobalElementSize)
		{
			// Bit nodes and compact-reference nodes have no type, so there is nothing to expand
			// and _size stays as it is.
			if (_type == null)
			{
				return;
			}

			switch (_type.Class)
			{
				case TypeClass.REF:
					// A reference node takes the size of the referenced type, not the size of the
					// reference itself.
					ICompiledType baseType = (ICompiledType)((IReferenceType)_type).Base;
					_size = baseType.Size(scope);
					break;

				case TypeClass.ARRAY:
					ICompiledType arrayType = ((IArrayType)_type).Base as ICompiledType;
					// The base node is keyed by the base type's name, so arrays sharing a base
					// type share one base node.
					string keyBase = GetVariableName(arrayType, _variable, scope);

					if( !dictTypes.ContainsKey( keyBase ))
					{
						SymbolTypeNode baseNode =
							new SymbolTypeNode( _libVersion, scope, _bSupportOPCUA ) { Type = arrayType };
						baseNode.AddTypeNodes(generator, comcon, scope, signsTable, dictTypes, types, toplevelVars2Entry, typesGlobalProperties, bVarStaticAllowed, ref maxGlobalElementSize);

						// The key is checked again because the recursive call may already have
						// registered a node under the same key.
						if( ! dictTypes.ContainsKey( keyBase ))
						{
							dictTypes.Add( keyBase, baseNode );
							types.Add( baseNode );
						}
					}

					// The array's own size is always the compiled size, whether or not a base node
					// was added.
					_size = _type.Size(scope);
					break;

				case TypeClass.STRUCT:
					int signId = ((IUserdefType)_type).SignatureId;
					ISignature2 sig = (ISignature2)scope[signId];
					LList<IVariable3> elements = new LList<IVariable3>();
					_size = _type.Size(scope);

					// A struct flagged as a compact reference is not expanded into members. A
					// single typeless node is registered that carries the name, the reference type
					// class and the type text as overrides.
					if (sig.GetFlag(SignatureFlag.F_COMPACT_REF))
					{
						string key = GetVariableName(Type, _variable, _scope);
						if (!dictTypes.ContainsKey(key))
						{
							SymbolTypeNode node = new SymbolTypeNode(_libVersion, _scope, _bSupportOPCUA)
							{
								Type = null,
								Variable = null,
								VariableName = key,
								TypeClassString = "Reference",
								TypeIecString = this.Type.ToString(),
								POUClass = sig.POUType
							};

							// The TypeId override is TYPE_REFERENCE from s_version33120 on and
							// TYPE_POINTER before that.
							if( _libVersion >= Constants.s_version33120 )
							{
								node.TypeId = "TYPE_REFERENCE";
							}
							else
							{
								node.TypeId = "TYPE_POINTER" ;
							}


							if (!dictTypes.ContainsKey(key))
							{
								dictTypes.Add(key, node);
								types.Add(node);
							}
						}
					}
					else
					{
						// Largest element size of this struct, capped at 8 bytes, used below to
						// realign _size.
						int maxElementSize = 0 ;
						SymbolConfigObject.GetAllVariablesLegacy(elements, sig, scope);

						foreach (IVariable3 element in elements)
						{

							SymbolAccess datatypeSymbolAccessFlag;
							// Members without symbolic access get no node and do not count towards
							// alignment.
							if (!generator.IsDataTypeVariableWithSymbolicAccess(comcon, sig, element, signsTable, out datatypeSymbolAccessFlag))
								continue;

							signsTable.CheckModifiedSignature(sig, element);

							string key;
							try
							{
								// A member whose node name cannot be built because of missing
								// property attributes produces a warning naming struct and member,
								// and is skipped.
								key = GetVariableName(element.CompiledType, element, scope);
							}
							catch (SymbolConfigNoPropertyAttributesException e)
							{
								var msg = string.Format("{0}.{1}: {2}", sig.NameExpression.ToString(), element.OrgName, e.Message);
								generator.AddMessage(msg, sig, e.Variable, Severity.Warning);
								continue;
							}

							SymbolTypeNode node = null;
							int elementSize ;

							// An unregistered key leads to a new member node that is sized
							// recursively; when the key already exists, only the member's compiled
							// size is used below.
							if (key != string.Empty && !dictTypes.ContainsKey(key))
							{
								node = new SymbolTypeNode(_libVersion, scope, _bSupportOPCUA)
								{
									Type = element.CompiledType,
									Variable = element,
									POUClass = sig.POUType
								};
								// Nested calls always allow static members, so the static-member
								// check below applies only to members of the node the caller
								// started with.
								node.AddTypeNodes(generator, comcon, scope, signsTable, dictTypes, types, toplevelVars2Entry, typesGlobalProperties, true, ref maxElementSize);
								elementSize = node._size;

								if (dictTypes.ContainsKey(key) == false)
								{
									dictTypes.Add(key, node);
									types.Add(node);
								}
								else
								{
									// This case should be very unprobable! You should check the
									// language model generation algorithm.
									node = null;
								}

								// From s_version35350 on, a reference member also needs a node for
								// its referenced type. A member with the property attribute gets a
								// fresh node even when the key exists, and that node then goes to
								// typesGlobalProperties if a list was given.
								if( _libVersion >= Constants.s_version35350
								    && element.Type.Class == TypeClass.REF )
								{
									key = GetVariableName(element.CompiledType.BaseType, element, scope);

									if (!dictTypes.ContainsKey(key) || element.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
									{
										node = new SymbolTypeNode( _libVersion, scope, _bSupportOPCUA)
										{
											Type = element.CompiledType.BaseType,
											Variable = element,
											POUClass = sig.POUType
										};

										node.AddTypeNodes(generator, comcon, scope, signsTable, dictTypes, types, toplevelVars2Entry, typesGlobalProperties, true, ref maxElementSize);

										if (!dictTypes.ContainsKey(key))
										{
											dictTypes.Add(key, node);
											types.Add(node);
										}
										else if (typesGlobalProperties != null)
										{
											typesGlobalProperties.Add( node );
										}

										// When the referenced type is larger than the reference,
										// the struct size grows. For example, base 12 and
										// reference 8 give a difference of 4; with a data offset
										// of 20, varOffset is 20 % 8 = 4 and _size grows by 4 + 4
										// % 4 = 4.
										int baseTypeSize = element.CompiledType.BaseType.Size( scope ) ;
										int compiledTypeSize = element.CompiledType.Size(scope) ;
										int varOffset = element.DataLocation.Offset % compiledTypeSize ;

										if (baseTypeSize > compiledTypeSize)
										{
											int diffSize = baseTypeSize - compiledTypeSize ;

											if (varOffset > 0)
											{
												_size += diffSize + (diffSize % varOffset) ;
											}
											else
											{
												_size += diffSize ;
											}
										}
									}
								}
							}
							else
							{
								elementSize = element.CompiledType.Size(scope);
							}

							// Members larger than 8 bytes, such as strings or nested arrays, do
							// not raise the alignment unit.
							if (elementSize <= 8 && elementSize > maxElementSize)
							{
								// Compiler works on 4-byte or 8-byte chunks of memory during compile time.
								// When the elements were packed, than only the single bytes will be taken into account.
								maxElementSize = elementSize ;
							}
							if (maxElementSize > maxGlobalElementSize)
							{
								// Compiler works on 4-byte or 8-byte chunks of memory during compile time.
								// When the elements were packed, than only the single bytes will be taken into account.
								maxGlobalElementSize = maxElementSize ;
							}

							// Static property members are also recorded as variable entries under
							// a signature entry named after the struct, so they can be reached at
							// top level.
							if (element.HasFlag(VarFlag.F_STATIC_PROPERTY))
							{
								// If the caller does not allow static members, the node just
								// registered is withdrawn and the plain exception tells the caller
								// to skip the whole data type.
								if( false == bVarStaticAllowed )
								{
									// remove struct from dictionaries
									if( null != node )
									{
										dictTypes.Remove( key );
										types.Remove( node );
									}

									// data type has static variable that should not be created -> data type must be skipped
									throw new System.Exception();
								}


								// register structs to be included
								SymbolPathEntry toplevelVarsEntry;
								// A non-signature entry stored under the same name is replaced by
								// a fresh signature entry. toplevelVarsEntry is then switched to
								// the new entry.
								if (!toplevelVars2Entry.TryGetValue(sig.OrgName, out toplevelVarsEntry) || !(toplevelVarsEntry is SignaturePathEntry))
								{
									var tmpSigEntry = new SignaturePathEntry(_libVersion, _bSupportOPCUA)
									{
										Name = sig.OrgName,
										Content = new LDictionary<string, SymbolPathEntry>(StringComparer.OrdinalIgnoreCase)
									};

									toplevelVars2Entry[tmpSigEntry.Name] = tmpSigEntry;

									if (toplevelVarsEntry == null || !(toplevelVarsEntry is SignaturePathEntry))
									{
										toplevelVarsEntry = tmpSigEntry;
									}
								}

								// The entry's father is the signature entry chosen above, and it
								// is stored in that entry's content dictionary under the member
								// name, replacing any earlier entry of that name.
								var varEntry = new VariablePathEntry(_libVersion, _bSupportOPCUA)
								{
									Name = element.OrgName,
									Content = element,
									ModifiedNamespace = FatherName + "." + _variable,
									Access = datatypeSymbolAccessFlag,
									Father = toplevelVarsEntry
								};

								((LDictionary<string, SymbolPathEntry>)toplevelVarsEntry.Content)[varEntry.Name] = varEntry;
							}
						}

						// _size only differs from the compiled size if reference members enlarged
						// it. It is then padded so that its remainder matches the compiled size's
						// remainder. For example, with _size 10, compiled size 8 and unit 4, the
						// remainders are 2 and 0, so _size becomes 12.
						if (maxElementSize > 0)
						{
							int sizeDiff = _size % maxElementSize;
							int updateSizeDiff = _type.Size(scope) % maxElementSize;

							if (sizeDiff != updateSizeDiff)
							{
								// Compiler works on 4-byte or 8-byte chunks of memory during compile time.
								// When the elements were packed, than only the single bytes will be taken into account.
								// On the other hand the method Size will return the size with the correct table alignment.
								// Therefore we have to update the size according to the max element size.
								_size += Math.Abs(sizeDiff - updateSizeDiff);
							}
						}
					}

					break;

				default:
					// For scalar types the whole size counts as an element size, with no 8-byte
					// cap, when updating the caller's maximum.
					_size = _type.Size(scope);

					if (_size > maxGlobalElementSize)
					{
						// Compiler works on 4-byte or 8-byte chunks of memory during compile time.
						// When the elements were packed, than only the single bytes will be taken into account.
						maxGlobalElementSize = _size;
					}

					break;
			}
		}



		/// <summary>
		/// Decides whether this node needs a bit-field size and computes it, visiting the
		/// dictionary nodes of array bases and struct members first. It relies on _size from
		/// AddTypeNodes and on dictTypes holding those member nodes.
		/// </summary>
		internal void CalculateBitFieldNodeSize(LegacyLanguageModelGenerator generator, ICompileContext comcon, SymbolConfigSignatureTable signsTable, LDictionary<string, SymbolTypeNode> dictTypes)
		{
			// Marked before any recursion, so a node reached again through the dictionary is not
			// processed a second time.
			_bitFieldSizeCalculated = true;

			if (_type == null)
			{
				return;
			}

			switch (_type.Class)
			{
				case TypeClass.ARRAY:
					IArrayType arrayType = (IArrayType)_type;
					ICompiledType arrayBaseType = (ICompiledType)arrayType.Base;
					string key = GetVariableName( arrayBaseType, _variable, _scope);
					int bitFieldIncrement = arrayBaseType.Size(_scope);
					bool calculatedElementFound = false;
					SymbolTypeNode calculatedNode;

					// Without a registered base node, or when the base needs no bit-field size,
					// the array keeps its plain size.
					if (dictTypes.TryGetValue(key, out calculatedNode) && calculatedNode != null)
					{
						if (!calculatedNode.BitFieldSizeCalculated)
						{
							calculatedNode.CalculateBitFieldNodeSize(generator, comcon, signsTable, dictTypes);
						}

						if (calculatedNode.BitFieldSizeNeeded)
						{
							calculatedElementFound = true;
							bitFieldIncrement = calculatedNode.BitFieldSize;
						}
					}

					if (calculatedElementFound)
					{
						// special handling for arrays
						// multiply BitFieldSize with array dimensions
						IArrayDimension[] arrayDimensions = arrayType.Dimensions;

						bool variableHasAttribute;
						int arrayCount = 1;

						foreach (var arrayDimension in arrayDimensions)
						{
							int iLower = arrayDimension.LowerBorderInt(out variableHasAttribute, _scope);
							int iUpper = arrayDimension.UpperBorderInt(out variableHasAttribute, _scope);
							// The element count is the product of all dimension spans; for
							// example, ARRAY[1..4, 0..2] gives 4 * 3 = 12.
							arrayCount = arrayCount * ((iUpper - iLower) + 1);
						}

						_bitFieldSizeNeeded = true;
						// For example, a base bit-field size of 3 and 12 elements give 36, unless
						// _size is already larger.
						_bitFieldSize = Math.Max(_size, bitFieldIncrement * arrayCount);
					}

					break;

				case TypeClass.STRUCT:
					int signId = ((IUserdefType)_type).SignatureId;
					ISignature2 sig = (ISignature2)_scope[signId];
					LList<IVariable3> elements = new LList<IVariable3>();

					// Compact-reference structs keep the plain size and are never marked.
					if (!sig.GetFlag(SignatureFlag.F_COMPACT_REF))
					{
						// if __attribute__ (( pack_mode (1) )) is set, we must always calculate bitfieldsize
						if (sig.HasAttribute("pack_mode"))
						{
							_bitFieldSizeNeeded = true;
						}

						// endToleranceOfField is the extent of the last placed member and
						// startOfField its start, so their sum is where the layout currently ends.
						int endToleranceOfField = 0;
						int startOfField = 0;
						int maxSize = 0;
						SymbolConfigObject.GetAllVariablesLegacy(elements, sig, _scope);

						foreach (IVariable3 element in elements)
						{
							SymbolAccess datatypeSymbolAccessFlag;
							if (!generator.IsDataTypeVariableWithSymbolicAccess(comcon, sig, element, signsTable, out datatypeSymbolAccessFlag))
								continue;

							signsTable.CheckModifiedSignature(sig, element);

							// A relative_offset attribute on a member, like a BIT member or a
							// pack_mode attribute on the struct, forces a bit-field size.
							if( element.HasAttribute("relative_offset" ))
							{
								_bitFieldSizeNeeded = true;
							}

							// If a variable is of type BIT, it has to be considered as grouping
							// of BIT variables is allowed (bit packing)
							if (element.CompiledType.Class == TypeClass.BIT)
							{
								_bitFieldSizeNeeded = true;
							}

							string elementKey;
							try
							{
								elementKey = GetVariableName(element.CompiledType, element, _scope);
							}
							catch (System.Exception)
							{
								// Members whose node name cannot be built are left out of both the
								// sum and the layout.
								continue;
							}

							SymbolTypeNode calculatedElementNode;
							// maxSize sums each member's effective size, taking the bit-field size
							// of members whose node needs one.
							if (dictTypes.TryGetValue(elementKey, out calculatedElementNode))
							{
								if (!calculatedElementNode.BitFieldSizeCalculated)
								{
									calculatedElementNode.CalculateBitFieldNodeSize(generator, comcon, signsTable, dictTypes);
								}

								if (calculatedElementNode.BitFieldSizeNeeded)
								{
									_bitFieldSizeNeeded = true;
									maxSize += calculatedElementNode.BitFieldSize;
								}
								else
								{
									maxSize += calculatedElementNode.Size;
								}
							}
							else
							{
								maxSize += element.CompiledType.Size(_scope);
							}

							if (element.DataLocation != null)
							{
								int newStartOfField;

								// A member whose offset lies inside the previous member's extent,
								// as with packed bits, is placed right after that extent instead.
								if (element.DataLocation.Offset < (startOfField + endToleranceOfField))
								{
									newStartOfField = startOfField + endToleranceOfField;
								}
								else
								{
									newStartOfField = element.DataLocation.Offset;
								}

								// The extent of a reference member is the referenced type's size,
								// matching how AddTypeNodes sized reference nodes.
								if (calculatedElementNode != null && calculatedElementNode.BitFieldSizeNeeded)
								{
									endToleranceOfField = calculatedElementNode.BitFieldSize; //calculate padding of bitfields (tableAlignment)
								}

								else if (element.CompiledType.Class == TypeClass.REF)
								{
									endToleranceOfField = element.CompiledType.BaseType.Size(_scope);
								}
								else
								{
									endToleranceOfField = element.CompiledType.Size(_scope);
								}
								startOfField = newStartOfField;
							}
						}

						// The result is the larger of the summed sizes and the end of the last
						// placed member. For example, 2-byte members at offsets 0 and 8 sum to 4
						// but end at 10, so 10 is kept.
						maxSize = Math.Max(maxSize, startOfField + endToleranceOfField);

						if (_bitFieldSizeNeeded)
						{
							// The bit-field size never drops below the ordinary Size.
							_bitFieldSize = Math.Max(maxSize, Size);
						}
					}

					break;

				default:
					break;
			}
		}



		/// <summary>
		/// Appends the IEC declarations for this node: its descriptor variable, and for structs its
		/// component arrays, for OPC UA enums its values array, or for call properties a
		/// property-info variable. addLatencyOptimizationAttributes is called before every
		/// declaration so attributes precede each one.
		/// </summary>
		internal void AddDeclarations(LegacyLanguageModelGenerator generator, ICompileContext comcon, StringBuilder sb, IScope scope, SymbolConfigSignatureTable datatypeSignsTable, bool bAppendType, Action<StringBuilder> addLatencyOptimizationAttributes)
		{
			// Typeless nodes also produce a declaration here; only an empty name suppresses it.
			if (bAppendType && VariableName != string.Empty)
			{
				addLatencyOptimizationAttributes(sb);
				sb.AppendFormat("\t{0} : {1};\n", VariableName, VariableType);
			}

			if( _type != null
			    && _type.Class == TypeClass.STRUCT )
			{
				int signId = ((IUserdefType)_type).SignatureId;
				ISignature2 sig = (ISignature2)scope[signId];
				LList<IVariable3> elements = new LList<IVariable3>();
				SymbolConfigObject.GetAllVariablesLegacy(elements, sig, scope);

				//count only accessible variables:
				int nrOfElements = 0;                               // number of all variables that are not defined with ATTRIBUTE['OPCUA.DA.Forbidden']

				// structs may contain call property variables
				var numPropertyInfoArrayEntries = 0;

				// Counts members with symbolic access and without an invalid monitoring property;
				// call properties are also counted separately for the PropertyInfo array.
				foreach (IVariable3 elem in elements)
				{
					SymbolAccess access;
					if (generator.IsDataTypeVariableWithSymbolicAccess(comcon, sig, elem, datatypeSignsTable, out access)
					    && ! SymbolConfigObject.HasInvalidMonitoringProperty(elem))
					{
						if (SymbolConfigObject.IsValidCallProperty(elem))
						{
							++numPropertyInfoArrayEntries ;
						}

						nrOfElements++;
					}
				}

				if (nrOfElements > 0)
				{
					addLatencyOptimizationAttributes(sb);
					if (_libVersion < Constants.s_version3220)
					{
						// Array bounds run from 0 to count minus one; for example, 3 accessible
						// members give ARRAY[0..2]. The element type depends on the library
						// version and on OPC UA support.
						sb.AppendFormat("\t{0}{3}Components : ARRAY[0..{1}] OF {2};\n", VariableName, nrOfElements - 1, "IecVarAccessLeafTreeNode", NAME_SEPARATOR);
					}
					else
					{
						if (_bSupportOPCUA && (_libVersion >= Constants.s_version3550))
						{
							sb.AppendFormat("\t{0}{3}Components : ARRAY[0..{1}] OF {2};\n", VariableName, nrOfElements - 1, "IecVarAccessSortedLeafTreeNode2", NAME_SEPARATOR);
						}
						else
						{
							sb.AppendFormat("\t{0}{3}Components : ARRAY[0..{1}] OF {2};\n", VariableName, nrOfElements - 1, "IecVarAccessSortedLeafTreeNode", NAME_SEPARATOR);
						}
					}

					addLatencyOptimizationAttributes(sb);
					// A parallel array of pointers to the component entries; AddInitcode fills it
					// element by element.
					sb.AppendFormat("\t{0}{3}ComponentsPtr : ARRAY[0..{1}] OF POINTER TO {2};\n", VariableName, nrOfElements - 1, "IecVarAccessLibrary.SymbolicVarsBase.LeafTreeNode", NAME_SEPARATOR);

					// PropertyInfo arrays exist only from s_version33010 on and only when the
					// struct has call properties.
					if( _libVersion >= Constants.s_version33010  &&  numPropertyInfoArrayEntries > 0 )
					{
						addLatencyOptimizationAttributes(sb);
						sb.AppendFormat("\t{0}{2}PropertyInfo : ARRAY[0..{1}] OF {3};\n", VariableName, numPropertyInfoArrayEntries - 1, NAME_SEPARATOR, "IecVarAccessLibrary.SymbolicVarsBase.PropertyInfo");
					}
				}
			}
			else if( ( _type != null )
			    && ( _type.Class == TypeClass.ENUM )
			    && SupportOPCUA
			    && (_libVersion >= Constants.s_version3550))
			{
				// Enum values are the variables of the enum's signature, one array slot each.
				int enumSignId = ((IEnumType2)_type).SignatureId;
				ISignature2 sig = (ISignature2)scope[enumSignId];
				var variables = new LList<IVariable3>();

				SymbolConfigObject.GetAllVariablesLegacy(variables, sig, scope);

				if (variables.Count > 0)
				{
					addLatencyOptimizationAttributes(sb);
					sb.AppendFormat("\t{0}{1}Values : ARRAY[0..{2}] OF {3};\n", VariableName, NAME_SEPARATOR, variables.Count - 1, "IecVarAccessLibrary.SymbolicVarsBase.IecVarAccess_Interfaces.EnumValues");
				}
			}
			else if( _variable != null
			         && _libVersion >= Constants.s_version33010
			         && SymbolConfigObject.IsValidCallProperty(_variable))
			{
				addLatencyOptimizationAttributes(sb);

				// Produces VariableName_FatherName_PropertyName_PROPERTYINFO with the
				// property-info type, which is then upper-cased as a whole, type included.
				var propertyInfoVariableName = string.Format("{0}{3}{1}{3}{2}{3}PROPERTYINFO : {4};\n",
					VariableName, FatherName, _variable.Name, NAME_SEPARATOR, "IecVarAccessLibrary.SymbolicVarsBase.PropertyInfo" );

				// all upper case, otherwise error: variable cannot be accessed - toupper(  ) not applied
				sb.AppendFormat("\t{0}", propertyInfoVariableName.ToUpper(System.Globalization.CultureInfo.InvariantCulture));
			}
}

		

		/// <summary>
		/// Must be set before declarations or init code are generated for call properties or static
		/// members, since it becomes part of generated names.
		/// </summary>
		internal string FatherName { private get; set; }



		/// <summary>
		/// Appends the IEC assignments that fill this node's descriptor under __Symbols and stores
		/// the final _size, _nativesize and _swapsize. Arrays from V35_5_50 on read their base node
		/// from dictTypes, so AddTypeNodes and CalculateBitFieldNodeSize must have run for those
		/// nodes.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Implementation.")]
		internal void AddInitcode(LegacyLanguageModelGenerator generator, ICompileContext comcon, StringBuilder sb, IScope scope, SymbolConfigSignatureTable datatypeSignsTable, LDictionary<string, SymbolTypeNode> dictTypes)
		{
			var variableName = QualifiedVariableName;

			// A node without a type is either a direct bit, with size 1 and swap size 0, or a
			// compact-reference node, with size and swap size 4.
			if (_type == null)
			{
				sb.AppendFormat("\t{0}._typeClass := {1};\n", variableName, TypeId);

				if (DirectVariable != null)
				{
					sb.AppendFormat("\t{0}._dwSize := {1};\n", variableName, 1);
					sb.AppendFormat("\t{0}._dwSwapSize := {1};\n", variableName, 0);

					if (_libVersion >= Constants.s_version33010 || (_libVersion >= Constants.s_version32230 && _libVersion < Constants.s_version3300))
					{
						sb.AppendFormat("\t{0}._byBitOffset := {1};\n", variableName, BitOffset);
					}
					_size = 1;
					_nativesize = 1;
					_swapsize = 0;
				}
				else
				{
					if (_libVersion >= Constants.s_version33120)
					{
						// Emitted after the earlier _typeClass assignment, so in the generated
						// code TYPE_NONE is the value that remains.
						sb.AppendFormat("\t{0}._typeClass := IecVarAccessLibrary.IBaseLibrary.TypeClass.TYPE_NONE;\n", variableName);
					}

					sb.AppendFormat("\t{0}._dwSize := {1};\n", variableName, 4);
					sb.AppendFormat("\t{0}._dwSwapSize := {1};\n", variableName, 4);
					_size = 4;
					_nativesize = 4;
					_swapsize = 4;
				}

				return;
			}

			switch (_type.Class)
			{
				case TypeClass.ARRAY:
					// generate type descriptions for arrays
					if (CompilerVersions.GE_V35_5_50)
					{
						IArrayType arrayType = (IArrayType)_type;
						string baseName = GetVariableName(arrayType.Base as ICompiledType, _variable, scope);
						// Throws KeyNotFoundException if the base node was never registered under
						// this name.
						SymbolTypeNode baseNode = dictTypes[baseName];

						_nativesize = _type.Size(scope);
						IArrayDimension[] allDims = arrayType.Dimensions;

						sb.AppendFormat("\t{0}._IBaseTypeDesc := {1}.{2};\n", variableName, "__Symbols", baseName);
						sb.AppendFormat("\t{0}._dwNativeSize := {1};\n", variableName, NativeSize);

						sb.AppendFormat("\t{0}._iDimensions := {1};\n", variableName, allDims.Length);

						int multiplier = 1;

						for (int i = 0; i < allDims.Length; ++i)
						{
							bool b;
							int iLower = allDims[i].LowerBorderInt(out b, scope);
							int iUpper = allDims[i].UpperBorderInt(out b, scope);

							sb.AppendFormat("\t{0}._Dimension[{1}].MinRange := {2};\n", variableName, i, iLower);
							sb.AppendFormat("\t{0}._Dimension[{1}].MaxRange := {2};\n", variableName, i, iUpper);

							multiplier *= (iUpper - iLower + 1);
						}

						int bitFieldSize = baseNode.BitFieldSize;
						// The size is the base node's bit-field size times the element count; for
						// example, a base of 2 and ARRAY[0..9] give 20.
						_size = bitFieldSize * multiplier;
						sb.AppendFormat("\t{0}._dwSize := {1};\n", variableName, _size);
						_swapsize = DetermineSwapSize();
					}
					else // LT_V35_5_50
					{
						IArrayType arrayType = (IArrayType)_type;
						IArrayDimension[] allDims = arrayType.Dimensions;
						sb.AppendFormat("\t{0}._IBaseTypeDesc := {1}.{2};\n", variableName, "__Symbols", GetVariableName( arrayType.Base as ICompiledType, _variable, _scope));


						sb.AppendFormat("\t{0}._dwNativeSize := {1};\n", variableName, DetermineSize());
						sb.AppendFormat("\t{0}._iDimensions := {1};\n", variableName, allDims.Length);

						int multiplikator = 1;

						for (int i = 0; i < allDims.Length; i++)
						{
							bool fixedArray;
							int iLower = allDims[i].LowerBorderInt(out fixedArray, scope);
							int iUpper = allDims[i].UpperBorderInt(out fixedArray, scope);

							sb.AppendFormat("\t{0}._Dimension[{1}].MinRange := {2};\n", variableName, i, iLower);
							sb.AppendFormat("\t{0}._Dimension[{1}].MaxRange := {2};\n", variableName, i, iUpper);


							multiplikator = multiplikator * ((iUpper - iLower) + 1);
						}

						// Before V35_5_50, the total size is computed at runtime from the base
						// descriptor's GetSize.
						sb.AppendFormat("\t{0}._dwSize := {0}._IBaseTypeDesc.GetSize()*{1};\n", variableName, multiplikator);

						// _size and _nativesize keep the value from AddTypeNodes here; only the
						// generated code multiplies.
						_size = DetermineSize();

						_nativesize = DetermineSize();
						_swapsize = DetermineSwapSize();
					}
					break;

				case TypeClass.STRUCT:
					int signId = ((IUserdefType)_type).SignatureId;
					ISignature2 sig = (ISignature2)scope[signId];
					LList<IVariable3> elements = new LList<IVariable3>();
					SymbolConfigObject.GetAllVariablesLegacy(elements, sig, scope);
					int accessibleElements = 0;                         // number of accessible variables: not defined with ATTRIBUTE['OPCUA.DA.Forbidden']
					int structPropertyIndex = 0;
					int propertyIndex = 0;
					// Component slots are numbered by accessibleElements, so only members that
					// pass every check below take a slot.
					string componentsName = variableName + "_Components";
					string componentsPtrName = componentsName + "ptr";

					foreach (IVariable3 element in elements)
					{
						SymbolAccess datatypeSymbolAccessFlag;
						// Getter, setter and constant members are skipped in addition to members
						// without symbolic access.
						if (!generator.IsDataTypeVariableWithSymbolicAccess(comcon, sig, element, datatypeSignsTable, out datatypeSymbolAccessFlag)
						    || element.GetFlag(VarFlag.F_GET) || element.GetFlag( VarFlag.F_SET ) || element.GetFlag( VarFlag.F_CONST) )
							continue;

						try
						{
							if (SymbolConfigObject.HasInvalidMonitoringProperty(element))
							{
								// skip variable
								continue;
							}

							// static call properties will handled as VariablePathEntry -> toplevelVarsEntry
							if( element.GetFlag( VarFlag.F_STATIC_PROPERTY ) ) // variable is a static property const ATTRIBUTE['OPCUA.DA.CallFB']
							{
								if( _libVersion < Constants.s_version3420 )
								{
									// static properties are available with version 3.4.2.0
									continue ;
								}

								// Static properties point into an interface array named after the
								// type, at their own running index, and get no name or type
								// descriptor.
								sb.AppendFormat("\t{0}[{1}]._pAddress := ADR({2}ITF[{3}]);\n", componentsName, accessibleElements, "__" + _type, structPropertyIndex);
								sb.AppendFormat("\t{0}[{1}]._accessRights := {2:d};\n", componentsName, accessibleElements, datatypeSymbolAccessFlag);
								sb.AppendFormat("\t{0}[{1}] := ADR({2}[{1}]);\n", componentsPtrName, accessibleElements, componentsName);
								accessibleElements++;
								structPropertyIndex++ ;
								continue;
							}

							sb.AppendFormat("\t{0}[{1}]._Father := 0;\n", componentsName, accessibleElements);
							sb.AppendFormat("\t{0}[{1}]._pstName := ADR('{2}');\n", componentsName, accessibleElements, element.OrgName);

							try
							{
								string typeDescName = "__Symbols." + GetVariableName(element.CompiledType, element, scope);

								sb.AppendFormat("\t{0}[{1}]._ITypeDesc := {2};\n", componentsName, accessibleElements, typeDescName);

								if (SymbolConfigObject.IsValidCallProperty(element))
								{
									// error message: Variable does not have any data (TypeDesc)! - occurs with version 3.3.1.0

									if( _libVersion >= Constants.s_version33020 )
									{
										sb.AppendFormat("\t{0}[{1}]._pAddress := ADR({2}[{3}]);\n", componentsName, accessibleElements, QualifiedVariableName + "_PropertyInfo", propertyIndex);

										IVariable[] variables;
										ISignature[] signatures;
										string[] paths = comcon.InstancePaths(sig, out variables, out signatures);

										sb.AppendFormat("\t{{IF defined(variable:{0})}}\n", paths[0] + ".__get" + element.OrgName); // must be writen exactly like this - otherwise compile error
										sb.AppendFormat("\t\t{0}[{1}].ppfGet := ADR({2}.__get{3});\n", QualifiedVariableName + "_PropertyInfo", propertyIndex, paths[0], element.OrgName);
										sb.AppendLine("\t{END_IF}");

										sb.AppendFormat("\t{{IF defined(variable:{0})}}\n", paths[0] + ".__set" + element.OrgName);	// must be writen exactly like this - otherwise comile error
										sb.AppendFormat("\t\t{0}[{1}].ppfSet := ADR({2}.__set{3});\n", QualifiedVariableName + "_PropertyInfo", propertyIndex, paths[0], element.OrgName);
										sb.AppendLine("\t{END_IF}");

										propertyIndex++;
									}
									else
									{
										string errorText = string.Format(Strings.SymbolConfig_Error_PropertyNotSupported, _variable.OrgName + "." + element.OrgName);
										AppendError(sb, errorText);
									}
								}
								else
								{
									// Ordinary members store their data offset inside the struct,
									// not an absolute address.
									sb.AppendFormat("\t{0}[{1}]._pAddress := {2};\n", componentsName, accessibleElements, element.DataLocation.Offset);
								}

								sb.AppendFormat("\t{0}[{1}]._accessRights := {2:d};\n", componentsName, accessibleElements, datatypeSymbolAccessFlag);
								sb.AppendFormat("\t{0}[{1}] := ADR({2}[{1}]);\n", componentsPtrName, accessibleElements, componentsName);

								// if protocol is OPCUA, variables have flags
								if (_bSupportOPCUA && (_libVersion >= Constants.s_version3550))
								{
									if (element.GetFlag(VarFlag.F_INPUT))
									{
										sb.AppendFormat("\t{0}[{1}]._dwFlags := IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR_INPUT;\n", componentsName, accessibleElements);
									}
									else if (element.GetFlag(VarFlag.F_OUTPUT))
									{
										sb.AppendFormat("\t{0}[{1}]._dwFlags := IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR_OUTPUT;\n", componentsName, accessibleElements);
									}
									else if (element.GetFlag(VarFlag.F_INOUT))
									{
										sb.AppendFormat("\t{0}[{1}]._dwFlags := IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR_IN_OUT;\n", componentsName, accessibleElements);
									}
									else if (element.GetFlag(VarFlag.F_VAR))
									{
										sb.AppendFormat("\t{0}[{1}]._dwFlags := IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR;\n", componentsName, accessibleElements);
									}
									else
									{
										sb.AppendFormat("\t{0}[{1}]._dwFlags := IecVarAccessLibrary.SymbolicVarsBase.NodeFlags.LTNF_VAR_NONE;\n", componentsName, accessibleElements);
									}
								}

								// An exception anywhere in this member is swallowed before this
								// increment, so the next member reuses the slot index.
								accessibleElements++;
							}
							catch (System.Exception)
							{
							}
						}
						catch (System.Exception)
						{
						}
					}

					// A struct without accessible members gets no size, component or name
					// assignments, and its swap size stays as it was.
					if (accessibleElements > 0)
					{
						// From V35_5_0 on, a struct needing a bit-field size reports that larger
						// size as _dwSize.
						int maxElementSize = Size;

						if (CompilerVersions.GE_V35_5_0 && this.BitFieldSizeNeeded)
						{
							maxElementSize = this.BitFieldSize;
						}

						// From V35_5_50 on, the native size is the compiled size, which can be
						// smaller than Size after alignment padding.
						_nativesize = CompilerVersions.GE_V35_5_50 ? _type.Size(scope) : Size;

						sb.AppendFormat("\t{0}._dwSize := {1};\n", variableName, maxElementSize);
						sb.AppendFormat("\t{0}._dwNativeSize := {1};\n", variableName, _nativesize);
						sb.AppendFormat("\t{0}._iComponents := {1};\n", variableName, accessibleElements);
						sb.AppendFormat("\t{0}._Components := ADR({0}{1}ComponentsPtr);\n", variableName, NAME_SEPARATOR);

						// name and type class of the struct as OPCUA 2 node
						if (_bSupportOPCUA && (_libVersion >= Constants.s_version3550))
						{
							// Structs defined in a library get that library's namespace in front
							// of the type name.
							if (((ISignature) sig).LibraryPath != string.Empty)
							{
								var libNamespace = ((ICompileContext8) comcon).GetLibraryNamespace( ((ISignature) sig).LibraryPath );
								sb.AppendFormat( "\t{0}._pszName := ADR('{1}');\n", variableName, libNamespace + "." + Type );
							}
							else
							{
								sb.AppendFormat( "\t{0}._pszName := ADR('{1}');\n", variableName, Type );
							}

							
							string typeClassString;
							// The POU kind of the signature is combined with TYPE_USERDEF by a
							// bitwise OR to form the type class.
							if (((ISignature) sig).POUType == Operator.Pou_Function)
							{
								typeClassString = "TYPE_POU_FUNCTION";
							}
							else if (((ISignature) sig).POUType == Operator.Pou_FunctionBlock)
							{
								typeClassString = "TYPE_POU_FUNCTION_BLOCK";
							}
							else if (((ISignature) sig).POUType == Operator.Pou_Program)
							{
								typeClassString = "TYPE_POU_PROGRAM";
							}
							else
							{
								typeClassString = "TYPE_POU_STRUCTURE";
							}

							if (typeClassString != string.Empty)
							{
								sb.AppendFormat("\t{0}._typeClass := UINT_TO_INT(INT_TO_UINT(IecVarAccessLibrary.IBaseLibrary.TYPE_USERDEF) OR INT_TO_UINT(IecVarAccessLibrary.SymbolicVarsBase.{1}));\n", variableName, typeClassString);
							}
							else
							{
								sb.AppendFormat("\t{0}._typeClass := IecVarAccessLibrary.IBaseLibrary.TYPE_USERDEF;\n", variableName);
							}
						}

						// DetermineSwapSize returns 0 for structs.
						_swapsize = DetermineSwapSize();
					}

					break;

				// Strings keep the size from AddTypeNodes and always report swap size 0.
				case TypeClass.STRING:
					sb.AppendFormat("\t{0}._typeClass := {1};\n", variableName, TypeId);

					sb.AppendFormat("\t{0}._dwSize := {1};\n", variableName, this.DetermineSize());
					sb.AppendFormat("\t{0}._dwSwapSize := {1};\n", variableName, 0);
					_size = this.DetermineSize();
					_nativesize = this.DetermineSize();
					_swapsize = this.DetermineSwapSize();
					break;

				case TypeClass.WSTRING:
					sb.AppendFormat("\t{0}._typeClass := {1};\n", variableName, TypeId);

					sb.AppendFormat("\t{0}._dwSize := {1};\n", variableName, this.DetermineSize());
					sb.AppendFormat("\t{0}._dwSwapSize := {1};\n", variableName, 2);
					_size = this.DetermineSize();
					_nativesize = this.DetermineSize();
					_swapsize = this.DetermineSwapSize();
					break;

				case TypeClass.BIT:
					sb.AppendFormat("\t{0}._typeClass := {1};\n", variableName, TypeId);

					sb.AppendFormat("\t{0}._dwSize := {1};\n", variableName, this.DetermineSize());
					sb.AppendFormat("\t{0}._dwSwapSize := {1};\n", variableName, this.DetermineSwapSize());

					if (_libVersion >= Constants.s_version33010 || (_libVersion >= Constants.s_version32230 && _libVersion < Constants.s_version3300))
					{
						sb.AppendFormat("\t{0}._byBitOffset := {1};\n", variableName, BitOffset);
					}
					// After the descriptor is written with the previous size, a bit's stored size
					// becomes 1.
					_size = 1;
					_nativesize = 1;
					_swapsize = this.DetermineSwapSize();
					break;

				case TypeClass.BOOL:
					// A BOOL at a direct bit address is described like a BIT, with a bit offset
					// and a stored size of 1.
					if (DirectVariable != null && DirectVariable.Size == DirectVariableSize.X)
					{
					  sb.AppendFormat("\t{0}._typeClass := {1};\n", variableName, TypeId);

					  sb.AppendFormat("\t{0}._dwSize := {1};\n", variableName, this.DetermineSize());
					  sb.AppendFormat("\t{0}._dwSwapSize := {1};\n", variableName, this.DetermineSwapSize());

					  if (_libVersion >= Constants.s_version33010 || (_libVersion >= Constants.s_version32230 && _libVersion < Constants.s_version3300))
					  {
						sb.AppendFormat("\t{0}._byBitOffset := {1};\n", variableName, BitOffset);
					  }
					  _size = 1;
					  _nativesize = 1;
					  _swapsize = this.DetermineSwapSize();
					}
					else
					{
						sb.AppendFormat("\t{0}._typeClass := {1};\n", variableName, TypeId);

						sb.AppendFormat("\t{0}._dwSize := {1};\n", variableName, this.DetermineSize());
						sb.AppendFormat("\t{0}._dwSwapSize := {1};\n", variableName, this.DetermineSwapSize());
						_size = this.DetermineSize();
						_nativesize = this.DetermineSize();
						_swapsize = this.DetermineSwapSize();
					}

					break;

				// From s_version35350 on, the descriptor points at the referenced type's node and
				// the stored sizes stay as AddTypeNodes left them.
				case TypeClass.REF:
					sb.AppendFormat("\t{0}._typeClass := {1};\n", variableName, TypeId);

					// mark the type flags as reference, otherwise they are shown as 'TYPEFLAG_NONE'
					if (_libVersion >= Constants.s_version33120)
					{
						sb.AppendFormat("\t{0}._typeFlags := IecVarAccessLibrary.SymbolicVarsBase.TypeFlags.TYPEFLAG_REFERENCE;\n",
							variableName);
					}

					if (_libVersion >= Constants.s_version35350)
					{
						sb.AppendFormat("\t{0}._IBaseTypeDesc := {1};\n", variableName, GetVariableName(_type.BaseType, _variable, scope));
						sb.AppendFormat("\t{0}._dwSize := {1};\n", variableName, DetermineSize());
						sb.AppendFormat("\t{0}._dwSwapSize := {1};\n", variableName, DetermineSwapSize());
					}
					else
					{
						sb.AppendFormat("\t{0}._dwSize := {1};\n", variableName, this.DetermineSize());
						sb.AppendFormat("\t{0}._dwSwapSize := {1};\n", variableName, this.DetermineSwapSize());
						_size = this.DetermineSize();
						_nativesize = this.DetermineSize();
						_swapsize = this.DetermineSwapSize();
					}

					break;

				// Under OPC UA from s_version3550 on, each enum value gets its initial value, if
				// any, and its original name in the Values array.
				case TypeClass.ENUM:
					if( SupportOPCUA
					    && (_libVersion >= Constants.s_version3550))
					{
						int enumSignId = ((IEnumType2)_type).SignatureId;
						ISignature enumSig = scope[enumSignId];
						LList<IVariable3> variables = new LList<IVariable3>();
						SymbolConfigObject.GetAllVariablesLegacy(variables, enumSig, scope);

						string enumsName = variableName + NAME_SEPARATOR + "Values";

						for (int i = 0; i < variables.Count; ++i)
						{
							IVariable element = variables[i];

							if( null != element.Initial )
							{
								sb.AppendFormat("\t{0}[{1}].value := TO_LWORD({2});\n", enumsName, i, element.Initial);
							}

							sb.AppendFormat("\t{0}[{1}].pValueName := ADR('{2}');\n", enumsName, i, element.OrgName);
						}

						// An enum without values gets no type class, size or name assignments at
						// all.
						if (variables.Count > 0)
						{
							_size = this.DetermineSize();
							_nativesize = _size;
							_swapsize = this.DetermineSwapSize();
							// size for enum as OPCUA 2 node
							sb.AppendFormat("\t{0}._pszName := ADR('{1}');\n", variableName, enumSig.OrgName);
							sb.AppendFormat("\t{0}._typeClass := {1};\n", variableName, TypeId);
							sb.AppendFormat("\t{0}._dwSize := {1};\n", variableName, _size);
							sb.AppendFormat("\t{0}._dwSwapSize := {1};\n", variableName, _swapsize);
							sb.AppendFormat("\t{0}._numOfEnumValues := {1};\n", variableName, variables.Count);
							sb.AppendFormat("\t{0}._enumValues := ADR({0}{1}Values);\n", variableName, NAME_SEPARATOR);
							break;
						}

						break;
					}

					// Enums without OPC UA, or with older libraries, are handled like scalars.
					goto default;

				// Scalars and any other class write type class, size and swap size, and store the
				// same values.
				default:
					sb.AppendFormat("\t{0}._typeClass := {1};\n", variableName, TypeId);

					sb.AppendFormat("\t{0}._dwSize := {1};\n", variableName, this.DetermineSize());
					sb.AppendFormat("\t{0}._dwSwapSize := {1};\n", variableName, this.DetermineSwapSize());
					_size = this.DetermineSize();
					_nativesize = this.DetermineSize();
					_swapsize = this.DetermineSwapSize();
					break;
			}
		}



		internal Version LibVersion
		{ get { return _libVersion; } }

		internal bool SupportOPCUA
		{ get { return _bSupportOPCUA; } }



		private static void AppendError(StringBuilder sb, string stErrorText)
		{
			sb.AppendLine(String.Format("{{error '{0}' show_compile}}", stErrorText));
		}



		/// <summary>
		/// Changes the shared version for all nodes and for GetVariableName without creating a
		/// node.
		/// </summary>
		internal static void SetLibVersion(Version libVersion)
		{
			_libVersion = libVersion;
		}


		/// <summary>
		/// Builds the dictionary key and declaration name of a type node: "T_" plus a type text in
		/// which every character that is not a letter or digit becomes "_". For example, a struct
		/// type text MyStruct gives T_MyStruct. The type text depends on the variable's address,
		/// property status, the type class and the static version.
		/// </summary>
		internal static string GetVariableName(ICompiledType type, IVariable variable, IScope scope)
		{
			IDirectVariable addr = null;

			if (variable != null)
			{
				addr = variable.Address;
			}

			StringBuilder name = new StringBuilder();
			name.Append("T_");

			string strName;

			//BOOL, die einem direkten BIT entspricht:
			if (addr != null && addr.Size == DirectVariableSize.X
			    && (_libVersion >= Constants.s_version33010 || (_libVersion >= Constants.s_version32230 && _libVersion < Constants.s_version3300)))
			{
				// The address text is cut down to what follows its last dot, prefixed with "%X".
				// If it rendered as %IX4.2, this gives BIT%X.2 and then the key T_BIT_X_2, the
				// same key a BIT variable with bit number 2 gets below.
				strName = "BIT" + addr;
				int iNodeInfoStart = strName.IndexOf("%", System.StringComparison.Ordinal) + 1;
				int iNodeInfoEnd = strName.LastIndexOf(".", System.StringComparison.Ordinal);
				strName = strName.Remove(iNodeInfoStart, (iNodeInfoEnd - iNodeInfoStart));
				strName = strName.Insert(iNodeInfoStart, "X");
			}

			//BIT-Variable
			else if (type.Class == TypeClass.BIT && variable != null
			         && (_libVersion >= Constants.s_version33010 || (_libVersion >= Constants.s_version32230 && _libVersion < Constants.s_version3300)))
			{
				// Named by bit number alone, so BIT members with equal bit numbers share one node.
				strName = "BIT%X." + variable.DataLocation.BitNr;
			} // IF TypeClass.BIT

			else if (_libVersion >= Constants.s_version33010 && variable != null && SymbolConfigObject.CheckForValidCallProperty( variable ) )
			{
				// Call properties get their own node per type, separate from the plain type's
				// node.
				strName = type + "_PROPERTY";
			}
			else if (_libVersion >= Constants.s_version35350 && type.Class == TypeClass.REF)
			{
				// Reference nodes are kept apart from the node of the referenced type, which the
				// reference's descriptor points to.
				strName = type + "_REF";
			}
			else if (type.Class == TypeClass.ARRAY)
			{
				strName = SymbolConfigObject.GetArrayType(type, scope);
			}
			else if (_libVersion >= Constants.s_version3550 && type.Class == TypeClass.ENUM)
			{
				// For enums the signature's OrgName is preferred; a failed lookup keeps the plain
				// type text.
				strName = type.ToString();

				try
				{
					var impacts = scope.FindSignature(strName);

					if (impacts != null)
					{
						foreach (var impact in impacts)
						{
							if (strName == impact.Name)
							{
								strName = impact.OrgName;
								break;
							}
						}
					}
				}
				catch { }
			}
			else
			{
				strName = type.ToString();
			}

			// For example, ARRAY [0..3] OF INT would become ARRAY__0__3__OF_INT after the prefix.
			foreach (var c in strName)
			{
				if (char.IsLetterOrDigit(c))
				{
					name.Append(c);
				}
				else
				{
					name.Append("_");
				}
			}

			return name.ToString();
		}

		/// <summary>
		/// Chooses the descriptor type for the declaration. Its bit, struct, reference and enum
		/// choices line up with the branches AddInitcode takes for the same node, and anything else
		/// becomes a simple or property descriptor.
		/// </summary>
		private string GetVariableType(ICompiledType type)
		{
			if (type == null)
			{
				// A typeless node with a direct address is a bit descriptor on libraries that
				// support bit offsets; a compact-reference node falls through to the simple
				// descriptor.
				if (_libVersion >= Constants.s_version33010 || (_libVersion >= Constants.s_version32230 && _libVersion < Constants.s_version3300))
				{
					if (DirectVariable != null)
					{
						return "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Simple_Bit";
					}
				}

				return "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Simple";
			}

			switch (type.Class)
			{
				case TypeClass.ARRAY:
					return "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Array";

				case TypeClass.STRUCT:
					if (SupportOPCUA && (_libVersion >= Constants.s_version3550))
					{
						return "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Struct2";
					}
					else
					{
						return "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Struct";
					}

				case TypeClass.BIT:
					if (_libVersion >= Constants.s_version33010 || (_libVersion >= Constants.s_version32230 && _libVersion < Constants.s_version3300))
					{
						return "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Simple_Bit";
					}

					goto default;

				case TypeClass.BOOL:
					if( DirectVariable != null
					    && DirectVariable.Size == DirectVariableSize.X
					    && (_libVersion >= Constants.s_version33010 || (_libVersion >= Constants.s_version32230 && _libVersion < Constants.s_version3300)))
					{
						return "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Simple_Bit";
					}

					goto default;

				case TypeClass.REF:
					if (_libVersion >= Constants.s_version35350)
					{
						return "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Reference";
					}

					goto default;

				case TypeClass.ENUM:
					if( SupportOPCUA
					    && (_libVersion >= Constants.s_version3550))
					{
						return "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Enum";
					}

					goto default;

				default:
					// Uses the node's own variable, not the type argument, to detect call
					// properties.
					if( _libVersion >= Constants.s_version33010
					    && _variable != null
					    && SymbolConfigObject.CheckForValidCallProperty( _variable ) )
					{
						return "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Property";
					}

					return "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Simple";
			}
		}

		/// <summary>
		/// Records the node's descriptor variable and, for structs with accessible members, its
		/// Components array in the GVL entry dictionary. The member count is computed as in
		/// AddDeclarations.
		/// </summary>
		internal void AddGvlEntries(LegacyLanguageModelGenerator generator, ICompileContext comcon, IScope scope, SymbolConfigSignatureTable datatypeSignsTable, bool bAppendType, SymbolConfigGvlEntryDict symbolConfigGvlEntries)
		{
			if (bAppendType)
			{
				if (this.VariableName != string.Empty)
				{
					// -1 marks a scalar entry without array bounds.
					symbolConfigGvlEntries.Add(VariableName, VariableType, -1);
				}
			}

			if (this._type != null
			    && this._type.Class == TypeClass.STRUCT)
			{
				int signId = ((IUserdefType)_type).SignatureId;
				ISignature2 sig = (ISignature2)scope[signId];
				LList<IVariable3> elements = new LList<IVariable3>();
				SymbolConfigObject.GetAllVariablesLegacy(elements, sig, scope);

				//count only accessible variables:
				int nrOfElements = 0;                               // number of all variables that are not defined with ATTRIBUTE['OPCUA.DA.Forbidden']

				foreach (IVariable3 elem in elements)
				{
					SymbolAccess access;
					if (generator.IsDataTypeVariableWithSymbolicAccess(comcon, sig, elem, datatypeSignsTable, out access)
					    && ! SymbolConfigObject.HasInvalidMonitoringProperty(elem))
					{
						nrOfElements++;
					}
				}

				if (nrOfElements > 0)
				{
					string typeName;
					if (_libVersion < Constants.s_version3220)
					{
						typeName = "IecVarAccessLeafTreeNode";
					}
					else
					{
						if (_bSupportOPCUA && (_libVersion >= Constants.s_version3550))
						{
							typeName = "IecVarAccessSortedLeafTreeNode2";
						}
						else
						{
							typeName = "IecVarAccessSortedLeafTreeNode";
						}
					}
					// The last argument is the upper array bound, count minus one, matching
					// ARRAY[0..n-1] in AddDeclarations.
					symbolConfigGvlEntries.Add(string.Format("{0}{1}Components", VariableName, NAME_SEPARATOR), typeName, nrOfElements - 1);
				}
			}
		}
	}
}
