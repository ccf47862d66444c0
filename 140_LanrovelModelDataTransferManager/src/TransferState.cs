namespace Lanrovel.Model.DataTransferManager
{
	/// <summary>
	/// Lifecycle of one transfer; Failed and Aborted are kept apart so an error is never reported
	/// as a user abort.
	/// </summary>
	public enum TransferState
	{
		/// <summary>
		/// The transfer operation is created but has not yet been started
		/// </summary>
		Initialized,
		/// <summary>
		/// The transfer operation has been started
		/// </summary>
		Running,
		/// <summary>
		/// The transfer operation ended successfully
		/// </summary>
		Successful,
		/// <summary>
		/// The transfer operation has been dismissed without a user abort request due to error
		/// </summary>
		Failed,
		/// <summary>
		/// The transfer operation has been ended after request of the user
		/// </summary>
		Aborted
	}
}
