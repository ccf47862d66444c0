/*
 * Collects the visualization attribute names that the language model engine may check. The
 * provider's constructor walks the Attributes type and each public nested type of it, depth first.
 * It turns every public static string field, constants included, into a GenericAttribute. After
 * construction the list is only read through ProvidedAttributes.
 */
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// A simple string-based implementation of IAttribute.
    /// </summary>
    class GenericAttribute : IAttribute
    {
        private string _name;

        public GenericAttribute(string name)
        {
            _name = name;        
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }
    }

    /// <summary>
    /// This class provides attributes to support attribute checking of LanguageModelEngine.
    /// </summary>
    [TypeGuid("{B52E2A74-92F6-4231-BFC7-6CC12F8A766B}")]
    class VisualObjectAttributeProvider : IAttributeProvider
    {
        private LList<IAttribute> _attributes = new LList<IAttribute>();

        public VisualObjectAttributeProvider()
        {
            AddAttributesRecursively(typeof(Attributes));
        }

        /// <summary>
        /// Nested types are handled before the type's own fields, so the deepest names come first
        /// in the list. Only fields declared on each type itself are read, not inherited ones.
        /// </summary>
        private void AddAttributesRecursively(Type t)
        {
            foreach (Type type in t.GetNestedTypes())
            {
                AddAttributesRecursively(type);
            }

            foreach (System.Reflection.FieldInfo fieldInfo in t.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
            {
                if (fieldInfo.FieldType == typeof(String))
                {
                    string attributeName = (string)fieldInfo.GetValue(null);
                    System.Diagnostics.Debug.Assert(attributeName != null, string.Format("Failed to get string value from {0}.{1}", t.Name, fieldInfo.Name));
                    _attributes.Add(new GenericAttribute(attributeName));
                    // A name with capitals also gets a lower-case entry: "MyAttr" adds both
                    // "MyAttr" and "myattr". Nothing is deduplicated, so equal values from
                    // different fields appear twice.
                    if (attributeName.ToLowerInvariant() != attributeName)
                    {
                        _attributes.Add(new GenericAttribute(attributeName.ToLowerInvariant()));
                    }
                }
            }
        }

        public IEnumerable<IAttribute> ProvidedAttributes
        {
            get
            {
                return _attributes;
            }
        }
    }
}
