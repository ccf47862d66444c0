/*
 * Validates task settings typed as text (names, priorities, events, watchdog sensitivity and
 * intervals) by running them through the language model scanner and parser and the
 * LanguageModelHelper routines, returning a bool and sometimes a formatted resource message.
 * Interval checks accept a TIME literal, which is scanned in milliseconds and scaled to
 * microseconds, or a bare number read in the unit named "ms" or "µs". Other interval text is
 * accepted if it is an identifier, without resolving its value. EvaluateTaskInterval goes further
 * and turns a task's interval into a TimeSpan, looking up identifiers as constants. Every scan
 * writes the static s_token field, so that token is shared by all instances and calls.
 */
namespace PELTELOR.ElreVia.TaskConfigObject {
	using System;
	using System.Text;
	using PELTELOR.ElreVia.Core.Engine;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Utilities;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.TargetSettings;
	using PELTELOR.ElreVia.TaskConfig;
	using PELTELOR.ElreVia.Utilities;

	internal class TaskChecker : PELTELOR.ElreVia.TaskConfig.ITaskChecker6 {
		private readonly TaskConfigObject _tco;
		/// <summary>
		/// Static, so every TaskChecker instance and every scanning method overwrites the same
		/// token; it holds only the most recently scanned token.
		/// </summary>
		private static IToken s_token = null; // Token for ScanDuration
		private const int MAX_TASK_NAME_LEN_OLD = 19;
		private const int MAX_TASK_NAME_LEN_NEW = 49;
		private static readonly Version s_version_351000 = new Version(3, 5, 10, 0);

		internal TaskChecker(TaskConfigObject tco) {
			_tco = tco;
		}

		/// <summary>
		/// The length check runs before any scanning, so an overlong name is reported with the
		/// limit that applies, not as a bad identifier.
		/// </summary>
		public bool CheckTaskName(string stName, out string stMessage) {
			stMessage = string.Empty;
			var maxLength = MAX_TASK_NAME_LEN_OLD;

			if (_tco.TargetSettings != null && new Version(LocalTargetSettings.RuntimeVersion.GetStringValue(_tco.TargetSettings)) >= s_version_351000) {
				maxLength = MAX_TASK_NAME_LEN_NEW;
			}

			if (stName.Length > maxLength) {
				stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "TaskNameTooLong");
				stMessage = string.Format(stMessage, maxLength);
				return false;
			}

			IScanner varScanner = APEnvironment.LanguageModelMgr.CreateScanner(stName, true, true, true, true);
			System.Diagnostics.Debug.Assert(varScanner != null);

			// The name must scan as an identifier token; varToken is then used to read back the
			// identifier text.
			bool bResult = varScanner.Match(TokenType.Ident, true, out var varToken) > 0;

			if (!bResult) {
				stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "ErrIdentifierExpected");
				stMessage = string.Format(stMessage, stName);
			}
			else {
				string stIdentifier = varScanner.GetIdentifier(varToken);
				// SYSTEM and POOL are rejected in any letter case because the comparison is done
				// on the upper-invariant form.
				if (string.IsNullOrEmpty(stIdentifier) || stIdentifier.ToUpperInvariant() == "SYSTEM" || stIdentifier.ToUpperInvariant() == "POOL") {
					stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "ErrTaskNameNotAllowed");
					stMessage = string.Format(stMessage, stName);
					bResult = false;
				}
			}

			return bResult;
		}

		/// <summary>
		/// Looser overload: only the identifier test, with no length limit and no reserved-name
		/// check.
		/// </summary>
		public bool CheckTaskName(string stName) {
			if (!(LanguageModelHelper.IsIdentifier(stName))) {
				return false;
			}

			return true;
		}

		public bool CheckPOUName(string stName) {
			return LanguageModelHelper.IsIdentifier(stName);
		}

		public bool CheckPriority(string stPriority, int nMin, int nMax) {
			int nValue;

			// A number must lie in the inclusive range nMin..nMax; text that is not a number
			// passes whenever it is an identifier, with no range check on its value.
			if (LanguageModelHelper.ScanDINT(stPriority, out nValue)) {
				if (nMin > nValue || nMax < nValue) {
					return false;
				}
			}
			else if (!LanguageModelHelper.IsIdentifier(stPriority)) {
				return false;
			}

			return true;
		}

		public bool CheckEvent(string stEvent) {
			IScanner varScanner = APEnvironment.LanguageModelMgr.CreateScanner(stEvent, true, true, true, true);
			IParser varParser = APEnvironment.LanguageModelMgr.CreateParser(varScanner);

			// Only a single operand is parsed, so "a AND b" yields "a" and leaves tokens behind,
			// which the EndOfFile test below rejects.
			IExpression varResult = varParser.ParseOperand();

			if (varResult != null) {
				if (varScanner.GetNext(out var varToken) == TokenType.EndOfFile) {
					// Only plain variables, component accesses such as "a.b" and index accesses
					// such as "arr[1]" are accepted; literals and calls return false.
					if (varResult is IVariableExpression || varResult is ICompoAccessExpression || varResult is IIndexAccessExpression)
					{
						return true;
					}
				}
			}

			return false;
		}

		public bool CheckSensitivity(string stSensitivity) {
			uint uiWatchDogSensitivity;

			if (!LanguageModelHelper.ScanDWORD(stSensitivity, out uiWatchDogSensitivity)) {
				if (!LanguageModelHelper.IsIdentifier(stSensitivity)) {
					return false;
				}
			}

			// The maximum is compared only when target task info exists; an identifier is
			// otherwise accepted without its value being known.
			var varTargetTaskInfo = _tco.SetTargetTaskInfo();
			if (varTargetTaskInfo != null && uiWatchDogSensitivity > varTargetTaskInfo.MaxWatchDogSensitivity) {
				return false;
			}

			return true;
		}

		public bool CheckInterval(string stInterval, string stIntervalUnit) {
			// Uses the widest bounds: no minimum, a maximum of uint.MaxValue microseconds and no
			// modulo.
			return CheckInterval(stInterval, stIntervalUnit, 0, uint.MaxValue, 0);
		}

		public bool CheckInterval(string stInterval, string stIntervalUnit, uint uiMinInterval, uint uiMaxInterval, uint uiModuloInterval) {
			ulong ulDummy;
			return CheckInterval(stInterval, stIntervalUnit, uiMinInterval, uiMaxInterval, uiModuloInterval, out ulDummy);
		}

		public bool CheckInterval(string stInterval, string stIntervalUnit, uint uiMinInterval, uint uiMaxInterval, uint uiModuloInterval, out ulong ulInterval) {
			ulInterval = 0;

			// Check for Literals
			if (ScanDuration(stInterval, out var uiInterval)) {
				// The duration literal is scanned in milliseconds, so it is scaled to microseconds
				// before the range checks; ulInterval returns the microsecond count.
				ulong ulInterval_us = uiInterval * 1000UL;
				ulInterval = ulInterval_us;

				// Minimum and maximum are compared directly against microseconds, while the modulo
				// is multiplied by 1000, so it is given in milliseconds; for example, T#10ms gives
				// 10000 µs and a modulo of 2 tests 10000 % 2000 == 0.
				if (ulInterval_us > uiMaxInterval
					|| ulInterval_us < uiMinInterval
					|| (uiModuloInterval > 0
					&& ulInterval_us % (uiModuloInterval * 1000) != 0)) {
					return false;
				}

				return true;
			}

			if (LanguageModelHelper.ScanDWORD(stInterval, out uiInterval)) {
				ulong ulInterval_us;

				// A bare number has no unit of its own, so the unit string decides the scale and
				// must match "µs" or "ms" exactly.
				if (stIntervalUnit == "µs") {
					ulInterval_us = uiInterval;
					ulInterval = ulInterval_us;
				}
				else if (stIntervalUnit == "ms") {
					ulInterval_us = uiInterval * 1000UL;
					ulInterval = ulInterval_us;
				}
				else {
					// Any other unit string makes the number invalid, even if it scanned
					// correctly.
					return false;
				}

				if (ulInterval_us > uiMaxInterval
					|| ulInterval_us < uiMinInterval
					|| (uiModuloInterval > 0
					&& ulInterval_us % (uiModuloInterval * 1000) != 0)) {
					return false;
				}

				return true;
			}

			// Check for Identifiers (auch Constanten!)
			if (!LanguageModelHelper.IsIdentifier(stInterval)) {
				return false;
			}

			// An identifier passes with ulInterval left at 0, since its value is not resolved
			// here.
			return true;
		}

		/// <summary>
		/// Checks if a task interval is a multiple of the system tick
		/// </summary>
		public bool CheckSystemTick(string stInterval, string stIntervalUnit, uint uiSystemTickUs) {
			var intervalUs = GetIntervalUs(stInterval, stIntervalUnit);
			// An unparsable interval yields 0 from GetIntervalUs and so passes; uiSystemTickUs
			// must be nonzero, or the modulo throws DivideByZeroException.
			if (intervalUs % uiSystemTickUs != 0) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Tries to parse the given millisecond or microsecond string and returns the value in microsecond.
		/// It tries to parse literal values (for example T#100ms) as well as real values like '100'
		/// </summary>
		/// <param name="stIntervalIn">interval value</param>
		/// <param name="stIntervalUnit">must be 'ms' or 'µs'</param>
		/// <returns>interval value in microseconds. Zero if parsing was not possible.</returns>
		private uint GetIntervalUs(string stIntervalIn, string stIntervalUnit) {
			// Check for Literals
			uint uiInterval;
			if (ScanDuration(stIntervalIn, out uiInterval)) {
				return uiInterval * 1000;
			}

			// Check for ready values
			if (LanguageModelHelper.ScanDWORD(stIntervalIn, out uiInterval)) {
				if (stIntervalUnit == "µs") {
					return uiInterval;
				}
				else if (stIntervalUnit == "ms") {
					return uiInterval * 1000;
				}
			}

			// Zero is returned for identifiers, unknown units and unscannable text alike.
			return 0;
		}

		/// <summary>
		/// Succeeds only when the whole string is exactly one TIME literal with no overflow;
		/// uiDuration is in milliseconds.
		/// </summary>
		private bool ScanDuration(string st, out uint uiDuration) {
			uiDuration = 0;
			IScanner varScanner = LanguageModelHelper.CreateScanner();
			varScanner.Initialize(st);
			TokenType nRes = varScanner.GetNext(out s_token);
			if (nRes == TokenType.Duration) {
				bool bOverflow;
				varScanner.GetDuration(s_token, out uiDuration, out bOverflow);
				if (bOverflow) {
					return false;
				}

				if (varScanner.GetNext(out s_token) != TokenType.EndOfFile) {
					return false;
				}

				return true;
			}
			return false;
		}

		public bool ScanDurationUs(string st, out uint uiDuration) {
			if (ScanDuration(st, out uiDuration)) {
				// The result must fit in a uint as microseconds: 4294967 ms gives 4294967000 and
				// is accepted, while 4294968 ms gives 4294968000 and is rejected.
				if ((ulong)uiDuration * 1000 >= 0xFFFFFFFF) {
					return false;
				}
				uiDuration *= 1000;
				return true;
			}

			IScanner varScanner = LanguageModelHelper.CreateScanner();
			varScanner.Initialize(st);
			TokenType nRes = varScanner.GetNext(out s_token);
			// Reached only when the text is not a TIME literal; an LTIME literal is tried instead,
			// and its value is in nanoseconds.
			if (nRes == TokenType.LDuration) {
				ulong ulDuration;
				bool bOverflow;
				varScanner.GetLDuration(s_token, out ulDuration, out bOverflow);
				if (bOverflow) {
					return false;
				}

				if (varScanner.GetNext(out s_token) != TokenType.EndOfFile) {
					return false;
				}

				// Nanoseconds are divided down to microseconds, dropping the remainder, before the
				// same uint limit is applied.
				ulDuration /= 1000;
				if (ulDuration >= 0xFFFFFFFF) {
					return false;
				}
				uiDuration = (uint)ulDuration;
				return true;
			}
			return false;
		}

		public bool HasKnownInterval(PELTELOR.ElreVia.TaskConfig.ITaskObject to) {
			return Common.HasKnownInterval(_tco, to);
		}

		public bool EvaluateTaskInterval(ITaskObject to, out TimeSpan tsInterval, out string stError) {
			stError = "";
			tsInterval = TimeSpan.FromTicks(0);

			if (to == null) {
				stError = "The task object reference is null";
				return false;
			}

			// Leading and trailing blanks are trimmed, so only characters after the first token
			// count as trailing input.
			var stInterval = to.Interval.Trim();

			IScanner varScanner = LanguageModelHelper.CreateScanner();
			varScanner.Initialize(stInterval);
			var varToken = varScanner.GetNext(out s_token);

			switch (varToken) {
				case TokenType.Duration:
					bool bTimeOverflow;
					uint uiTime;
					varScanner.GetDuration(s_token, out uiTime, out bTimeOverflow);
					if (bTimeOverflow) {
						stError = "Overflow in TIME literal";
						return false;
					}
					// TIME literals scan as milliseconds, so T#100ms becomes a TimeSpan of 100 ms.
					tsInterval = TimeSpan.FromMilliseconds(uiTime);
					break;

				case TokenType.LDuration:
					bool bLTimeOverflow;
					ulong ulTime;
					varScanner.GetLDuration(s_token, out ulTime, out bLTimeOverflow);
					if (bLTimeOverflow) {
						stError = "Overflow in LTIME literal";
						return false;
					}
					// LTIME is in nanoseconds and a tick is 100 ns; for example, LTIME#1ms gives
					// 1000000 ns and so 10000 ticks.
					tsInterval = TimeSpan.FromTicks((long)(ulTime / 100)); // 100 nanoseconds ticks
					break;

				// A bare integer uses the task's own IntervalUnit, and signed or overflowing
				// values are rejected before conversion.
				case TokenType.IntegerLiteral: // no literal suffix. Assume us unless the task object is set to ms.
					bool bIsOverflow;
					bool bIsSigned;
					Operator varOperator;
					ulong ulInteger;
					varScanner.GetInteger(s_token, out ulInteger, out bIsSigned, out varOperator, out bIsOverflow);
					if (bIsOverflow) {
						stError = "Overflow in integer literal";
						return false;
					}

					if (bIsSigned) {
						stError = "Negative integer literal";
						return false;
					}

					if (!TimeSpanFromInteger(ulInteger, to.IntervalUnit, out tsInterval, out stError))
						return false;
					break;

				case TokenType.Ident: // e.g. _100ms, CONSTANT_MS, _100us, CONSTANT_US, CONSTANT_INT
					// The whole trimmed string is passed on, not the token, so the helper checks
					// again that all of it is one identifier.
					if (!EvaluateTaskIntervalForIdentifier(to, ref tsInterval, out stError, stInterval)) return false;
					break;

				default:
					stError = string.Format("Unexpected token: {0}", s_token);
					return false;
			}

			// Check for trailing characters
			if (varScanner.GetNext(out s_token) != TokenType.EndOfFile) {
				stError = "Unexpected trailing characters";
				return false;
			}

			return true;
		}

		private static bool EvaluateTaskIntervalForIdentifier(ITaskObject to, ref TimeSpan tsInterval, out string stError, string stInterval) {
			// The constant is resolved in the task's context and must be a non-negative integer;
			// it is always read as microseconds, whatever the task's IntervalUnit says.
			if (LanguageModelHelper.IsIdentifier(stInterval)) {
				ILiteralValue varValue;
				if (!LanguageModelHelper.DetermineConstantValue(to.MetaObject, stInterval, out varValue, out stError))
					return false;

				ulong uiValue;
				if (!LanguageModelHelper.LiteralValueToUnsinged(varValue, out uiValue)) {
					stError = "Invalid literal, expected positive integer";
					return false;
				}

				if (!TimeSpanFromInteger(uiValue, "µs", out tsInterval, out stError))
					return false;
			}
			else {
				stError = "Invalid expression";
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns a timespan value for the given interval (a count of either microseconds or milliseconds).
		/// The method returns a false-value when the TimeSpan cannot be represented by a TimeSpan or if the interval unit is wrong.
		/// </summary>
		/// <param name="ulInterval">a count of either microseconds or milliseconds</param>
		/// <param name="stIntervalUnit">must be either "ms" or "µs"</param>
		/// <param name="tsInterval">out: result timespan</param>
		/// <param name="stError">out: error message</param>
		private static bool TimeSpanFromInteger(ulong ulInterval, string stIntervalUnit, out TimeSpan tsInterval, out string stError) {
			try {
				if (stIntervalUnit == "µs") {
					// One microsecond is 10 ticks, so 1500 µs gives 15000 ticks (1.5 ms); the
					// checked context makes both the cast to long and the multiplication throw
					// OverflowException when too large.
					tsInterval = TimeSpan.FromTicks(checked((long)ulInterval * 10));
					stError = "";
					return true;
				}

				if (stIntervalUnit == "ms") {
					// FromMilliseconds throws OverflowException for values beyond TimeSpan's
					// range, which the catch below turns into an error message.
					tsInterval = TimeSpan.FromMilliseconds(ulInterval);
					stError = "";
					return true;
				}

				tsInterval = TimeSpan.FromTicks(0);
				stError = string.Format("Invalid IntervalUnit: {0}, expected ms or µs", stIntervalUnit);
				return false;
			}
			catch (OverflowException) {
				// Both overflow paths end here with a zero TimeSpan and a false result.
				tsInterval = TimeSpan.FromTicks(0);
				stError = "Interval too large (cannot be represented as a TimeSpan)";
				return false;
			}
		}
	}
}
