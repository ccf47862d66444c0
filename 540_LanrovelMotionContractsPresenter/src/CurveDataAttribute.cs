using System;
using System.Globalization;
using System.Resources;

namespace Lanrovel.Motion.Contracts.Presenter
{
    /// <summary>
    /// Attributes that are used in the Curve Data Presenter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property,AllowMultiple = false)] 
    public sealed class CurveDataAttribute : Attribute
    {
        /// <summary>
        /// Gets header text depending on the culture.
        /// </summary>
        public string HeaderText
        {
            get { return this.headerText; }
        }

        /// <summary>
        /// Gets resource name for the property.
        /// </summary>
        public string ResourceName
        {
            get { return this.resourceName; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CurveDataAttribute"/> class.
        /// </summary>
        /// <param name="resourceName">Name of the resource.</param>
        public CurveDataAttribute(string resourceName)
        {
            // A new ResourceManager is built for every attribute instance, and the header is
            // resolved once, here, from the culture current when the attribute is constructed. A
            // later culture change does not update HeaderText.
            ResourceManager resourceManager =
                new ResourceManager(xxystehysyibiopqt.ozo, typeof(Resources).Assembly);
            // GetString returns null when no resource has this name, so HeaderText can be null
            // even though the field starts as an empty string.
            this.headerText = resourceManager.GetString(
                resourceName, CultureInfo.CurrentCulture);
            // ResourceName keeps the key itself, so callers can look the header up again in
            // another culture.
            this.resourceName = resourceName;
        }

        private string headerText = string.Empty;
        private string resourceName = string.Empty;
    }
}
