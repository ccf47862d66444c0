/*
 * Turns the Customers XML element into Customer wrappers, one per Customer child, and rebuilds
 * them on every read.
 */
namespace Lanrovel.Engineering.Customization
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    internal class Customers
    {
        #region fields

        private readonly XElement customersElement;
        #endregion

        #region construction

        public Customers(XElement customersElement)
        {
            this.customersElement = customersElement;
        }
        #endregion

        #region properties

        public IEnumerable<Customer> CustomersList
        {
            get
            {
                var customers = new List<Customer>();
                // A null element yields an empty list rather than null; Customization only creates
                // this object when the element exists.
                if (customersElement == null)
                {
                    return customers;
                }

                foreach (var customerElement in customersElement.Elements("Customer"))
                {
                    customers.Add(new Customer(customerElement));
                }

                return customers;
            }
        }
        #endregion
    }
}
