/*
 * Supplies the message category and message type the print engine posts to the environment's
 * message storage, as OptionsHelper does when it clears stored printer data.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.PrintEngine
{
    [TypeGuid("{F264FBF5-657E-41BD-A791-154A663EA564}")]
	public class PrintMessageCategoy : IMessageCategory
	{
		#region Properties

		/// <summary>
		/// Category text comes from the string resources, and no icon is given.
		/// </summary>
		public string Text { get { return Strings.PrintCommandsCategoryText; } }
		public Icon Icon { get { return null; } }

		#endregion
	}

	public class PrintMessage : IMessage
	{
		#region Constructors

		public PrintMessage(string text, Severity severity)
		{
			this.Text = text;
			this.Severity = severity;
		}

		#endregion

		#region IMessage Members

		/// <summary>
		/// These fixed values tie each message to no project, object or source position, so only
		/// text and severity carry information.
		/// </summary>
		public int ProjectHandle { get { return -1; } }
		public Guid ObjectGuid { get { return Guid.Empty; } }
		public long Position { get { return 0; } }
		public short PositionOffset { get { return 0; } }
		public short Length { get { return 0; } }

		#endregion

		#region Properties

		public string Text { get; private set; }
		public Severity Severity { get; private set; }

		#endregion
	}
}
