using System.Drawing;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LibManEditor.LibraryDownload {

	/// <summary>
	/// Wraps resource lookups behind an interface; Instance is settable so callers can swap in
	/// another implementation.
	/// </summary>
	public class APEnvironmentFacade : IAPEnvironmentFacade {
		
		internal static IAPEnvironmentFacade Instance { get; set; } = new APEnvironmentFacade();
		
		public Icon GetIcon(string stResourceName) {
			return APEnvironment.Engine.ResourceManager.GetIcon(typeof (APEnvironmentFacade), stResourceName);
		}
	}
}

namespace PELTELOR.ElreVia.LibManEditor.LibraryDownload {

	/// <summary>
	/// The resource lookups of the download dialog; declared by no part, written from its implementer.
	/// </summary>
	public interface IAPEnvironmentFacade {
		Icon GetIcon(string stResourceName);
	}
}
