namespace Lanrovel.OSLoader
{
	/// <summary>
	/// Structure with results of checking for tolerance in the firmware update
	/// </summary>
	public class CanBeExchangedResult
	{
		/// <summary>
		/// Constructor with only the result
		/// </summary>
		/// <param name="result"></param>
		public CanBeExchangedResult(bool result)
		{
			// Empty texts and reason None mark a passing result.
			this.Result = result;
			this.ResultText = string.Empty;
			this.ResultTextExchanged = string.Empty;
			this.ResultReason = CannotBeExchangedReason.None;
		}


		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="result"></param>
		/// <param name="text"></param>
		/// <param name="textEx"></param>
		/// <param name="reason"></param>
		public CanBeExchangedResult(bool result, string text, string textEx, CannotBeExchangedReason reason)
		{
			// Used for failures; text is the main message, and textEx gives the detail built for
			// the failing step.
			this.Result = result;
			this.ResultText = text;
			this.ResultTextExchanged = textEx;
			this.ResultReason = reason;
		}


		/// <summary>
		/// Checking process passed = true or not passed = false
		/// </summary>
		public bool Result { get; set; }


		/// <summary>
		/// The reason if the result is false
		/// </summary>
		public CannotBeExchangedReason ResultReason { get; set; }


		/// <summary>
		/// A reason text if the result is false
		/// </summary>
		public string ResultText { get; set; }


		/// <summary>
		/// A reason text if the result is false
		/// </summary>
		public string ResultTextExchanged { get; set; }
	}
}
