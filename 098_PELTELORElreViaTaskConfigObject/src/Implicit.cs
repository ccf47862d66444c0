using System;
using System.Text;

namespace PELTELOR.ElreVia.TaskConfigObject
{
	/// <summary>
	/// Has only static members and is abstract, so it is used through the type name and never
	/// instantiated.
	/// </summary>
	public abstract class Implicit
	{	
		#region interface		
		public const string PROFILER_GLOBAL_VARS_NAME =	"__Implicit_Profiler_Variables";
		public const string PROFILER_INIT_POU_NAME =	"__Profiling_Init_POU";
		public const string PROFILER_CYCLE_POU_NAME =	"__Profiling_Cycle_POU";

		/// <summary>
		/// PROFILER_METHOD_STOPTIMING_BODY embeds the reset name below, so renaming that method
		/// means changing its constant too.
		/// </summary>
		public const string PROFILER_FB_NAME =			"__Profiler";
		
		public const string PROFILER_METHOD_RESET_NAME = "__Reset";
		public const string PROFILER_METHOD_STARTTIMING_NAME = "__StartTiming";
		public const string PROFILER_METHOD_STOPTIMING_NAME = "__StopTiming";

		public const string PROFILER_TYPE_SYSTIME_NAME = "SYSTIME";
		public const string PROFILER_IECTASKGETPROFILING_NAME = "IecTaskGetProfiling";

		public const string PROFILER_PREFIX = "__PRF_";
		public const string PROFILER_COVER_DATATYPE = "DWORD";
		
		/// <summary>
		/// mintime starts at 16#FFFFFFFF, the largest DWORD, so the first sample always becomes the
		/// minimum. maxtime starts at 0, so the first sample always becomes the maximum. bTest lets
		/// the methods run even when IecTaskGetProfiling() returns FALSE.
		/// </summary>
		public static string PROFILER_FB_INTERFACE
		{
			get
			{
				return "{attribute 'hide'}\r\n" +
				"{implicit on}FUNCTION_BLOCK __PROFILER\r\n" +
				"\t\t\t\tVAR_INPUT\r\n" +
				"\t\t\t\tEND_VAR\r\n" +
				"\t\t\t\tVAR_OUTPUT\r\n" +
				"\t\t\t\tEND_VAR\r\n" +
				"\t\t\t\tVAR\r\n" +
				"\t\t\t\t\tbTest:BOOL;\r\n" +
				"\t\t\t\t\tacttime:DWORD:=0;\r\n" +
				"\t\t\t\t\tdifftime:LINT:=0;\r\n" +
				"\t\t\t\t\tracttime:LREAL;\r\n" +
				"\t\t\t\t\tmintime:DWORD:=16#FFFFFFFF;\r\n" +
				"\t\t\t\t\tmaxtime:DWORD:=0;\r\n" +
				"\t\t\t\t\tavgtime:LREAL;\r\n" +
				"\t\t\t\t\tvartime:LREAL;\r\n" +
				"\t\t\t\t\tcount:LREAL;\r\n" +
				"\t\t\t\t\tavgcount:LREAL;\r\n" +
				"\t\t\t\t\ttx: LTIME;\r\n" +
				"\t\t\t\t\tty: LTIME;\r\n" +
				"\t\t\t\t\tkorrtime: DWORD;\r\n" +
				"\t\t\t\t\tsumtime: LREAL;\r\n" +
				"\t\t\t\t\tsumsqrtime: LREAL;\t\t\t\t\t\t\t\t\t\t\r\n" +
				"\t\t\t\tEND_VAR";
			}
		}	

		public static string PROFILER_METHOD_RESET_INTERFACE
		{ 
			get
			{
				return "{attribute 'hide'}\r\n" +
				"{implicit on}METHOD __Reset : BOOL\r\n" +
				"\t\t\t\tVAR_INPUT\r\n" +
				"\t\t\t\tEND_VAR\r\n" +
				"\t\t\t\tVAR\r\n" +
				"\t\t\t\tEND_VAR";
			}
		}

		/// <summary>
		/// Restores the same start values the declaration gives, including the all-ones mintime.
		/// __StopTiming calls it when count reads 0 after incrementing.
		/// </summary>
		public static string PROFILER_METHOD_RESET_BODY
		{ 
			get
			{
				return	"\r\n" +
						"\t\t\t\t\tacttime:=0;\r\n" +
						"\t\t\t\t\tdifftime:=0;\r\n" +
						"\t\t\t\t\tracttime:=0.0;\r\n" +
						"\t\t\t\t\tmintime:=16#ffffffff;\r\n" +
						"\t\t\t\t\tmaxtime:=0;\r\n" +
						"\t\t\t\t\tavgtime:=0.0;\r\n" +
						"\t\t\t\t\tvartime:=0.0;\r\n" +
						"\t\t\t\t\tcount:=0.0;\r\n" +
						"\t\t\t\t\tsumtime := 0.0;\r\n" +
						"\t\t\t\t\tsumsqrtime := 0.0;\r\n" +
						"\t\t\t\t\tavgcount:=0.0;\r\n" +
						"\t\t\t\t";
			}
		}

		public static string PROFILER_METHOD_STARTTIMING_INTERFACE
		{ 
			get
			{
				return "{attribute 'hide'}\r\n" +
				"{implicit on}METHOD __StartTiming : BOOL\r\n" +
				"\t\t\t\tVAR_INPUT\r\n" +
				"\t\t\t\tEND_VAR\r\n" +
				"\t\t\t\tVAR\r\n" +
				"\t\t\t\tEND_VAR";
			}
		}

		/// <summary>
		/// Returns at once unless bTest is set or IecTaskGetProfiling() is TRUE. Pushes a zero
		/// counter and wraps the index to 0 once it passes 999, so the index stays within 0..999.
		/// tx is read last, so the stack bookkeeping falls outside the measured span.
		/// </summary>
		public static string PROFILER_METHOD_STARTTIMING_BODY
		{
			get
			{
				return	"{implicit on}\r\n" +
						"\t\t\t\t\r\n" +
						"\t\t\t\tIF (NOT bTest AND (NOT " + PROFILER_IECTASKGETPROFILING_NAME + "())) THEN\r\n" +
						"\t\t\t\t\tRETURN;\r\n" +
						"\t\t\t\tEND_IF\r\n" +
						"\r\n" +
						"\t\t\t\tIF __prf_on THEN\r\n" +
						"\t\t\t\t\t__prf_stack[__prf_stackindex] := 0;\r\n" +
						"\t\t\t\t\t__prf_stackindex := __prf_stackindex + 1;\r\n" +
						"\t\t\t\t\tIF (__prf_stackindex > 999) THEN\r\n" +
						"\t\t\t\t\t\t__prf_stackIndex := 0;\r\n" +
						"\t\t\t\t\tEND_IF\r\n" +
						"\r\n" +
						"\t\t\t\t\ttx := LTIME();\r\n" +
						"\t\t\t\tEND_IF";
			}
		}

		public static string PROFILER_METHOD_STOPTIMING_INTERFACE
		{ 
			get
			{
				return "{attribute 'hide'}\r\n" +
				"{implicit on}METHOD __StopTiming : BOOL\r\n" +
				"\t\t\t\tVAR_INPUT\r\n" +
				"\t\t\t\tEND_VAR\r\n" +
				"\t\t\t\tVAR\r\n" +
				"\t\t\t\t\ttop: INT;\r\n" +
				"\t\t\t\tEND_VAR";
			}
		}

		/// <summary>
		/// korrtime takes away calibration time for nested timed calls. With top 3 and
		/// __prf_calib_time 2, korrtime is 6, and 6 is subtracted only if acttime is greater than
		/// 6. Popping lowers the index and adds top + 1 to the slot below, passing the count
		/// outward. A negative ty - tx ends the call with no statistics changed. Because LINT is 8
		/// bytes, difftime is always divided by 1000: 25000 becomes 25. Variance uses (n·Σx² −
		/// (Σx)²)/(n(n−1)). For samples 2 and 4 that is (2·20 − 36)/2 = 2, with avgtime 3. avgcount
		/// is 0 when __PRF_COUNT is 0.
		/// </summary>
		public static string PROFILER_METHOD_STOPTIMING_BODY
		{
			get
			{
				return	"{implicit on}\r\n" +
						"\t\t\t\t\r\n" +
						"\t\t\t\tIF (NOT bTest AND (NOT " + PROFILER_IECTASKGETPROFILING_NAME + "())) THEN\r\n" +
						"\t\t\t\t\tRETURN;\r\n" +
						"\t\t\t\tEND_IF\r\n" +
						"\r\n" +
						"\t\t\t\tIF __prf_on THEN\r\n" +
						"\t\t\t\t\tty := LTIME();\r\n" +
						"\t\t\t\t\t\t\t\t\t\t\r\n" +
						"\t\t\t\t\tIF __prf_stackindex >= 0 THEN\r\n" +
						"\t\t\t\t\t\ttop := __prf_stack[__prf_stackindex];\r\n" +
						"\t\t\t\t\t\tkorrtime := INT_TO_DWORD(top) * __prf_calib_time;\r\n" +
						"\t\t\t\t\t\t\r\n" +
						"\t\t\t\t\t\tIF __prf_stackindex > 0 THEN\r\n" +
						"\t\t\t\t\t\t\t__prf_stackindex := __prf_stackindex - 1;\r\n" +
						"\t\t\t\t\t\t\t__prf_stack[__prf_stackindex] := __prf_stack[__prf_stackindex] + top + 1;\r\n" +
						"\t\t\t\t\t\tEND_IF\r\n" +
						"\t\t\t\t\tELSE\r\n" +
						"\t\t\t\t\t\t__prf_stackindex := 0;\r\n" +
						"\t\t\t\t\t\tkorrtime := 0;\r\n" +
						"\t\t\t\t\tEND_IF\r\n" +
						"\r\n" +
						"\t\t\t\t\tdifftime := LTIME_TO_LINT(ty - tx);\r\n" +
						"\t\t\t\t\tIF (difftime < 0) THEN\r\n" +
						"\t\t\t\t\t\tRETURN;\r\n" +
						"\t\t\t\t\tEND_IF\r\n" +
						"\r\n" +
						"\t\t\t\t\t" + "IF (SIZEOF(difftime) = 8) THEN\r\n" +
						"\t\t\t\t\t\t" + "difftime := difftime / 1000;\r\n" +
						"\t\t\t\t\tEND_IF\r\n" +
						"\t\t\t\t\t\t\r\n" +
						"\t\t\t\t\tacttime := LINT_TO_DWORD(difftime);\r\n" +
						"\t\t\t\t\tIF korrtime < acttime THEN\r\n" +
						"\t\t\t\t\t\tacttime := acttime - korrtime;\r\n" +
						"\t\t\t\t\tEND_IF\r\n" +
						"\r\n" +
						"\t\t\t\t\tcount := count + 1.0;\r\n" +
						"\t\t\t\t\tIF count = 0 THEN\r\n" +
						"\t\t\t\t\t\t" + PROFILER_METHOD_RESET_NAME + "();\r\n" +
						"\t\t\t\t\t\tRETURN;\r\n" +
						"\t\t\t\t\tEND_IF\r\n" +
						"\t\t\t\t\t\r\n" +
						"\t\t\t\t\tIF acttime > maxtime THEN\r\n" +
						"\t\t\t\t\t\tmaxtime := acttime;\r\n" +
						"\t\t\t\t\tEND_IF\r\n" +
						"\t\t\t\t\tIF acttime < mintime THEN\r\n" +
						"\t\t\t\t\t\tmintime := acttime;\r\n" +
						"\t\t\t\t\tEND_IF\r\n" +
						"\r\n" +
						"\t\t\t\t\tracttime := DWORD_TO_LREAL(acttime);\r\n" +
						"\t\t\t\t\tsumtime := sumtime + racttime;\r\n" +
						"\t\t\t\t\tsumsqrtime := sumsqrtime + (racttime * racttime);\r\n" +
						"\t\t\t\t\t\r\n" +
						"\t\t\t\t\tavgtime := sumtime / count;\r\n" +
						"\t\t\t\t\tIF count > 1.0 THEN\r\n" +
						"\t\t\t\t\t\tvartime := (count * sumsqrtime - sumtime * sumtime) / (count * (count - 1));\r\n" +
						"\t\t\t\t\tELSE\r\n" +
						"\t\t\t\t\t\tvartime := 0.0;\r\n" +
						"\t\t\t\t\tEND_IF\r\n" +
						"\t\t\t\t\t\r\n" +
						"\t\t\t\t\tIF __PRF_COUNT <> 0 THEN\t\t\t\t\t\t\r\n" +
						"\t\t\t\t\t\tavgcount := count / DWORD_TO_LREAL(__PRF_COUNT);\r\n" +
						"\t\t\t\t\tELSE\r\n" +
						"\t\t\t\t\t\tavgcount := 0;\r\n" +
						"\t\t\t\t\tEND_IF \r\n" +
						"\t\t\t\t\t\r\n" +
						"\t\t\t\tEND_IF";
			}
		}	
		#endregion interface
		
		public static string GenerateInterfaceCode( string stName, string stVariables,Guid guid )
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(GetMessageGuidPragma(guid));
			sb.Append("{implicit on}\r\n{attribute 'hide'}\r\nPROGRAM ");
			sb.Append(stName);
			sb.AppendFormat("\r\nVAR\r\n{0}\r\nEND_VAR\r\n", stVariables);
			sb.Append("{implicit off}");
			return sb.ToString();	
		}
		
		public static string GetMessageGuidPragma(Guid guid)
		{
			// Guid.ToString() uses the hyphenated 32-digit form without braces, inside single
			// quotes and followed by CRLF.
			return "{messageguid '" + guid.ToString() + "'}\r\n";
		}
	}
}
