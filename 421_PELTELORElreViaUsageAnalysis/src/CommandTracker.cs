/*
 * Counts executed commands per command type name. The constructor subscribes to the executed event
 * only when the command manager implements ICommandManager3; otherwise the counts stay empty.
 * ToRequest snapshots the counts under the lock, and the static Merge adds snapshots from several
 * sessions together.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.UsageAnalysis
{
	class CommandTracker
	{
		Dictionary<string, int> _counters = new Dictionary<string, int>();
		object _lock = new object();
		
		public CommandTracker()
		{
			if (APEnvironment.Engine.CommandManager is ICommandManager3 commandManager3)
			{
				commandManager3.CommandExecuted += OnCommandExecuted;
			}
		}
		
		public CommandCounterRequest[] ToRequest()
		{
			lock(_lock)
			{
				return _counters.Select(kvp => new CommandCounterRequest()
				{
					Identification = kvp.Key,
					Counter = kvp.Value
				}).ToArray();
			}
		}
		
		/// <summary>
		/// Sums counters per command type. For example, {X: 2} and {X: 3, Y: 1} give X 5 and Y 1.
		/// </summary>
		public static CommandCounterRequest[] Merge(IEnumerable<CommandCounterRequest[]> requests)
		{
			var summarized = new Dictionary<string, int>();
			foreach(var array in requests)
			{
				foreach(var request in array)
				{
					int durationSum;
					if (!summarized.TryGetValue(request.Identification, out durationSum))
					{
						durationSum = 0;
					}
					durationSum += request.Counter;
					summarized[request.Identification] = durationSum;
				}
			}
			return summarized.Select(kvp => new CommandCounterRequest()
			{
				Identification = kvp.Key,
				Counter = kvp.Value
			}).ToArray();
		}
		
		void OnCommandExecuted(object sender, CommandExecutedEventArgs e)
		{
			lock(_lock)
			{
				// Cancelled executions are not counted.
				if (!e.ExcecutionCancelled)
				{
					var commandType = e.Command.GetType().FullName;
					int counter;
					
					if(!_counters.TryGetValue(commandType, out counter))
					{
						counter = 0;
					}
					counter++;
					_counters[commandType] = counter;
				}
			}
		}
	}
}
