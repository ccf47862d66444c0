/*
 * Wraps one Customer XML element and reads its id and feature names on every access, without
 * caching them.
 */
using System.Collections.Generic;
using System;
using System.Xml.Linq;
using Lanrovel.Engineering.Customization.Contracts.Model;
using Lanrovel.Engineering.Customization.Contracts.Services;

namespace Lanrovel.Engineering.Customization
{
    internal class Customer : ICustomer
    {

        #region fields

        private readonly XElement customerElement;
        #endregion

        #region construction

        public Customer(XElement customerElement)
        {
            this.customerElement = customerElement;
        }
        #endregion

        #region properties

        public Guid Id
        {
            get
            {
                // The attribute is parsed each time Id is read. A missing or non-GUID Id throws
                // CustomizationException instead of returning Guid.Empty.
                var attribute = customerElement.Attribute("Id");
                Guid customerId;
                if ((attribute != null) && Guid.TryParse(attribute.Value, out customerId))
                {
                    return customerId;
                }

                throw new CustomizationException("Invalid customization file: customer id invalid.");
            }
        }

        public IEnumerable<string> AdditionalFeatures
        {
            get
            {
                var additionalFeatures = new List<string>();
                // Each call builds a new list in document order. Empty AdditionalFeature elements
                // are skipped, and duplicates are kept.
                foreach (var customerFeatureElement in customerElement.Elements("AdditionalFeature"))
                {
                    if (!string.IsNullOrEmpty(customerFeatureElement.Value))
                    {
                        additionalFeatures.Add(customerFeatureElement.Value);
                    }
                }

                return additionalFeatures;
            }
        }
        #endregion
    }
}
