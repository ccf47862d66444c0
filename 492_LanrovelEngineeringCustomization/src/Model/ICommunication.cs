using System.Collections.Generic;
using System.Globalization;

namespace Lanrovel.Engineering.Customization.Contracts.Model
{
	/// <summary>
	/// Provides access to the communication settings when using a customized program.
	/// </summary>
	/// <remarks>
	/// Since newer versions of Engineering Tools will remove resources from 
	/// <see cref="Services.ICustomization.CompanyNameKey"/> program settings, so <see langword="null"/> should 
	/// be returned in the properties to allow to use the default values.
	/// </remarks>
	public interface ICommunication
	{
		/// <summary>
		/// Gets all the available communication channels.
		/// </summary>
		IEnumerable<IChannelInfo> ChannelInfos { get; }

		/// <summary>
		/// Gets the specified channel.
		/// </summary>
		IChannelInfo GetChannelInfo(string channelName);

		/// <summary>
		/// Gets all connections.
		/// </summary>
		IEnumerable<IConnectionInfo> ConnectionInfos { get; }

		/// <summary>
		/// Returns whether a connection shall be visible in the user interface or not.
		/// </summary>
		/// <param name="connectionId">Id of the connection to check in <see cref="ConnectionInfos"/>.</param>
		/// <returns><see langword="true"/> if the connection is visible; otherwise, <see langword="false"/>.</returns>
		bool IsConnectionVisible(string connectionId);

		/// <summary>
		/// Gets the display text of a connection.
		/// </summary>
		/// <param name="connectionId">Id of the connection to get the text of in <see cref="ConnectionInfos"/>.</param>
		/// <param name="culture">Culture to get the text for.</param>
		/// <returns>
		/// The information the connection of the provided culture.
		/// </returns>
		/// <exception cref="System.InvalidOperationException">
		/// The resource ID is not available for channels custom.
		/// </exception>
		string GetConnectionText(string connectionId, CultureInfo culture);
	}
}
