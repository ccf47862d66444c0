/*
 * A single shared instance that always shows the not-applicable resource text and ignores Toggle.
 */
namespace PELTELOR.ElreVia.TaskConfigEditor
{
	internal sealed class NotApplicableStringRepresentationProvider : IStringRepresentationProvider
	{
		internal static IStringRepresentationProvider Instance { get; } = new NotApplicableStringRepresentationProvider();

		/// <summary>
		/// The private constructor keeps Instance the only object.
		/// </summary>
		private NotApplicableStringRepresentationProvider() { }

		public string StringRepresentation => Resources.ConfiguredCycleTimeNotApplicable;
		public void Toggle() { }
	}
}
