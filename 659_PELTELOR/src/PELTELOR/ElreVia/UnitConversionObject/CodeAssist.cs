using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.PlcLogicObject;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.UnitConversionObject
{
    #region class ConversionMethodsInputAssistantItemProvider
    /// <summary>
    /// Supplies the unit conversion entries for the input assistant; its text getters all return
    /// null, so items show only an icon and the provider name.
    /// </summary>
    [TypeGuid("{5DF64087-2C88-4239-8623-97ABF438CF8E}")]
    internal sealed class ConversionMethodsInputAssistantItemProvider : ElreVia.InputAssistant.IGeneratedCodeInputAssistantItemProvider2
    {
        /// <summary>
        /// Gets the icon for the small list view.
        /// </summary>
        /// <returns>The icon for the small list view.</returns>
        public System.Drawing.Icon SmallIcon
        {
            // The icon is loaded by manifest resource name, so renaming or moving the .ico file
            // breaks this lookup.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.UnitConversionObject.Resources.STMethodSmall.ico"); }
        }

        /// <summary>
        /// Returns the Html documentation for the specified item.
        /// </summary>
        /// <param name="stItem">Selected item (row of items has the same name but is provided by different providers).</param>
        /// <returns>
        /// Complete Html documentation
        /// </returns>
        public string GetHtmlDocumentation(string stItem)
        {
            return null;
        }

        /// <summary>
        /// Name shown as the source of the items in the input assistant.
        /// </summary>
        public string Provider
        {
            get { return Strings.UnitConversion; }
        }

        public System.Drawing.Icon GetEmbeddedItemIcon(string stItem, string stParentItem)
        {
            return null;
        }

        public string GetEmbeddedItemHtmlDocumentation(string stItem, string stParentItem)
        {
            return null;
        }

        public string GetDocumentation(string stItem)
        {
            return null;
        }

        public string GetEmbeddedItemDocumentation(string stItem, string stParentItem)
        {
            return null;
        }
    }
    #endregion

    #region class GenericAttribute
    /// <summary>
    /// Attribute that carries nothing but its name.
    /// </summary>
    internal class GenericAttribute : IAttribute
    {
        string _name;

        public GenericAttribute(string name)
        {
            _name = name;
        }

        #region IAttribute Members

        public string Name
        {
            get { return _name; }
        }

        #endregion
    }
    #endregion
    /// <summary>
    /// Provides standard attributes for every object the metaobject provides support for.
    /// </summary>
    [TypeGuid("{8F653B21-A7D0-40E3-B51D-3ADFAE2589C6}")]
    internal class UnitConversionAttributeProvider : IAttributeProvider
    {
        /// <summary>
        /// Filled once in the constructor and handed out as is, so every object gets the same
        /// single attribute.
        /// </summary>
        LList<IAttribute> _attributes = new LList<IAttribute>();

        public UnitConversionAttributeProvider()
        {
            // Marks the objects as generated input assistant items.
            _attributes.Add(new GenericAttribute("generated_intellisense_item"));
        }

        #region IAttributeProvider Members

        public IEnumerable<IAttribute> ProvidedAttributes
        {
            get { return _attributes; }
        }

        #endregion
    }
}
