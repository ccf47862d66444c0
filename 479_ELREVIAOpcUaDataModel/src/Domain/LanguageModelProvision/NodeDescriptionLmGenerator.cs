using PELTELOR.ElreVia.Core.LanguageModel;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using Opc.Ua;
using System.Collections.Generic;
using System.Linq;

namespace ELREVIA.OpcUaDataModel.Domain.LanguageModelProvision
{
    /// <summary>
    /// Class for generating LanguageModel code for a variety of UA NodeSet related data types
    /// </summary>
    public class NodeDescriptionLmGenerator
    {
        private readonly ILanguageModelBuilder _lmb;
        private readonly NodeDescriptionLmContainer _lmGvl;
        private readonly VariantLmGenerator _variantGen;
        private readonly InformationModel _informationModel;
        private readonly OpcUaBaseTypeGenerator _baseTypeGen;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="lmb">LanguageModel builder to use for the generation</param>
        /// <param name="lmGvl">Representation of the container for the constant declarations for a LanguageModel that can provide a
        /// <see cref="NodeSet"/> at runtime.</param>
        /// <param name="baseTypeGen">Generator for instances of base types such as <see cref="NodeId"/></param>
        /// <param name="model">OPC UA namespace name to index mapping that identifies other referenced/imported UA namespace/NodeSets.</param>
        public NodeDescriptionLmGenerator(ILanguageModelBuilder lmb, NodeDescriptionLmContainer lmGvl, OpcUaBaseTypeGenerator baseTypeGen, InformationModel model)
        {
            _lmb = lmb;
            _lmGvl = lmGvl;
            _informationModel = model;
            _baseTypeGen = baseTypeGen;
            _variantGen = new VariantLmGenerator(lmb, lmGvl, this, _baseTypeGen);
        }

        /// <summary>
        /// Messages from the base type generator come first, then those from the variant generator;
        /// both are read lazily, so enumerating after further generation also includes the later
        /// messages.
        /// </summary>
        internal IEnumerable<string> ConversionMessages => _baseTypeGen.ConversionMessages.Concat(_variantGen.ConversionMessages);

        /// <summary>
        /// Creates an initialization expression for an instance of the UA NodeSet <see cref="ByteString"/> type
        /// </summary>
        /// <param name="bytes">Bytes to be encoded in the UA ByteString instance</param>
        /// <returns>An initialization expression for an instance of the UA NodeSet <see cref="ByteString"/> type</returns>
        internal IExpression ForByteString(byte[] bytes)
        {
            // add the actual bytes in a temp array and ...
            var lstData = new List<IExpression>(bytes.Length);
            // Each byte becomes its own literal element, so the generated array grows linearly
            // with the input; an empty array yields an empty element list and Length 0.
            lstData.AddRange(bytes.Select(b => _lmb.CreateLiteralExpression(null, (long)b)));

            // The bytes cannot be inlined in the struct, so they go into a separate anonymous
            // array variable in the container, and the struct only holds its address.
            var tmpDataArray = _lmGvl.AddAnonArrayTypeVariableWithInitialValues("OpcUa_Byte", lstData);
            // Length must equal the element count of the temporary array, e.g. 16 bytes give
            // Length 16 and a 16-element OpcUa_Byte array.
            var result = _lmb.CreateStructureInitialisation(null, new List<IAssignmentExpression>()
            {
                CreateAssignment("Length", _lmb.CreateLiteralExpression(null, (long)bytes.Length)),
                CreateAssignment("Data", _lmGvl.AdrOfVar(tmpDataArray))
            });

            // ... reference/AdrOf that from inside the UA ByteString struct initialization
            return result;
        }

        /// <summary>
        /// Creates an initialization expression for an instance of the UA NodeSet <see cref="ExtensionObject"/> type
        /// </summary>
        /// <param name="value">The .NET <see cref="ExtensionObject"/> instance to translate into the UA NodeSet <see cref="ExtensionObject"/> type</param>
        /// <param name="bTranslatedToIec">If the ExtensionObj is an EncodeableType, so the Body of the object is filled, true is returned. Has to be translated into IEC.</param>
        /// <returns>An initialization expression for an instance of the UA NodeSet <see cref="ExtensionObject"/> type</returns>
        internal IExpression ForExtensionObject(ExtensionObject value, out bool bTranslatedToIec)
        {
            // Stays false on the early-return path, so callers can tell that the returned
            // initializer is empty.
            bTranslatedToIec = false;
            // If the Body doesn't have a binary encoding defined, no initializer could be created
            if (!(value.Body is IEncodeable))
                return _lmb.CreateStructureInitialisation(null, new List<IAssignmentExpression>(0));

            // From here on the body is always emitted with binary encoding, so the flag is true
            // whenever the body implements IEncodeable.
            bTranslatedToIec = true;
            int nEncodedSize;
            // The encoded size is taken from the same byte array that fills Body, so BodySize and
            // the ByteString Length always agree.
            var binaryEncodedBody = ForBinaryEncodedExtensionObject(value, out nEncodedSize);

            string EncodingStr = "OpcUa_ExtensionObjectEncoding_Binary";

            // the Body as extension object is not supported -> we use ExtensionObjectEncoding_Binary for any NodeState
            return _lmb.CreateStructureInitialisation(null, new List<IAssignmentExpression>()
            {
                CreateAssignment("TypeId", _baseTypeGen.ForExpandedNodeId(((IEncodeable)value.Body).BinaryEncodingId)),
                CreateAssignment("Encoding", CreateCompoAccessExpression("OpcUa_ExtensionObjectEncoding", EncodingStr)),
                CreateAssignment("Body", binaryEncodedBody),
                CreateAssignment("BodySize", _lmb.CreateLiteralExpression(null, (long)nEncodedSize))
            });
        }

        /// <summary>
        /// Creates an initialization expression for an instance of the UA NodeSet <see cref="ExtensionObject"/> type where the
        /// body is filled with the binary encoded value of the passed in .NET <see cref="ExtensionObject.Body"/> instance
        /// </summary>
        /// <param name="value">The .NET <see cref="ExtensionObject"/> instance to translate into the UA NodeSet <see cref="ExtensionObject"/> type</param>
        /// <param name="encodedSize">The size of the binary representation of the passed in .NET <see cref="ExtensionObject"/>, which will be written to <see cref="ExtensionObject.BodySize"/></param>
        /// <returns>An initialization expression for an instance of the UA NodeSet <see cref="ExtensionObject"/> type</returns>
        private IExpression ForBinaryEncodedExtensionObject(ExtensionObject value, out int encodedSize)
        {
            // The encoding is delegated to the information model, which knows the namespace table
            // needed to encode node ids inside the body.
            var rawBytes = _informationModel.GetBinaryEncodedExtensionObjectValue(value.Body);
            encodedSize = rawBytes.Length;
            return _lmb.CreateStructureInitialisation(null, new List<IAssignmentExpression>()
            {
                CreateAssignment("Binary", ForByteString(rawBytes))
            });
        }

        /// <summary>
        /// Generates an initializer expression according to the NodeClass of the passed in UA NodeSet <paramref name="node"/> 
        /// </summary>
        /// <param name="node">The UA NodeSet instance for which to generate an initialization expression</param>
        /// <returns>The initialization expression</returns>
        internal IExpression ForElementDescription(NodeState node)
        {
            // Each case writes exactly one named member of the description union; the member name
            // must match the node class, since the runtime picks the member by class.
            switch (node.NodeClass)
            {
                case NodeClass.Object:
                    return _lmb.CreateStructureInitialisation(null, new List<IAssignmentExpression>()
                    {
                        CreateAssignment("object", ElementDescriptionForObject((BaseObjectState)node))
                    });
                case NodeClass.Variable:
                    return _lmb.CreateStructureInitialisation(null, new List<IAssignmentExpression>()
                    {
                        CreateAssignment("variable", ElementDescriptionForVariable((BaseVariableState)node))
                    });

                case NodeClass.Method:
                    return _lmb.CreateStructureInitialisation(null, new List<IAssignmentExpression>()
                    {
                        CreateAssignment("uamethod", ElementDescriptionForMethod((MethodState)node))
                    });

                // ObjectType and DataType share ElementDescriptionForType; only DataTypeState
                // instances get the extra definition members.
                case NodeClass.ObjectType:
                    return _lmb.CreateStructureInitialisation(null, new List<IAssignmentExpression>()
                    {
                        CreateAssignment("objectType", ElementDescriptionForType((BaseTypeState)node))
                    });

                case NodeClass.VariableType:
                    return _lmb.CreateStructureInitialisation(null, new List<IAssignmentExpression>()
                    {
                        CreateAssignment("variableType", ElementDescriptionForVariableType((BaseVariableTypeState)node))
                    });

                case NodeClass.ReferenceType:
                    return _lmb.CreateStructureInitialisation(null, new List<IAssignmentExpression>()
                    {
                        CreateAssignment("referenceType", ElementDescriptionForReferenceType((ReferenceTypeState)node))
                    });

                case NodeClass.DataType:
                    return _lmb.CreateStructureInitialisation(null, new List<IAssignmentExpression>()
                    {
                        CreateAssignment("dataType", ElementDescriptionForType((BaseTypeState)node)),
                    });

                // View and unspecified node classes get an empty initializer, so the union stays
                // at its default value.
                default:
                    return _lmb.CreateStructureInitialisation(null, new List<IAssignmentExpression>());
            }
        }

        /// <summary>
        /// Generates an initializer expression for a value of type <see cref="BaseObjectState"/>
        /// </summary>
        /// <param name="node">The Instance for which to generate the initializer expression</param>
        /// <returns>The initialization expression</returns>
        private IExpression ElementDescriptionForObject(BaseObjectState node)
        {
            return _lmb.CreateStructureInitialisation(null, new List<IAssignmentExpression>()
            {
                CreateAssignment("eventNotifier", _lmb.CreateLiteralExpression(null, (long)node.EventNotifier)),
            });
        }

        /// <summary>
        /// Generates an initializer expression for a value of type <see cref="BaseVariableState"/>
        /// </summary>
        /// <param name="node">The Instance for which to generate the initializer expression</param>
        /// <returns>The initialization expression</returns>
        private IExpression ElementDescriptionForVariable(BaseVariableState node)
        {
            // The flags are written before the optional members and tell the runtime which of them
            // were initialized; a flag and its member must be added or removed together.
            bool bValueAvailable = node.Value != null;
            // A negative ValueRank (scalar or any rank) never gets array dimensions, even if the
            // node carries them.
            bool bHasArrayDimensions = (node.ValueRank >= 0) && (node.ArrayDimensions != null);
            // Zero is treated as "not set", so an explicit interval of 0 is indistinguishable from
            // no interval.
            bool bMinimumSamplingIntervalSet = node.MinimumSamplingInterval != 0;

            var assignments = new List<IAssignmentExpression>() // the # of elems is known, but the initialized number may differ (if the isValue-boolean is false)
            {
                CreateAssignment("bValueAvailable", _lmb.CreateLiteralExpression(null, bValueAvailable)),
                CreateAssignment("dataType", _baseTypeGen.ForNodeId(node.DataType)),
                CreateAssignment("i32ValueRank", _lmb.CreateLiteralExpression(null, (long)node.ValueRank)),
                CreateAssignment("accessLevel", _lmb.CreateLiteralExpression(null, (long)node.AccessLevel)),
                CreateAssignment("useraccesslevel", _lmb.CreateLiteralExpression(null, (long)node.UserAccessLevel)),
                CreateAssignment("historizing", _lmb.CreateLiteralExpression(null, node.Historizing)),
                CreateAssignment("bMinimumSamplingIntervalSet", _lmb.CreateLiteralExpression(null, bMinimumSamplingIntervalSet)),
                CreateAssignment("bArrayDimensionSet", _lmb.CreateLiteralExpression(null, bHasArrayDimensions)),
            };

            // When the value is null the member is left out entirely and only bValueAvailable
            // false tells the runtime to ignore it.
            if (bValueAvailable)
            {
                assignments.Add(CreateAssignment("value", _variantGen.ForVariant(node.WrappedValue)));
            }

            if (bMinimumSamplingIntervalSet)
            {
                assignments.Add(CreateAssignment("minimumSamplingInterval", _lmb.CreateLiteralExpression(null, node.MinimumSamplingInterval)));
            }

            if (bHasArrayDimensions)
            {
                assignments.Add(CreateAssignment("arrayDimensions", _variantGen.ForListLikeVariant(node.ArrayDimensions)));
            }

            return _lmb.CreateStructureInitialisation(null, assignments);
        }

        /// <summary>
        /// Generates an initializer expression for a value of type <see cref="MethodState"/>
        /// </summary>
        /// <param name="node">The Instance for which to generate the initializer expression</param>
        /// <returns>The initialization expression</returns>
        private IExpression ElementDescriptionForMethod(MethodState node)
        {
            return _lmb.CreateStructureInitialisation(null, new List<IAssignmentExpression>()
            {
                CreateAssignment("executable", _lmb.CreateLiteralExpression(null, node.Executable)),
                CreateAssignment("userExecutable", _lmb.CreateLiteralExpression(null, node.UserExecutable)),
            });
        }

        /// <summary>
        /// Generates an initializer expression for a value of type <see cref="BaseTypeState"/>, which also handles creation
        /// of handling of the additional members of a <see cref="DataTypeState"/> instance.
        /// </summary>
        /// <param name="node">The Instance for which to generate the initializer expression</param>
        /// <returns>The initialization expression</returns>
        private IExpression ElementDescriptionForType(BaseTypeState node) // BaseTypeState == is also used for DataTypes
        {
            var assignments = new List<IAssignmentExpression>()
            {
                CreateAssignment("isAbstract", _lmb.CreateLiteralExpression(null, node.IsAbstract)),
            };

            if (node is DataTypeState dataType)
            {
                // For a DataTypeDefinition whose body is not IEncodeable, an empty initializer is
                // still assigned, and bDataTypeDefinitionSet is false.
                var value = ForExtensionObject(dataType.DataTypeDefinition ?? new ExtensionObject(), out bool bTranslatedToIec);
                assignments.Add(CreateAssignment("bDataTypeDefinitionSet", _lmb.CreateLiteralExpression((null), bTranslatedToIec)));
                assignments.Add(CreateAssignment("dataTypeDefinition", value));
            }
            return _lmb.CreateStructureInitialisation(null, assignments);
        }

        /// <summary>
        /// Generates an initializer expression for a value of type <see cref="BaseVariableTypeState"/>
        /// </summary>
        /// <param name="node">The Instance for which to generate the initializer expression</param>
        /// <returns>The initialization expression</returns>
        private IExpression ElementDescriptionForVariableType(BaseVariableTypeState node)
        {
            // Unlike variables, array dimensions here are written whenever present, regardless of
            // ValueRank.
            bool bValueIsAvailable = node.Value != null;
            bool bArrayDimExist = node.ArrayDimensions != null;

            var assignments = new List<IAssignmentExpression>()
            {
                CreateAssignment("dataType", _baseTypeGen.ForNodeId(node.DataType)),
                CreateAssignment("i32ValueRank", _lmb.CreateLiteralExpression(null, (long)node.ValueRank)),
                CreateAssignment("isAbstract", _lmb.CreateLiteralExpression(null, node.IsAbstract)),
                CreateAssignment("bValueSet", _lmb.CreateLiteralExpression(null, bValueIsAvailable)),
                CreateAssignment("bArrayDimensionsSet", _lmb.CreateLiteralExpression(null, bArrayDimExist)),
            };
            if (bValueIsAvailable)
            {
                assignments.Add(CreateAssignment("value", _variantGen.ForVariant(node.WrappedValue)));
            }

            if (bArrayDimExist)
            {
                assignments.Add(CreateAssignment("arrayDimensions", _variantGen.ForListLikeVariant(node.ArrayDimensions)));

            }

            return _lmb.CreateStructureInitialisation(null, assignments);
        }

        /// <summary>
        /// Generates an initializer expression for a value of type <see cref="ReferenceTypeState"/>
        /// </summary>
        /// <param name="node">The Instance for which to generate the initializer expression</param>
        /// <returns>The initialization expression</returns>
        private IExpression ElementDescriptionForReferenceType(ReferenceTypeState node)
        {
            // Null and empty inverse names are both treated as absent, so no inverseName member is
            // generated for them.
            bool bInverseNameSet = !LocalizedText.IsNullOrEmpty(node.InverseName);

            var assignments = new List<IAssignmentExpression>()
            {
                CreateAssignment("isAbstract", _lmb.CreateLiteralExpression(null, node.IsAbstract)),
                CreateAssignment("symmetric", _lmb.CreateLiteralExpression(null, node.Symmetric)),
                CreateAssignment("bInverseNameSet", _lmb.CreateLiteralExpression(null, bInverseNameSet)),
            };

            if (bInverseNameSet)
            {
                assignments.Add(CreateAssignment("inverseName", _baseTypeGen.ForLocalizedText(node.InverseName)));
            }
            return _lmb.CreateStructureInitialisation(null, assignments);
        }

        /// <summary>
        /// Helper method to create an assignment inside a language model expression
        /// </summary>
        /// <param name="structMember">The name of the member of the expression to assign the value to</param>
        /// <param name="value">The value expression to assign</param>
        /// <returns>The assignment expression that can be added inside a further language model expression</returns>
        internal IAssignmentExpression CreateAssignment(string structMember, IExpression value)
        {
            // The member name is emitted as a plain variable expression, so a misspelled name is
            // not caught here but only when the generated code is compiled.
            return _lmb.CreateAssignmentExpression(null, _lmb.CreateVariableExpression(null, structMember), value);
        }

        /// <summary>
        /// Helper method to create a component access expression representing an access of an enum-type
        /// to one of its valid values
        /// </summary>
        /// <param name="valueQualifier">The fully qualified type name of the enum-type to access the value of</param>
        /// <param name="value">The  value of the enum-type to access</param>
        private IExpression CreateCompoAccessExpression(string valueQualifier, string value)
        {
            // Produces Qualifier.Value, e.g.
            // OpcUa_ExtensionObjectEncoding.OpcUa_ExtensionObjectEncoding_Binary.
            return _lmb.CreateCompoAccessExpression(null, _lmb.CreateVariableExpression(null, valueQualifier), _lmb.CreateVariableExpression(null, value));
        }

    }
}
