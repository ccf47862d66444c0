/*
 * Records, for one message, the position of its default-language column and the smallest position
 * among its other language columns, so that callers can check that the default language comes
 * first.
 */
using System;
 
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands
{
	internal sealed class MessageColumnOrderCheck
	{
		private int _iWhichMessage;
		private int _iDefaultLanguagePosition;
		private int _iMinimumLanguagePosition;

		internal MessageColumnOrderCheck(int iWhichMessage)
		{
			_iWhichMessage = iWhichMessage;
			// Starts at int.MaxValue so that IsValid holds while no other language position has
			// been reported.
			_iMinimumLanguagePosition = int.MaxValue;
		}

		internal void SetDefaultLanguagePosition(int iPosition)
		{
			_iDefaultLanguagePosition = iPosition;
		}

		internal void SetLanguagePosition(int iPosition)
		{
			_iMinimumLanguagePosition = Math.Min(_iMinimumLanguagePosition, iPosition);
		}

		/// <summary>
		/// Example: default at 3 and others at 5 and 4 give a minimum of 4, so the result is valid;
		/// another at 2 makes it invalid.
		/// </summary>
		internal bool IsValid
		{
			get { return _iDefaultLanguagePosition < _iMinimumLanguagePosition; }
		}

		internal int WhichMessage
		{
			get { return _iWhichMessage; }
		}

		internal int DefaultLanguagePosition
		{
			get { return _iDefaultLanguagePosition; }
		}
	}
}
