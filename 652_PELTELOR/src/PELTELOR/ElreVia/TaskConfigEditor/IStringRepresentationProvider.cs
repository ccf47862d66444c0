/*
 * Exposes a display string and a Toggle method; implementations define what toggling changes.
 */
namespace PELTELOR.ElreVia.TaskConfigEditor
{
	internal interface IStringRepresentationProvider
	{
		string StringRepresentation { get; }
		
		void Toggle();
	}
}
