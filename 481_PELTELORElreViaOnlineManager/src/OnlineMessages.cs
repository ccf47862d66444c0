using System;

using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// Helper for reporting online errors to the user
	/// </summary>
	internal static class OnlineMessages
	{
		/// <summary>
		/// guidObj is not passed on; the message carries only the text.
		/// </summary>
		public static void Error(Guid guidObj, string text)
		{
			APEnvironment.MessageService.Error(text, "ErrorOnlineMessages");
		}
	}

	/// <summary>
	/// Simple message of the online manager
	/// </summary>
	public class OnlineManagerMessage : IMessage
	{
		/// <summary>
		/// Only Text is set here. Severity, position and the other properties keep their defaults
		/// until assigned.
		/// </summary>
		public OnlineManagerMessage(string message)
		{
			this.Text = message;
		}

		public short Length { get; set; }

		public long Position { get; set; }

		public Severity Severity { get; set; }

		public Guid ObjectGuid { get; set; }

		public short PositionOffset { get; set; }

		public string Text { get; set; }

		public int ProjectHandle { get; set; }
	}
}
