namespace Lanrovel.Engineering.Customization.Contracts.Model
{
	/// <summary>
	/// Provides access to a communication channel.
	/// </summary>
	public interface IChannelInfo
	{
		/// <summary>
		/// Gets the name of this channel.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Gets the text that is shown in the user interface when this 
		/// channel is used for communication.
		/// </summary>
		string DisplayText { get; }
	}
}
