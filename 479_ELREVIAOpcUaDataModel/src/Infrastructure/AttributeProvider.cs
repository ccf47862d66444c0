/*
 * Builds, once in the constructor, the list of attributes this provider offers. It takes every
 * public static string field of OpcUaMappingAttributes that has no Obsolete attribute and wraps
 * the field's value in a MappingAttribute. ProvidedAttributes hands back that same list.
 */
namespace ELREVIA.OpcUaDataModel.Infrastructure
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using ELREVIA.OpcUaDataModel.Domain.IecTypeMapping;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using UI;

    [TypeGuid("{2BF0B030-44AB-49E8-B892-1F84E41E1809}")]
    public class OpcUaDataModelAttributeProvider : IAttributeProvider
    {
        private readonly List<IAttribute> _attributes = new List<IAttribute>();

        public OpcUaDataModelAttributeProvider()
        {
            AddAttributesForClass<OpcUaMappingAttributes>();
        }

        private void AddAttributesForClass<T>()
        {
            // Public|Static also returns const fields, so string constants are picked up as well
            // as static readonly ones.
            foreach (FieldInfo fieldInfo in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (fieldInfo.FieldType == typeof(string))
                {
                    if (!fieldInfo.GetCustomAttributes(typeof(ObsoleteAttribute), false).Any())
                    {
                        // The fields are static, so GetValue takes null as its target.
                        string value = fieldInfo.GetValue(null) as string;
                        _attributes.Add(new MappingAttribute(value));
                    }
                }
            }
        }

        public IEnumerable<IAttribute> ProvidedAttributes => _attributes;
    }

    /// <summary>
    /// Holds only a name, which is the string value read from the mapping field.
    /// </summary>
    class MappingAttribute : IAttribute
    {
        internal MappingAttribute(string name)
        {
            Name = name;
        }

        public string Name { get;}
    }
}
