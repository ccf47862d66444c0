namespace Lanrovel.Engineering.Customization.Contracts.Model
{
	/// <summary>
	/// Provides access to connection information.
	/// </summary>
	public interface IConnectionInfo
	{
		/// <summary>
		/// Gets the id of this connection.
		/// </summary>
		string Id { get; }

		/// <summary>
		/// Gets the <see cref="string"/> to display of this connection.
		/// </summary>
		/// <param name="lang">The language to get the information for.</param>
		/// <returns>The information of this connection in the specified language.</returns>
		string GetDisplayText(string lang);
	}
}
