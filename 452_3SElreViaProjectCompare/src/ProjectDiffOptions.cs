using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.ProjectCompare
{
	/// <summary>
	/// Options class for ProjectDiff operations.
	/// </summary>
	[ReleasedClass]
	public sealed class ProjectDiffOptions : IProjectDiffOptions2
	{
		#region IProjectDiffOptions Members

		/// <summary>
		/// Get/Set the IgnoreWhitespace-option
		/// </summary>
		public bool IgnoreWhitespace { get; set; }

		/// <summary>
		/// Get/Set the IgnoreComments-option
		/// </summary>
		public bool IgnoreComments { get; set; }

		/// <summary>
		/// Get/Set the IgnoreProperties-option
		/// </summary>
		public bool IgnoreProperties { get; set; }

		/// <summary>
		/// Get/Set the CompareTransient-option
		/// </summary>
		public bool CompareTransient { get; set; }

		/// <summary>
		/// Get/Set the CompareHidden-option
		/// </summary>
		public bool CompareHidden { get; set; }

		/// <summary>
		/// Get/Set the CollapseRenames-option
		/// </summary>
		public bool CollapseRenames { get; set; }

		/// <summary>
		/// Get/Set the ShowProjectsAreEqualMessage-option
		/// </summary>
		public bool ShowProjectsAreEqualMessage { get; set; }

		/// <summary>
		/// Callback to determine whether a compare operation should be avoided for two given objects (identified by their respective guids).
		/// </summary>
		public AssumeEqualDelegate AssumeEqualCallback { get; set; }

		/// <summary>
		/// Callback to mark the comparison of two given objects (identified by their respective guids) as failed.
		/// </summary>
		/// <remarks>The callback returns a collection of exceptions for the two objects.</remarks>
		public AssumeFailureDelegate MarkAsFailureCallback { get; set; }

		/// <summary>
		/// When set, changes are compared and accepted in the opposite direction; the same flag is
		/// passed as bOpposeChanges to the viewers and engine.
		/// </summary>
		public bool OpposeChanges { get; set; }

		#endregion
	}
}
