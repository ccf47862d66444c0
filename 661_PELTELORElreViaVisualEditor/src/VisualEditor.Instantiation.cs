namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Whether the view's visualization can be instantiated (in no fragment; written from the online switch's call):
	/// the visual object's own rule for the visualization's meta object.
	/// </summary>
	public partial class VisualEditor
	{
		private bool IsInstantiatableVisualization()
		{
			return global::PELTELOR.ElreVia.VisualObject.Utilities.IsInstantiatableVisualization(
				APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid));
		}
	}
}
