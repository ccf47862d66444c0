// Written from its caller (in no part): the view settings of the remote target visualization client
// (RemoteTargetVisualizationClientObject): the start visualization, stored as the target visualization's view
// settings store theirs.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
	[TypeGuid("{7A3E51C9-0D6B-4F28-9C47-E2B8106D5F3A}")]
	[StorageVersion("3.5.11.0")]
	public class RemoteTargetVisualizationViewSettings : GenericObject2, IRemoteTargetVisualizationViewSettings
	{
		/// <summary>Starts empty: no start visualization set.</summary>
		[DefaultSerialization("StartVisu"), StorageVersion("3.5.11.0")]
		[DefaultDuplication(DuplicationMethod.Assign)]
		private string _stStartVisu = string.Empty;

		public string StartVisu
		{
			get { return _stStartVisu; }
			set { _stStartVisu = value; }
		}
	}
}
