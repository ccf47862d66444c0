/*
 * Event data carrying the array of available loggers and the currently selected logger. Both are
 * stored exactly as passed, so every handler sees the same array instance.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	class LoggerUpdatedEventArgs : EventArgs
	{
		readonly LoggerInfo[] _loggers;
		readonly LoggerInfo _currentLogger;

		public LoggerUpdatedEventArgs( LoggerInfo[] loggers, LoggerInfo currentLogger )
		{
			_loggers = loggers;
			_currentLogger = currentLogger;
		}

		public LoggerInfo[] Loggers
		{
			get
			{
				return _loggers;
			}
		}

		public LoggerInfo CurrentLogger
		{
			get
			{
				return _currentLogger;
			}
		}
	}
}
