/*
 * Reads custom attributes from assembly metadata and turns them into type names and plain values.
 * ProcessAttributes walks a handle collection, finds the full name of each attribute's type
 * through its constructor, and passes the name and the attribute to a callback, so the caller
 * picks attributes by name. The Get methods then decode the chosen attribute's value blob. They
 * use the shared Disassembler as type provider, so argument types arrive as strings. Both fields
 * are set once in the constructor, and the handles passed in are resolved through _metaReader, so
 * they must come from that reader's metadata.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reflection.Metadata;

namespace ELREVIA.APPlugInAnalyzer.Internal;

internal class AttributeAnalyzer
{
    private readonly MetadataReader _metaReader;
    private readonly Disassembler _disassembler;

    public AttributeAnalyzer(MetadataReader metaReader, Disassembler disassembler)
    {
        _metaReader = metaReader;
        _disassembler = disassembler;
    }

    public void ProcessAttributes(CustomAttributeHandleCollection handles, Action<string, CustomAttribute> processAttrib)
    {
        foreach (CustomAttributeHandle h in handles)
        {
            CustomAttribute ca = _metaReader.GetCustomAttribute(h);
            // The constructor handle shows where the attribute type lives. A MemberReference
            // points into another assembly and a MethodDefinition into this one. Any other kind
            // throws and ends the whole walk.
            switch (ca.Constructor.Kind)
            {
                case HandleKind.MemberReference:
                {
                    MemberReference mr = _metaReader.GetMemberReference((MemberReferenceHandle)ca.Constructor);
                    // Only constructors whose parent is a plain TypeReference reach the callback.
                    // A parent of any other kind, such as a TypeSpecification, is skipped without
                    // a call.
                    if (mr.Parent.Kind == HandleKind.TypeReference)
                    {
                        TypeReference parent1 =
                            _metaReader.GetTypeReference((TypeReferenceHandle)mr.Parent);
                        string attribName = _metaReader.GetFullName(parent1, false);
                        processAttrib(attribName, ca);
                    }
                    break;
                }
                case HandleKind.MethodDefinition:
                {
                    MethodDefinition md = _metaReader.GetMethodDefinition((MethodDefinitionHandle)ca.Constructor);
                    TypeDefinitionHandle tdh = md.GetDeclaringType();
                    // A nil declaring type gives no name to report, so the attribute is skipped.
                    if (!tdh.IsNil)
                    {
                        TypeDefinition td = _metaReader.GetTypeDefinition(tdh);
                        string attribName = _metaReader.GetFullName(td);
                        processAttrib(attribName, ca);
                    }

                    break;
                }
                default:
                    throw new InvalidOperationException("Unhandled attribute kind");
            }
        }
    }

    public string GetFirstFixedValueAsString(CustomAttribute attrib)
    {
        CustomAttributeValue<string> attribValue = attrib.DecodeValue(_disassembler);
        // With no fixed arguments, FirstOrDefault yields a default typed argument whose Value is
        // null, so the result is an empty string rather than null.
        return attribValue.FixedArguments.FirstOrDefault().Value?.ToString() ?? string.Empty;
    }

    public string[] GetFirstFixedValueAsStringArray(CustomAttribute attrib)
    {
        CustomAttributeValue<string> attribValue = attrib.DecodeValue(_disassembler);

        // First throws InvalidOperationException when the attribute has no fixed arguments.
        CustomAttributeTypedArgument<string> value = attribValue.FixedArguments.First();
        // The Disassembler renders a string array as "System.String" plus "[]", and its Value is
        // then an ImmutableArray with one typed argument per element. For example {"a","b"} gives
        // ["a","b"], while a single string argument gives a one-element array.
        if (value.Type == "System.String[]")
        {
            ImmutableArray<CustomAttributeTypedArgument<string>>
                typedArgs = (ImmutableArray<CustomAttributeTypedArgument<string>>)value.Value;
            return typedArgs.Select(e => (string)e.Value).ToArray();
        }

        return new[] { (string)value.Value };
    }

    public object[] GetAttributeValues(CustomAttribute attrib, out IDictionary<string, string> namedValues)
    {
        CustomAttributeValue<string> attribValue = attrib.DecodeValue(_disassembler);

        var attribValueList = new List<object>(attribValue.FixedArguments.Length);
        // Each fixed argument becomes one element in order. String arrays stay string[];
        // everything else is reduced to its ToString text or null. An enum argument, for example,
        // gives the text of its underlying number.
        foreach (CustomAttributeTypedArgument<string> typedArg in attribValue.FixedArguments)
        {
            if (typedArg.Type == "System.String[]")
            {
                ImmutableArray<CustomAttributeTypedArgument<string>>
                    typedArgs = (ImmutableArray<CustomAttributeTypedArgument<string>>)typedArg.Value;
                attribValueList.Add(typedArgs.Select(e => (string)e.Value).ToArray());
            }
            else
            {
                attribValueList.Add(typedArg.Value?.ToString());    
            }
        }

        namedValues = new Dictionary<string, string>();
        foreach (CustomAttributeNamedArgument<string> na in attribValue.NamedArguments)
        {
            // Dictionary.Add throws ArgumentException if two named arguments share a name.
            namedValues.Add(na.Name, na.Value?.ToString());
        }

        return attribValueList.ToArray();
    }
}
