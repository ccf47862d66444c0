/*
 * Supplies the list of attribute names used by the IEC code conversion. The constructor reads
 * every public static string field of three types through reflection and then adds a fixed set of
 * further names. Each name is wrapped in a small attribute object that only exposes Name. The list
 * is built once per instance, and ProvidedAttributes returns that same list.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.IECCodeConverter;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// Provides the attributes used for the conversion
    /// Provide attributes dynamically with reflection on conversion tool
    /// </summary>
    [TypeGuid("{C0708C3E-34E4-4C5B-B371-914D77360831}")]
    internal class IECCodeConverterAttributeProvider : IAttributeProvider
    {
        public IECCodeConverterAttributeProvider()
        {
            // Reflected names come first and the literal names follow; duplicates are not
            // filtered.
            AddAttributes(typeof(ElementInterfaceAttributes));
            AddAttributes(typeof(ConverterAttributes));
            AddAttributes(typeof(Pragmas));

            _attributes.Add(new GenericAttribute("visucodeconversion_additional_pou"));
            _attributes.Add(new GenericAttribute("visucodeconversion_predefinedidentifiers"));
            _attributes.Add(new GenericAttribute("visucodeconversion_clientdata_variable"));
            _attributes.Add(new GenericAttribute("visucodeconversion_complexelement_initprovider"));
            _attributes.Add(new GenericAttribute("visucodeconversion_genericsetter_stringtarget"));
            _attributes.Add(new GenericAttribute("visucodeconversion_genericsetter_visualelement"));
            _attributes.Add(new GenericAttribute("visucodeconversion_interfaceassembly"));
            _attributes.Add(new GenericAttribute("visucodeconversion_position_variable"));
            _attributes.Add(new GenericAttribute("visucodeconversion_publicobjectfactoryinterface"));
            _attributes.Add(new GenericAttribute("visucodeconversion_creategenericdynamicarrayelementgetter"));
            _attributes.Add(new GenericAttribute("visucodeconversion_genericsetter_initializedflag"));
            _attributes.Add(new GenericAttribute("visucodeconversion_typenodecrcid"));
            _attributes.Add(new GenericAttribute("ieccodeconversion_ignoreingettersetter"));
            _attributes.Add(new GenericAttribute("ieccodeconversion_publish"));
        }

        #region private

        private void AddAttributes(Type t)
        {
            // Public static fields include const fields, so declared constant names are picked up
            // as well.
            FieldInfo[] fields = t.GetFields(BindingFlags.Static | BindingFlags.Public);
            foreach (FieldInfo fi in fields)
            {
                // Only string fields are taken into account
                if (fi.FieldType == typeof(string))
                {
                    // Passing null as the instance works because only static fields were
                    // requested; in builds without Debug.Assert, a null value still becomes an
                    // attribute with a null name.
                    string stValue = fi.GetValue(null) as string;
                    Debug.Assert(stValue != null, string.Format("Failed to get string value from {0}.{1}", t.Name, fi.Name));    
                    _attributes.Add(new GenericAttribute(stValue));
                }
            }
        }
        
        #endregion private

        #region IAttributeProvider Members

        /// <summary>
        /// Callers get the internal list itself, not a copy.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IAttribute> ProvidedAttributes
        {
            get { return _attributes; }
        }

        #region Inner class

        /// <summary>
        /// provides getter
        /// </summary>
        private class GenericAttribute : IAttribute
        {
            private string _name;

            public GenericAttribute(string name)
            {
                _name = name;
            }

            public string Name
            {
                get { return _name; }
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// The field initializer runs before the constructor body, so the list exists when
        /// AddAttributes starts filling it.
        /// </summary>
        private LList<IAttribute> _attributes = new LList<IAttribute>();

        #endregion

        #endregion
    }
}
