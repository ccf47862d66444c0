using System;
using System.ComponentModel;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.UsageAnalysis
{
	/// <summary>
	/// The usage analysis system instance: the information it collects, and the user's consent to send it.
	/// </summary>
	[ReleasedInterface]
	public interface IUsageAnalysis
	{
		/// <summary>All collected information as text, as it would be sent.</summary>
		string RetrieveCompleteInformation();

		/// <summary>True where the user declined sending, or has not answered yet.</summary>
		bool Discreet { get; set; }

		/// <summary>Raised once to ask the user's consent; cancelling declines.</summary>
		event EventHandler<CancelEventArgs> PromptUser;
	}
}
