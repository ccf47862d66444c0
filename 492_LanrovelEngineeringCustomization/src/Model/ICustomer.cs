using System;
using System.Collections.Generic;

namespace Lanrovel.Engineering.Customization.Contracts.Model
{
	/// <summary>
	/// Informs about one customer.
	/// </summary>
	public interface ICustomer
	{
		/// <summary>
		/// Gets the customer id. This should be a new GUID.
		/// </summary>
		/// <value>
		/// The customer identifier.
		/// </value>
		Guid Id { get; }

		/// <summary>
		/// Gets the optional extra features in EASY Starter and package manager for this customer.
		/// </summary>
		IEnumerable<string> AdditionalFeatures { get; }
	}
}
