using Lanrovel.Engineering;

namespace Lanrovel.Model.DataTransferManager
{
	/// <summary>
	/// Groups transfers to devices; IsRunning and Successful summarize the state of all transfers
	/// in the collection.
	/// </summary>
	public interface ITransferProcess
	{
		/// <summary>
		/// Returns the collection of the transfer operations.
		/// </summary>
		ReadOnlyCollection<ITransfer> Transfers { get; }
		/// <summary>
		/// Returns true if the transfer processes are still running.
		/// </summary>
		bool IsRunning { get; }
		/// <summary>
		/// Returns true if all the transfer processes are ended successfully.
		/// </summary>
		bool Successful { get; }
	}
}
