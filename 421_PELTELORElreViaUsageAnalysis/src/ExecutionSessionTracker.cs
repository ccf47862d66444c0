/*
 * Persists the statistics of one usage session and merges the statistics of all stored sessions. A
 * timer saves a snapshot of the view, command and termination trackers one minute after
 * construction and every minute after that. Each save overwrites the same file, named by the
 * session id. The engine's exit event marks a normal termination and saves once more.
 * RetrieveStatistics reads every session file in the folder, optionally deletes them, and returns
 * the merged totals as indented JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using PELTELOR.ElreVia.Utilities;
using Newtonsoft.Json;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.UsageAnalysis
{
	class ExecutionSessionTracker
	{
		System.Threading.Timer _timer;
		ActiveViewTracker _activeViewTracker = new ActiveViewTracker();
		CommandTracker _commandTracker = new CommandTracker();
		TerminationTracker _terminationTracker = new TerminationTracker();
		/// <summary>
		/// Hex text of a new GUID's hash code, used as this session's file name.
		/// </summary>
		string _id = Guid.NewGuid().GetHashCode().ToString("X");
		
		public ExecutionSessionTracker()
		{
			_timer = new System.Threading.Timer(_ =>
			{
				// periodically save data
				Save();
			}, null, TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1));
			APEnvironment.Engine.Exiting += OnExiting;
		}

		public string RetrieveStatistics(bool clearCache)
		{
			var directoryPath = Common.GetSpecialFilePath("AP", "ExecutionSessionStats");
			var files = Enumerable.Empty<string>();
			try
			{
				if (Directory.Exists(directoryPath))
				{
					files = Directory.GetFiles(directoryPath);
				}
			} catch
			{}

			// ToArray reads and parses every file before the delete loop runs. Files that can't be
			// read or parsed are dropped.
			var requests = files.Select(@file =>
			{
				try
				{
					return JsonConvert.DeserializeObject<ExecutionSessionRequest>(AuthFile.ReadAllText(@file));
				}
				catch
				{
					return null;
				}
			}).Where(request => request != null).ToArray();
			
			if (clearCache)
			{
				foreach (var file in files)
				{
					try
					{
						AuthFile.Delete(file);
					}
					catch
					{}
				}
			}
			return JsonConvert.SerializeObject(Merge(requests), Formatting.Indented);
		}

		/// <summary>
		/// Any failure, such as a null directory path or an I/O error, is swallowed so the timer
		/// and the exit handler keep running.
		/// </summary>
		private void Save()
		{
			try
			{
				var directoryPath = Common.GetSpecialFilePath("AP", "ExecutionSessionStats");
				Directory.CreateDirectory(directoryPath);
				var filePath = Path.Combine(directoryPath, _id);
				var content = JsonConvert.SerializeObject(new ExecutionSessionRequest
				{
					ViewDurations = _activeViewTracker.ToRequest(),
					CommandCounters = _commandTracker.ToRequest(),
					TerminationInfo = _terminationTracker.ToRequest()
				}, Formatting.Indented);
				AuthFile.WriteAllText(filePath, content);
			}
			catch
			{}
		}
		
		
		static ExecutionSessionRequest Merge(IEnumerable<ExecutionSessionRequest> requests)
		{
			return new ExecutionSessionRequest()
			{
				ViewDurations = ActiveViewTracker.Merge(requests.Select(r => r.ViewDurations)),
				CommandCounters = CommandTracker.Merge(requests.Select(r => r.CommandCounters)),
				TerminationInfo = TerminationTracker.Merge(requests.Select(r => r.TerminationInfo))
			};
		}
		
		/// <summary>
		/// A process that ends without this event leaves its last periodic snapshot with zero
		/// normal terminations, which Merge then counts as abnormal.
		/// </summary>
		void OnExiting()
		{
			_terminationTracker.NormalTermination();
			
			Save();
		}
	}
}
