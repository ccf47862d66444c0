/*
 * Holds one device's write protection state as a project data element; the manager reads it on
 * each query and changes it in its notify method, which also raises the change event.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.Implementations.WriteAccessProtection
{
	internal class WriteProtectionStateData : IDataElement
	{
		#region public methods

		public static WriteProtectionStateData GetInstance(IDevice device)
		{
			return SystemManager.GetService<IProjectManager>().GetDataElement<WriteProtectionStateData>(device);
		}

		public void Initialize(IProjectElement projectElement)
		{
			// no special code required.
		}
		#endregion

		#region properties
		/// <summary>
		/// Holds the enum's default value until a state change notification sets it.
		/// </summary>
		public WriteProtectionState ProtectionState { get; set; }
		#endregion
	}
}
