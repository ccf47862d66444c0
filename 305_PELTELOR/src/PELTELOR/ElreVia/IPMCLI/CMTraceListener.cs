using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.IPMCLI
{
	/// <summary>
	/// This class "listens" to trace messages from the PlugInManager
	/// </summary>
	internal class CMTraceListener : TraceListener
	{

		internal static readonly CMTraceListener SINGLETON = new CMTraceListener();

		public override void Write(string message)
		{
			// Only messages tagged with the 4-character prefix "CM: " reach stderr, with the
			// prefix cut off; everything else is dropped.
			if (message.StartsWith("CM: "))	// Output PlugInManager log to stderr
			{
				Console.Error.Write(message.Substring(4));
				Console.Error.Flush();
			}
		}

		public override void WriteLine(string message)
		{
			// Routed through Write so the same prefix filter applies.
			Write(message + Environment.NewLine);
		}
	}
}
