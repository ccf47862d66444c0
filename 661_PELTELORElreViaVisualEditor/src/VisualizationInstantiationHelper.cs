// Written from its callers (in no part): the view's online switch and the online renderer ask whether the edited
// visualization is instantiated on the target, i.e. active for the target visualization client of the application's
// visual manager, by the manager's instantiation storage.
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Whether a visualization is instantiated for the target visualization client of an application.
	/// </summary>
	public class VisualizationInstantiationHelper
	{
		private readonly IMetaObject _visualization;

		public VisualizationInstantiationHelper(IMetaObject visualization)
		{
			_visualization = visualization;
		}

		/// <summary>
		/// True when the application's visual manager has a target visualization client and the visualization is among
		/// the client's active visualizations.
		/// </summary>
		public bool IsVisualizationInstantiatedOnTarget(Guid gdApplication)
		{
			if (_visualization == null)
				return false;
			int nProjectHandle = _visualization.ProjectHandle;
			IMetaObjectStub mosManager = global::PELTELOR.ElreVia.VisualObject.Utilities.FindFirstChildObjectStub<IVisualManagerObject3>(nProjectHandle, gdApplication);
			if (mosManager == null)
				return false;
			IMetaObjectStub mosTarget = global::PELTELOR.ElreVia.VisualObject.Utilities.FindFirstChildObjectStub<ITargetVisualizationObject>(nProjectHandle, mosManager.ObjectGuid);
			if (mosTarget == null)
				return false;
			IVisualManagerObject3 manager = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, mosManager.ObjectGuid).Object as IVisualManagerObject3;
			if (manager == null)
				return false;
			IVisualizationClientInstantiationInformation information = new VisualizationInstantiation(nProjectHandle, mosManager.ObjectGuid)
				.GetInstantiationInformation(manager.VisualizationInstantiationStorage);
			foreach (IVisualObjectId id in information.GetActiveVisualizationsForClient(mosTarget.ProjectHandle, mosTarget.ObjectGuid))
			{
				if (id.ProjectHandle == _visualization.ProjectHandle && id.VisualObject == _visualization.ObjectGuid)
					return true;
			}
			return false;
		}
	}
}
