/*
 * Contract types for a logging library. CodeInfo is an immutable, value-compared call site, and
 * LogRow is a mutable record that gets a process-wide sequence Id and a UTC timestamp when it is
 * built. ILog's Create and Write take the caller's method, file and line through caller-info
 * attributes, and the fluent ILogExpression chain ends in Write. ILogger.Write receives a LogRow
 * together with an IMetaInfoTable, and ILogger raises Overflow with OverflowEventArgs, using the
 * QueueOptions defined here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Lanrovel.Logging.Contracts
{
    /// <summary>
    /// Two instances are equal when all three fields match, so different objects for one call site
    /// act as the same key in hash sets and dictionaries.
    /// </summary>
    public class CodeInfo : IEquatable<CodeInfo>
	{
		public string MethodName { get; }
		public string CodeFile { get; }
		public int LineNumber { get; }

		/// <summary>
		/// Shared instance; any other CodeInfo built from ("", "", 0) is equal to it.
		/// </summary>
		public static readonly CodeInfo Empty = new CodeInfo ("", "", 0);

		private readonly int hashCode;



		public CodeInfo (string method, string file, int line)
		{
			MethodName = method;
			CodeFile = file;
			LineNumber = line;

			hashCode = (MethodName?.GetHashCode () ?? 0) << 4 ^ (CodeFile?.GetHashCode () ?? 0) << 2 ^ LineNumber;
		}

		/// <summary>
		/// The cast to object makes this a reference null check, which keeps the overloaded
		/// operator from calling itself. A null c1 compares equal only to a null c2.
		/// </summary>
		public static bool operator != (CodeInfo c1, CodeInfo c2) => !(c1?.Equals (c2) ?? (object)c2 == null);
		public static bool operator == (CodeInfo c1, CodeInfo c2) => c1?.Equals (c2) ?? (object)c2 == null;

		/// <summary>
		/// String == is an ordinal comparison, so file paths that differ only in case are different
		/// call sites.
		/// </summary>
		public bool Equals (CodeInfo other) => (object)other != null && other.CodeFile == CodeFile && other.MethodName == MethodName && other.LineNumber == LineNumber;
		public override bool Equals (object obj) => Equals (obj as CodeInfo);
		public override int GetHashCode () => hashCode;

		public override string ToString () => $"{MethodName} @ {CodeFile}, Line {LineNumber}";
	}

	public class LogRow
	{
		public int Category { get; set; } = 0;
		public int Content { get; set; } = 0;
		public object Data { get; set; }
		public TimeSpan Duration { get; set; }
		public Exception Error { get; set; }
		public long Id { get; set; }
		public bool IsDetail { get; set; } = false;
		public string Key { get; set; }
		public LogLevel Level { get; set; }
		public IDictionary<string, object> Properties { get; }
		public int Scope { get; set; } = 0;
		public object Source { get; set; }
		public IList<IMetaInfo> SourceHierarchy { get; }
		public string Text { get; set; }
		public int Thread { get; set; } = 0;
		public DateTime Timestamp { get; set; }
		public int TracingId { get; set; } = 0;
		public CodeInfo TracingInfo { get; set; }

		/// <summary>
		/// Static, so every LogRow on every thread shares one counter.
		/// </summary>
		private static long logCounter = 0;



		public LogRow ()
		{
			// Interlocked makes each Id unique even when rows are built on several threads at
			// once. The first row in the process gets 1.
			Id = System.Threading.Interlocked.Increment (ref logCounter);
			Timestamp = DateTime.UtcNow;
			// The property is get-only, so this concurrent dictionary stays for the row's lifetime
			// and callers add entries to it instead of replacing it.
			Properties = new System.Collections.Concurrent.ConcurrentDictionary<string, object> ();
			SourceHierarchy = new List<IMetaInfo> ();
		}


		/// <summary>
		/// Only fields holding a non-default value are listed; the timestamp is always listed.
		/// </summary>
		// The level enum holds aliases, so its own ToString may give any of a value's names.
		private static string LevelName (LogLevel level) => level switch
		{
			LogLevel.Verbose => nameof (LogLevel.Verbose),
			LogLevel.Info => nameof (LogLevel.Info),
			LogLevel.Warning => nameof (LogLevel.Warning),
			LogLevel.Error => nameof (LogLevel.Error),
			_ => level.ToString ()
		};

		/// <summary>
		/// Each field is written as "Name=value, ", and the trailing ", " is trimmed at the end. A
		/// row with Level Warning and Text "x" gives "Timestamp=..., Level=Warning, Message=x".
		/// </summary>
		public override string ToString ()
		{
			var sb = new StringBuilder ();

			sb.Append ($"Timestamp={Timestamp}, ");

			// Category and Thread are listed only when positive, while Scope and Content are
			// listed for any non-zero value, negative ones included.
			if (Category > 0)
				sb.Append ($"Cat={Category}, ");
			// LevelName makes an alias print under its canonical name, so Debug prints as Verbose.
			if (Level != LogLevel.None)
				sb.Append ($"Level={LevelName (Level)}, ");
			if (Scope != 0)
				sb.Append ($"Scope={Scope}, ");
			if (Content != 0)
				sb.Append ($"Content={Content}, ");
			if (!string.IsNullOrEmpty (Text))
				sb.Append ("Message=" + Text + ", ");
			if (Data != null)
				sb.Append ($"Data={Data}, ");
			if (Duration != System.TimeSpan.Zero)
				sb.Append ($"Duration={Duration}, ");
			if (Error != null)
				sb.Append ($"Error={Error}, ");
			if (!string.IsNullOrEmpty (Key))
				sb.Append ("Key=" + Key + ", ");
			if (Thread > 0)
				sb.Append ($"T#{Thread}, ");
			// Printed without a label, in CodeInfo's "method @ file, Line n" form.
			if (TracingInfo != null)
				sb.Append ($"{TracingInfo}, ");

			return sb.ToString ().Trim (' ', ',');
		}
	}

	public class OverflowEventArgs : EventArgs
	{
		public int CurrentCount { get; }
		public QueueOptions Options { get; }



		public OverflowEventArgs (QueueOptions o, int cnt)
		{
			Options = o;
			CurrentCount = cnt;
		}
	}

	/// <summary>
	/// Unless they are set, OverflowBehaviour is None, the queue holds up to 100000 rows, and rows
	/// are handled in blocks of 1000.
	/// </summary>
	public class QueueOptions
	{
		public int DelayQueueBlockEmpty { get; set; } = 200;
		public bool EnableAsync { get; set; } = true;
		public int MaxQueueLength { get; set; } = 100000;
		public int QueueBlockLength { get; set; } = 1000;
		public QueueOverflowBehaviour OverflowBehaviour { get; set; }
	}

	public static class Constants
	{
		public static class Scope
		{
			public const int System = 10000;
		}
	}

	public interface ILog : IDisposable
	{
		Predicate<int> CategoryFilter { get; set; }
		Predicate<int> ContentFilter { get; set; }
		LogLevel DetailsQueueMinLevel { get; set; }
		int DetailsQueueSize { get; set; }
		bool IsEnabled { get; set; }
		bool IsCodeInfoEnabled { get; set; }
		LogLevel CodeInfoLogLevel { get; set; }
		bool IsSourceDataEnabled { get; set; }
		LogLevel MinLevel { get; set; }
		ILogExpression MuteExpression { get; }
		Predicate<LogRow> RowFilter { get; set; }
		Predicate<int> ScopeFilter { get; set; }

		/// <summary>
		/// If the caller leaves these arguments out, the compiler fills them with the calling
		/// member, the source path and the line. These are the same three values that CodeInfo's
		/// constructor takes.
		/// </summary>
		ILogExpression Create (
			[System.Runtime.CompilerServices.CallerMemberName] string method = "",
			[System.Runtime.CompilerServices.CallerFilePath] string file = "",
			[System.Runtime.CompilerServices.CallerLineNumber] int line = 0
		);
		IMetaLogInfo RegisterSource (object source);
		/// <summary>
		/// The zero defaults for category, scope and content match LogRow's defaults, which
		/// LogRow.ToString leaves out.
		/// </summary>
		void Write (LogLevel lvl, string text, int category = 0, int scope = 0, int content = 0, object source = null, [System.Runtime.CompilerServices.CallerMemberName] string method = "", [System.Runtime.CompilerServices.CallerFilePath] string file = "", [System.Runtime.CompilerServices.CallerLineNumber] int line = 0);
	}

	public interface ILogReader
	{
		IEnumerable<LogRow> ReadRows (string file);
	}

	public interface ILogExpression
	{
		bool IsMute { get; }

		ILogExpression Category (int content);
		ILogExpression Content (int content);
		ILogExpression DeferredLevel (LogLevel level);
		ILogExpression Error (Exception e);
		ILogExpression FlushAllDetailsWhen (bool condition);
		ILogExpression If (bool condition);
		ILogExpression If (Func<bool> match);
		ILogExpression IsDetail (bool value);
		ILogExpression Key (string key);
		ILogExpression Level (LogLevel level);
		ILogExpression Scope (int scope);
		ILogExpression Set (string key, object value);
		ILogExpression Source (object source);
		ILogExpression StartSpan ();
		ILogExpression Text (string msg, params object[] p);
		ILogExpression Text (Func<string> msg);

		void Write ();
	}

	public interface ILogger : IDisposable
	{
		event EventHandler<OverflowEventArgs> Overflow;

		QueueOptions AsyncOptions { get; set; }
		int DetailsQueueLength { get; set; }
		int QueueLength { get; }
		ILoggerSettings Settings { get; }

		void AddToDetailedStorage (LogRow row, IMetaInfoTable metaInfoTable);
		void Write (LogRow row, IMetaInfoTable metaInfoTable);
		void WriteAllDetails ();
	}

	public interface ILoggerSettings
	{
		string[] RequiredKeys { get; }

		void Set (string key, object value);
	}

	public interface IMetaInfo
	{
		int Id { get; }
		IDictionary<string, string> Properties { get; }
	}

	public interface IMetaInfoTable
	{
		void Decorate (object obj, string key, string value);
		IEnumerable<IMetaInfo> GetChain (object kid);
		void Register (object kid, object parent);
		void Register (object source);
	}

	public interface IMetaLogInfo
	{
		IMetaLogInfo Parent (object parent);
		IMetaLogInfo Set (string key, string value);
	}

	/// <summary>
	/// Stored as a byte, and the numeric order None &lt; Verbose &lt; Info &lt; Warning &lt; Error
	/// lets levels be compared with &lt; and &gt;.
	/// </summary>
	public enum LogLevel : byte
	{
		None = 0,
		Verbose = 1,
		Info = 2,
		Warning = 3,
		Error = 4,

		// Other names the callers use; 580's writers know only the values above.
		Trace = Verbose,
		Debug = Verbose,
		Detail = Verbose,
		Data = Verbose,
		Information = Info,
		INFO = Info,
		MetaInformation = Info,
		Standard = Info,
		Warn = Warning
	}

	/// <summary>
	/// Constant key strings, each starting with an underscore.
	/// </summary>
	public static class MetaInfoKeys
	{
		public const string Id = "_ID";
		public const string SourceCodeFile = "_SOURCE_CODE_FILE";
		public const string SourceCodeId = "_SOURCE_CODE_ID";
		public const string SourceCodeLine = "_SOURCE_CODE_LINE";
		public const string SourceCodeMethod = "_SOURCE_CODE_METHOD";
		public const string Title = "_TITLE";
		public const string TypeName = "_TYPE";
	}

	/// <summary>
	/// None is 0, so it is the value a new QueueOptions has.
	/// </summary>
	public enum QueueOverflowBehaviour : int
	{
		None = 0,
		Clip = 1,
		SwitchToSync = 2,
		Throw = 3
	}
}
