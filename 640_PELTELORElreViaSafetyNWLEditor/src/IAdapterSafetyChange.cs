/*
 * Declares two calls on change markings: one marks everything as changed, the other clears all
 * markings.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor {
	public interface IAdapterSafetyChange
	{
		void MarkEverythingAsChanged();
		void ClearChangeMarkings();
	}
}
