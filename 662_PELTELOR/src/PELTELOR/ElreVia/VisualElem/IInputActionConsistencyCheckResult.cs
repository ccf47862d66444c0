using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Specifies the result of an input action's inconsistency.
	/// </summary>
	[ReleasedInterface]
	public interface IInputActionConsistencyCheckResult
	{
		/// <summary>
		/// Gets a message describing the inconsistency.
		/// </summary>
		/// <value>The message describing the inconsistency.</value>
		string Message
		{
			// Text shown for the inconsistency; together with Severity it decides how the issue is
			// reported.
			get;
		}

		/// <summary>
		/// Gets the severity of the inconsistency.
		/// </summary>
		/// <value>The severity of the inconsistency.</value>
		Severity Severity
		{
			// Uses the message severity of the core messages namespace.
			get;
		}

		/// <summary>
		/// Gets the position of the inconsistency.
		/// </summary>
		/// <value>The position of the inconsistency.</value>
		long Position
		{
			// Position within the parent's code snippet, as passed in as lPosition to
			// CheckConsistency.
			get;
		}

		/// <summary>
		/// Gets the number of the input action the result is returned for.
		/// </summary>
		/// <value>The action numer of the input action.</value>
		int ActionNr
		{
			// Identifies which action of the event failed, because a check run with -1 covers all
			// actions of the event.
			get;
		}

		/// <summary>
		/// Gets a value indicating whether to suppress generation of multiple messages.
		/// </summary>
		/// <value><c>true</c> if to suppress generation of multiple messages; otherwise, <c>false</c>.</value>
		bool AvoidDuplicates
		{
			// When true, repeated results are reported only once rather than as several messages.
			get;
		}

	}
}
