/*
 * Collects a plain-text installation log in memory by subscribing to three events of a package
 * installation context. The constructor attaches the handlers and starts the buffer with a list of
 * the machine's users. Each raised event then appends a block to that same buffer, and
 * GetLogInformation returns everything gathered so far. Dispose detaches the handlers and empties
 * the buffer, so later reads return an empty string.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class Logger : IDisposable
	{
		#region Fields

		private readonly IPackageInstallationContext _context;
		/// <summary>
		/// The one buffer shared by the constructor and all three handlers, so entries appear in
		/// the order the events are raised.
		/// </summary>
		private readonly StringBuilder _sbTemp = new StringBuilder();

		#endregion

		#region Construction/Destruction

		internal Logger(IPackageInstallationContext context)
		{
			_context = context ?? throw new ArgumentNullException("context");

			_context.LogItem += OnLogItem;
			_context.LogItemInfo += OnLogItemInfo;
			_context.LogItemException += OnLogItemException;

			var info = Common.EnumerateUsers();
			_sbTemp.Length = 0;
			_sbTemp.AppendLine("Users on this machine:");
			foreach (string stToDo in info)
				_sbTemp.AppendLine("   " + stToDo);
			_sbTemp.AppendLine();
		}
		public void Dispose()
		{
			_context.LogItem -= OnLogItem;
			_context.LogItemInfo -= OnLogItemInfo;
			_context.LogItemException -= OnLogItemException;

			_sbTemp.Clear();
		}

		#endregion

		#region Methods

		internal string GetLogInformation()
		{
			return _sbTemp.ToString();
		}

		private void OnLogItem(object sender, LogItemEventArgs e)
		{
			_sbTemp.AppendLine("================================================================================");
			_sbTemp.AppendLine(string.Format("Kind:            {0}", e.Item.GetKindText()));
			_sbTemp.AppendLine(string.Format("Data:            {0}", e.Item.GetDataText()));
			_sbTemp.AppendLine(string.Format("Data ID:         {0}", e.Item.GetDataId(_context)));
			_sbTemp.AppendLine(string.Format("Current profile: {0}", e.CurrentTargetProfile));
			_sbTemp.AppendLine("================================================================================");
			_sbTemp.AppendLine();
		}
		private void OnLogItemInfo(object sender, LogItemInfoEventArgs e)
		{
			// The event's pattern is used as a composite format string, so braces in it are
			// placeholders that are filled from Args.
			_sbTemp.AppendLine(string.Format(e.Pattern, e.Args));
			_sbTemp.AppendLine();
		}
		private void OnLogItemException(object sender, LogItemExceptionEventArgs e)
		{
			_sbTemp.AppendLine(e.Exception.Message);
			_sbTemp.AppendLine("Stack trace follows:");
			_sbTemp.AppendLine(e.Exception.StackTrace);
			_sbTemp.AppendLine();
		}

		#endregion
	}

}
