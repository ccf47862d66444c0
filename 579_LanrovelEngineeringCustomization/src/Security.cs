/*
 * Reads security options from the attributes of the optional Security element.
 */
namespace Lanrovel.Engineering.Customization
{
    using System.Xml.Linq;
    using Contracts.Model;

    internal class Security : ISecurity
    {
        #region fields

        private readonly XElement securityElement;
        #endregion

        #region construction

        public Security(XElement securityElement)
        {
            this.securityElement = securityElement;
        }
        #endregion

        #region ISecurity members

        public bool SupportVersion1
        {
            get
            {
                // Off by default: true only when the SupportVersion1 attribute exists and parses
                // as true. A missing element, a missing attribute or invalid text all give false.
                if (securityElement != null)
                {
                    var attribute = securityElement.Attribute("SupportVersion1");
                    if (attribute != null)
                    {
                        bool result;
                        if (bool.TryParse(attribute.Value, out result))
                        {
                            return result;
                        }
                    }
                }

                return false;
            }
        }
        #endregion
    }
}
