namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// InternalIAvailableTargetConstraintsProvider.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IAvailableTargetConstraintsProviderInit
	{
		/// <exclude />
		void Initialize(PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceId, bool bSupportAllEditorTargets);
	}
}
