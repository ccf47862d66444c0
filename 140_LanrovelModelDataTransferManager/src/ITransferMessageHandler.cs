namespace Lanrovel.Model.DataTransferManager
{
	/// <summary>
	/// Receives the events of transfers and of the process that groups them so a user interface can
	/// show them. Per-transfer calls name the transfer, while NotifyProcessFinished and
	/// NotifyAborting name the whole process. NotifyFinished is for a clean end of one transfer,
	/// whereas NotifyProcessFinished comes even when transfers did not succeed.
	/// </summary>
	public interface ITransferMessageHandler
	{
		/// <summary>
		/// Called if the data transfer is in progress
		/// </summary>
		/// <param name="transfer">The transfer operation raising the call</param>
		/// <param name="current">Progress entry value of the current progress</param>
		/// <param name="max">Progress entry value of the max progress</param>
		/// <param name="message">Message to be shown in the GUI</param>
		void NotifyProgress(ITransfer transfer, int current, int max, string message);

		/// <summary>
		/// Called in case of a error occurred during data transfer
		/// </summary>
		/// <param name="transfer">The transfer operation raising the call</param>
		/// <param name="message">Error message to be shown in the GUI</param>
		void NotifyError(ITransfer transfer, string message);

		/// <summary>
		/// Called when the data transfer process is cleanly finished.
		/// </summary>
		/// <param name="transfer">The transfer operation raising the call</param>
		void NotifyFinished(ITransfer transfer);

		/// <summary>
		/// Called when the data transfer process is finished (however, the transfer does not necessarily need have been successful)
		/// </summary>
		/// <param name="transferProcess">The transfer process</param>
		void NotifyProcessFinished(ITransferProcess transferProcess);

		/// <summary>
		/// Called when the data transfer is in progress
		/// </summary>
		/// <param name="transfer">The transfer operation raising the call</param>
		/// <param name="message">Message to be shown in the GUI</param>
		void NotifyMessage(ITransfer transfer, string message);

		/// <summary>
		/// Called when the data transfer process is aborted or aborting
		/// </summary>
		/// <param name="transferProcess">The transfer process</param>
		void NotifyAborting(ITransferProcess transferProcess);
	}
}
