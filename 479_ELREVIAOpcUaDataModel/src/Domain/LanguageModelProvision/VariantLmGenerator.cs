/*
 * Turns OPC UA Variant values into language-model structure initialisations with Datatype,
 * ArrayType and Value members. ForVariant picks the path from the value rank. Scalars fill one
 * member of the Value union, arrays are stored by ForArray in an anonymous array variable of the
 * container and referenced by address, and ranks above 1 are rejected. Several scalar types are
 * likewise placed in an anonymous variable by ToPointer, so the union holds an address.
 * Unsupported types or ranks add a message, exposed by ConversionMessages, and yield an empty
 * structure initialisation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using Opc.Ua;

namespace ELREVIA.OpcUaDataModel.Domain.LanguageModelProvision
{
    using Strings = ELREVIA.OpcUaDataModel.Strings;

    public class VariantLmGenerator
    {
        private readonly ILanguageModelBuilder _lmb;
        /// <summary>
        /// Container that receives the anonymous variables for arrays and pointer targets; the
        /// expressions built here refer to them by address.
        /// </summary>
        private readonly NodeDescriptionLmContainer _lmGvl;
        private readonly NodeDescriptionLmGenerator _nodeDescGen;
        private readonly OpcUaBaseTypeGenerator _baseTypeGen;

        internal IEnumerable<string> ConversionMessages => _conversionMessages;
        /// <summary>
        /// A set, so the same unsupported-type message raised for many values is kept once.
        /// </summary>
        private readonly HashSet<string> _conversionMessages = new HashSet<string>();

		public VariantLmGenerator(ILanguageModelBuilder lmb, NodeDescriptionLmContainer lmGvl, NodeDescriptionLmGenerator nodeDescGen, OpcUaBaseTypeGenerator baseTypeGen)
        {
            _lmb = lmb;
            _lmGvl = lmGvl;
            _nodeDescGen = nodeDescGen;
            _baseTypeGen = baseTypeGen;
        }

        /// <summary>
        /// Datatype holds the numeric BuiltInType and ArrayType the enumeration member chosen from
        /// the rank. Both are built before the branch but are dropped when conversion fails and the
        /// empty initialisation is returned.
        /// </summary>
        public IExpression ForVariant(Variant variant)
        {
            List<IAssignmentExpression> variantFieldAssigns = new List<IAssignmentExpression>
            {
                _nodeDescGen.CreateAssignment("Datatype", _lmb.CreateLiteralExpression(null, (long)variant.TypeInfo.BuiltInType)),
	            _nodeDescGen.CreateAssignment("ArrayType", ValueRankToVariantArrayType(variant.TypeInfo.ValueRank))
            };

			// Every negative rank, not only -1, takes the scalar path. Ranks 0 and 1 take the
			// array path and expect Value to be a one-dimensional array, and ranks above 1 are
			// reported as matrices.
			if (variant.TypeInfo.ValueRank<0)
			{
				var fromScalar = ForVariantValueScalar(variant,variantFieldAssigns);
				// Null means an unsupported type whose message is already recorded; control falls
				// through to the empty initialisation at the end.
				if (fromScalar!=null)
				{
					return fromScalar;
				}
			}
			else if (variant.TypeInfo.ValueRank<=1)
            {
                var fromArray = ForVariantArray(variant);
                if (fromArray != null)
                {
                    // The array descriptor goes into the Array_fenvavel member of the value union
                    // instead of a scalar member.
                    List<IAssignmentExpression> inVariantValueUnion = new List<IAssignmentExpression>
                    {
                        _nodeDescGen.CreateAssignment("Array_fenvavel", fromArray)
                    };

                    variantFieldAssigns.Add(_nodeDescGen.CreateAssignment("Value", _lmb.CreateStructureInitialisation(null, inVariantValueUnion)));
                    return _lmb.CreateStructureInitialisation(null, variantFieldAssigns);
                }
            }
            else
            {
                _conversionMessages.Add(Strings.NodeSetConversion_Unsupported_MatrixValue);
            }

            // Reached for unsupported types and matrices; the result is an initialisation with no
            // member assignments.
            return _lmb.CreateStructureInitialisation(null, new List<IAssignmentExpression>(0));
        }

        /// <summary>
        /// Builds a one-dimensional variant whose elements are the given dimensions as UInt32
        /// values, stored through ForArray. Datatype is the fixed literal 7 rather than a value
        /// read from a Variant.
        /// </summary>
        internal IExpression ForListLikeVariant(Opc.Ua.ReadOnlyList<uint> arrayDimensions)
        {
            List<IAssignmentExpression> variantFieldAssigns = new List<IAssignmentExpression>
            {
                _nodeDescGen.CreateAssignment("Datatype", _lmb.CreateLiteralExpression(null, 7L)),
	            _nodeDescGen.CreateAssignment("ArrayType", ValueRankToVariantArrayType(1))
            };

            // For dimensions {3, 4}, len is 2 and unionAssign sets UInt32Array to the address of a
            // new OpcUa_UInt32 array holding 3 and 4.
            var len = ForArray<uint>(arrayDimensions.ToArray(), "UInt32", (UInt32 value) => _lmb.CreateLiteralExpression(null, (long)value), out var unionAssign);

            List<IAssignmentExpression> inIndarrayUnion = new List<IAssignmentExpression>
            {
                _nodeDescGen.CreateAssignment("Length", _lmb.CreateLiteralExpression(null, (long)len)),
                _nodeDescGen.CreateAssignment("Value", _lmb.CreateStructureInitialisation(null, new List<IAssignmentExpression>(1){ unionAssign}))
            };
            IExpression arrayData = _lmb.CreateStructureInitialisation(null, inIndarrayUnion);

            if (arrayData!=null)
            {
                List<IAssignmentExpression> inVariantValueUnion = new List<IAssignmentExpression>
                {
                    _nodeDescGen.CreateAssignment("Array_fenvavel", arrayData)
                };

                variantFieldAssigns.Add(_nodeDescGen.CreateAssignment("Value", _lmb.CreateStructureInitialisation(null, inVariantValueUnion)));
                return _lmb.CreateStructureInitialisation(null, variantFieldAssigns);
            }

            
            return _lmb.CreateStructureInitialisation(null, new List<IAssignmentExpression>(0));
        }

		/// <summary>
		/// Casts Value to the CLR array type of its BuiltInType and passes a per-element converter
		/// to ForArray. The result is the Length and Value structure that ForVariant nests under
		/// Array_fenvavel. The cast throws InvalidCastException when Value is not exactly that
		/// array type.
		/// </summary>
		private IExpression ForVariantArray(Variant variant)
        {
            int len;
            IAssignmentExpression unionAssign;
            var typeId = variant.TypeInfo.BuiltInType;
            switch(typeId)
			{
                case BuiltInType.Boolean:
                    len = ForArray((bool[])variant.Value, "Boolean", (bool value) => _lmb.CreateLiteralExpression(null, value), out unionAssign);
                    break;
                case BuiltInType.SByte:
                    len = ForArray((sbyte[])variant.Value, "SByte", (sbyte value) => _lmb.CreateLiteralExpression(null, (long)value), out unionAssign);
                    break;
                case BuiltInType.Byte:
                    len = ForArray((byte[])variant.Value, "Byte", (byte value) => _lmb.CreateLiteralExpression(null, (long)value), out unionAssign);
                    break;
                case BuiltInType.Int16:
                    len = ForArray((Int16[])variant.Value, "Int16", (Int16 value) => _lmb.CreateLiteralExpression(null, (long)value), out unionAssign);
                    break;
                case BuiltInType.UInt16:
                    len = ForArray((UInt16[])variant.Value, "UInt16", (UInt16 value) => _lmb.CreateLiteralExpression(null, (long)value), out unionAssign);
                    break;
                case BuiltInType.Int32:
                    len = ForArray((Int32[])variant.Value, "Int32", (Int32 value) => _lmb.CreateLiteralExpression(null, (long)value), out unionAssign);
                    break;
                case BuiltInType.UInt32:
                    len = ForArray((UInt32[])variant.Value, "UInt32", (UInt32 value) => _lmb.CreateLiteralExpression(null, (long)value), out unionAssign);
                    break;
                case BuiltInType.Int64:
                    len = ForArray((Int64[])variant.Value, "Int64", (Int64 value) => _lmb.CreateLiteralExpression(null, value), out unionAssign);
                    break;
                case BuiltInType.UInt64:
                    len = ForArray((UInt64[])variant.Value, "UInt64", (UInt64 value) => _lmb.CreateLiteralExpression(null, value), out unionAssign);
                    break;
                case BuiltInType.Float:
                    len = ForArray((float[])variant.Value, "Float", (float value) => _lmb.CreateLiteralExpression(null, (double)value), out unionAssign);
                    break;
                case BuiltInType.Double:
                    len = ForArray((double[])variant.Value, "Double", (double value) => _lmb.CreateLiteralExpression(null, value), out unionAssign);
                    break;
                case BuiltInType.String:
                    len = ForArray((string[])variant.Value, "String", (string value) => _baseTypeGen.ForOpcUaString(value), out unionAssign);
                    break;
                case BuiltInType.NodeId:
                    len = ForArray((NodeId[])variant.Value, "NodeId", (NodeId value) => _baseTypeGen.ForNodeId(value), out unionAssign);
                    break;
                case BuiltInType.QualifiedName:
                    len = ForArray((QualifiedName[])variant.Value, "QualifiedName", (QualifiedName value) => _baseTypeGen.ForQualifiedName(value), out unionAssign);
                    break;
                case BuiltInType.LocalizedText:
                    len = ForArray((LocalizedText[])variant.Value, "LocalizedText", (LocalizedText value) => _baseTypeGen.ForLocalizedText(value), out unionAssign);
                    break;
                case BuiltInType.Enumeration:
                    // Enumeration arrays are stored as Int32 arrays, matching the scalar path.
                    len = ForArray((Int32[])variant.Value, "Int32", (Int32 value) => _lmb.CreateLiteralExpression(null, (long)value), out unionAssign);
                    break;
                case BuiltInType.ByteString:
                    len = ForArray((byte[][])variant.Value, "ByteString", (byte[] value) => _nodeDescGen.ForByteString(value), out unionAssign);
                    break;
                case BuiltInType.ExtensionObject:
                    len = ForArray((ExtensionObject[])variant.Value, "ExtensionObject", (ExtensionObject value) =>
                    {
                        return _nodeDescGen.ForExtensionObject(value, out _);
                    },
                    out unionAssign);
                    break;
                case BuiltInType.ExpandedNodeId:
                    len = ForArray((ExpandedNodeId[])variant.Value, "ExpandedNodeId", (ExpandedNodeId value) => _baseTypeGen.ForExpandedNodeId(value), out unionAssign);
                    break;
                case BuiltInType.StatusCode:
                    len = ForArray((StatusCode[])variant.Value, "StatusCode", (StatusCode value) => _lmb.CreateLiteralExpression(null, (long)value.Code), out unionAssign);
                    break;
                case BuiltInType.DateTime:
                    // DateTime elements become their Ticks count as a long literal, the same
                    // encoding the scalar path uses.
                    len = ForArray((DateTime[])variant.Value, "DateTime", (DateTime value) => _lmb.CreateLiteralExpression(null, value.Ticks), out unionAssign);
                    break;
                default:
                    // Returning null makes ForVariant fall back to the empty initialisation;
                    // typeId fills the message placeholder.
                    _conversionMessages.Add(string.Format(ELREVIA.OpcUaDataModel.Strings.NodeSetConversion_Unsupported_VariantType, typeId));
                    return null;
			}

            // For an Int32 array {5, 6, 7} this yields Length 3, and Value with Int32Array set to
            // the address of the anonymous OpcUa_Int32 array.
            List<IAssignmentExpression> inIndarrayUnion = new List<IAssignmentExpression>
            {
                _nodeDescGen.CreateAssignment("Length", _lmb.CreateLiteralExpression(null, (long)len)),
                _nodeDescGen.CreateAssignment("Value", _lmb.CreateStructureInitialisation(null, new List<IAssignmentExpression>(1){ unionAssign}))
            };
            IExpression ret = _lmb.CreateStructureInitialisation(null, inIndarrayUnion);
            return ret;
        }

        /// <summary>
        /// Adds the Value union to the caller's list, which ForVariant already filled with Datatype
        /// and ArrayType, and returns the full structure. For unsupported types it returns null
        /// without touching the list. Each case unboxes Value to the exact CLR type of its
        /// BuiltInType, so a mismatched boxed type throws InvalidCastException.
        /// </summary>
        private IExpression ForVariantValueScalar(Variant variant, List<IAssignmentExpression> variantFieldAssigns)
        {
            var value = variant.Value;
            var typeId = variant.TypeInfo.BuiltInType;
            IAssignmentExpression varUnionAssign;
            switch (typeId)
            {
                case BuiltInType.Boolean:
                    varUnionAssign = _nodeDescGen.CreateAssignment("Boolean", _lmb.CreateLiteralExpression(null, (bool)(value)));
                    break;
                case BuiltInType.SByte:
                    // Integers of up to 32 bits are widened to long before the literal is built,
                    // so -5 as sbyte becomes the long literal -5.
                    varUnionAssign = _nodeDescGen.CreateAssignment("SByte", _lmb.CreateLiteralExpression(null, (long)(sbyte)(value)));
                    break;
                case BuiltInType.Byte:
                    // Byte and String use _fenvavel member names while other types use the plain type
                    // name; these must match the target structure's member names.
                    varUnionAssign = _nodeDescGen.CreateAssignment("Byte_fenvavel", _lmb.CreateLiteralExpression(null, (long)(byte)(value)));
                    break;
                case BuiltInType.Int16:
                    varUnionAssign = _nodeDescGen.CreateAssignment("Int16", _lmb.CreateLiteralExpression(null, (long)(Int16)(value)));
                    break;
                case BuiltInType.UInt16:
                    varUnionAssign = _nodeDescGen.CreateAssignment("UInt16", _lmb.CreateLiteralExpression(null, (long)(UInt16)(value)));
                    break;
                case BuiltInType.Int32:
                    varUnionAssign = _nodeDescGen.CreateAssignment("Int32", _lmb.CreateLiteralExpression(null, (long)(Int32)(value)));
                    break;
                case BuiltInType.UInt32:
                    varUnionAssign = _nodeDescGen.CreateAssignment("UInt32", _lmb.CreateLiteralExpression(null, (long)(UInt32)(value)));
                    break;
                case BuiltInType.Int64:
                    varUnionAssign = _nodeDescGen.CreateAssignment("Int64", _lmb.CreateLiteralExpression(null, (Int64)(value)));
                    break;
                case BuiltInType.UInt64:
                    varUnionAssign = _nodeDescGen.CreateAssignment("UInt64", _lmb.CreateLiteralExpression(null, (UInt64)(value)));
                    break;
                case BuiltInType.Float:
                    // Float becomes a double literal, so 0.1f is carried as its widened double
                    // value 0.10000000149011612, not 0.1.
                    varUnionAssign = _nodeDescGen.CreateAssignment("Float", _lmb.CreateLiteralExpression(null, (double)(Single)(value)));
                    break;
                case BuiltInType.Double:
                    varUnionAssign = _nodeDescGen.CreateAssignment("Double", _lmb.CreateLiteralExpression(null, (double)(value)));
                    break;
                case BuiltInType.String:
                    // Strings from ForOpcUaString are assigned directly, while NodeId and the
                    // other reference types below go through ToPointer.
                    varUnionAssign = _nodeDescGen.CreateAssignment("String_fenvavel", _baseTypeGen.ForOpcUaString((string)(value)));
                    break;
                case BuiltInType.NodeId:
                    // ToPointer stores the converted NodeId in an anonymous OpcUa_NodeId variable
                    // and assigns its address, so this member receives an address expression
                    // rather than the structure.
                    varUnionAssign = _nodeDescGen.CreateAssignment("NodeId", ToPointer("OpcUa_NodeId", _baseTypeGen.ForNodeId((NodeId)(value))));
                    break;
                case BuiltInType.QualifiedName:
                    varUnionAssign = _nodeDescGen.CreateAssignment("QualifiedName", ToPointer("OpcUa_QualifiedName", _baseTypeGen.ForQualifiedName((QualifiedName)(value))));
                    break;
                case BuiltInType.LocalizedText:
                    varUnionAssign = _nodeDescGen.CreateAssignment("LocalizedText", ToPointer("OpcUa_LocalizedText", _baseTypeGen.ForLocalizedText((LocalizedText)(value))));
                    break;
                case BuiltInType.Enumeration:
                    // Enumeration values use the Int32 member.
                    varUnionAssign = _nodeDescGen.CreateAssignment("Int32", _lmb.CreateLiteralExpression(null, (long)(Int32)(value)));
                    break;
                case BuiltInType.ByteString:
                    varUnionAssign = _nodeDescGen.CreateAssignment("ByteString", _nodeDescGen.ForByteString((byte[])(value)));
                    break;
                case BuiltInType.ExtensionObject:
                    varUnionAssign = _nodeDescGen.CreateAssignment("ExtensionObject", ToPointer("OpcUa_ExtensionObject", _nodeDescGen.ForExtensionObject((ExtensionObject)(value), out _)));
                    break;
                case BuiltInType.ExpandedNodeId:
                    varUnionAssign = _nodeDescGen.CreateAssignment("ExpandedNodeId", ToPointer("OpcUa_ExpandedNodeId", _baseTypeGen.ForExpandedNodeId((ExpandedNodeId)(value))));
                    break;
                case BuiltInType.StatusCode:
                    // Only the numeric Code of the StatusCode is kept.
                    varUnionAssign = _nodeDescGen.CreateAssignment("StatusCode", _lmb.CreateLiteralExpression(null, (long)((StatusCode)(value)).Code));
                    break;
                case BuiltInType.DateTime:
                    varUnionAssign = _nodeDescGen.CreateAssignment("DateTime", _lmb.CreateLiteralExpression(null, ((DateTime)(value)).Ticks));
                    break;
                default:
                    _conversionMessages.Add(string.Format(ELREVIA.OpcUaDataModel.Strings.NodeSetConversion_Unsupported_VariantType, variant.TypeInfo.BuiltInType));
                    return null;
            }

            // The union initialisation sets exactly one member, the one picked in the switch.
            variantFieldAssigns.Add(_nodeDescGen.CreateAssignment("Value", _lmb.CreateStructureInitialisation(null, new List<IAssignmentExpression>(1){ varUnionAssign})));
            return _lmb.CreateStructureInitialisation(null, variantFieldAssigns);
        }

        /// <summary>
        /// Converts every element with CreateExpression, adds an anonymous array variable of type
        /// OpcUa_&lt;name&gt; initialised with the results, and sets arrayUnionAssign to assign its
        /// address to the &lt;name&gt;Array member. Returns the element count for the Length
        /// member. A null array throws when Length is read.
        /// </summary>
        private int ForArray<T>(T[] values, string opcUaTypeName, Func<T, IExpression> CreateExpression, out IAssignmentExpression arrayUnionAssign)
        {
            int len = values.Length;

            var values_exprs = new List<IExpression>(len);

            foreach (var value in values)
                values_exprs.Add(CreateExpression(value));

            // The element type and member name both come from opcUaTypeName, so passing "Int32"
            // selects OpcUa_Int32 elements and the Int32Array member.
            var arrayVarName = _lmGvl.AddAnonArrayTypeVariableWithInitialValues($"OpcUa_{opcUaTypeName}", values_exprs);
            arrayUnionAssign = _nodeDescGen.CreateAssignment($"{opcUaTypeName}Array", _lmGvl.AdrOfVar(arrayVarName));
            return len;
        }

        /// <summary>
        /// Rank -1 selects OpcUa_VariantArrayType_Scalar, 0 or 1 the Array member, and anything
        /// above 1 the Matrix member. These thresholds match those in ForVariant.
        /// </summary>
        private IExpression ValueRankToVariantArrayType(int valueRank)
        {
            IVariableExpression2 typeNameResultExpr;
            if (valueRank < 0)
            {
                typeNameResultExpr = _lmb.CreateVariableExpression(null, "OpcUa_VariantArrayType_Scalar");
            }
            else if (valueRank <= 1)
            {
                typeNameResultExpr = _lmb.CreateVariableExpression(null, "OpcUa_VariantArrayType_Array");
            }
            else
            {
                typeNameResultExpr = _lmb.CreateVariableExpression(null, "OpcUa_VariantArrayType_Matrix");
            }

            // The chosen name is accessed as a component of OpcUa_VariantArrayType and converted
            // from DInt to USInt.
            return _lmb.CreateConversionExpression(null, TypeClass.DInt, TypeClass.USInt,
                _lmb.CreateCompoAccessExpression(null, _lmb.CreateVariableExpression(null, "OpcUa_VariantArrayType"), typeNameResultExpr));
		}

        /// <summary>
        /// Creates an anonymous variable of typeName initialised with initValue in the container
        /// and returns an address expression for it. The scalar path uses it for union members that
        /// hold addresses.
        /// </summary>
        private IExpression ToPointer(string typeName, IExpression initValue)
        {
            var varName = _lmGvl.AddAnonVariableWithInitialValue(typeName, initValue);
            return _lmGvl.AdrOfVar(varName);
        }
    }
}
