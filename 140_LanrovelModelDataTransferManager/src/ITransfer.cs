using Lanrovel.Model.Device;

namespace Lanrovel.Model.DataTransferManager
{
	/// <summary>
	/// A single transfer to one device, run through Execute and stopped through Abort, with
	/// progress reported to the given handler.
	/// </summary>
	public interface ITransfer
	{
		/// <summary>
		/// Returns the device related to the transfer operation.
		/// </summary>
		IDevice Device { get; }
		/// <summary>
		/// Returns the transfer operation state.
		/// </summary>
		TransferState State { get; }
		/// <summary>
		/// Returns whether the transfer has to be executed sequentially or can be executed in parallel.
		/// </summary>
		bool IsSequential { get; }
		/// <summary>
		/// Runs the transfer operation.
		/// </summary>
		/// <param name="messageHandler">Message Handler</param>
		void Execute(ITransferMessageHandler messageHandler);
		/// <summary>
		/// Aborts the transfer operation.
		/// </summary>
		void Abort();
	}
}
