using System;

namespace PELTELOR.ElreVia.RepTool
{
	/// <summary>
	/// Offers message services on the console. At this, methods are defined to output an 
	/// error, a warning and a hint. Further there are methods to prompt a message.
	/// </summary>
	internal class MessageService : PELTELOR.ElreVia.Core.IMessageService
	{
		/// <summary>
		/// With that method an error can be output.
		/// </summary>
		/// <param name="stMessage">predefined error</param>
		public void Error(string stMessage)
		{
			// Messages go to standard output only; nothing here writes to the error stream, so
			// callers cannot separate errors from other output by stream.
			Console.WriteLine("Error: {0}", stMessage);
		}

		/// <summary>
		/// With that method a warning can be output.
		/// </summary>
		/// <param name="stMessage">predefined warning</param>
		public void Warning(string stMessage)
		{
			Console.WriteLine("Warning: {0}", stMessage);
		}

		/// <summary>
		/// With that method a hint can be output.
		/// </summary>
		/// <param name="stMessage">predefined hint</param>
		public void Information(string stMessage)
		{
			Console.WriteLine("Information: {0}", stMessage);
		}

		/// <summary>
		/// With that method a message is prompted.
		/// </summary>
		/// <param name="stMessage">message that should be prompted</param>
		/// <param name="choice">options</param>
		/// <param name="defaultResult">default value</param>
		/// <returns>The default value</returns>
		public PELTELOR.ElreVia.Core.PromptResult Prompt(string stMessage, PELTELOR.ElreVia.Core.PromptChoice choice, PELTELOR.ElreVia.Core.PromptResult defaultResult)
		{
			// Never reads input: the default result is printed and returned at once, so a run
			// never blocks waiting for a user and the choice argument is ignored.
			Console.WriteLine("Prompt (answer is {0}): {1}", defaultResult, stMessage);
			return defaultResult;
		}


		/// <summary>
		/// With that method a message (prompt) is displayed together with items
		/// (errors, warnings or informations). All items are selected.
		/// </summary>
		/// <param name="stMessage">message that should be prompted</param>
		/// <param name="items">items, e.g. errors, warnings, informations</param>
		/// <param name="choice">options</param>
		/// <param name="defaultResult">default value</param>
		/// <param name="selection">boolean array of selection</param>
		/// <returns>The default value</returns>
		public PELTELOR.ElreVia.Core.PromptResult Prompt(string stMessage, object[] items, PELTELOR.ElreVia.Core.PromptChoice choice, PELTELOR.ElreVia.Core.PromptResult defaultResult, out bool[] selection)
		{
			// Null items throws here before any selection is assigned.
			Console.WriteLine("Prompt (answer for {0} item(s) is {1}): {2}", items.Length, defaultResult, stMessage);
			// Every item is marked selected, so a caller acting on the selection handles all
			// items; an empty items array gives an empty selection.
			selection = new bool[items.Length];
			for (int i = 0; i < selection.Length; i++)
				selection[i] = true;
			return defaultResult;
		}
	}
}
