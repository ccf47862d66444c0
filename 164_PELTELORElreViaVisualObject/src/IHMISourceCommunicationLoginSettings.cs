/*
 * Holds the login type for source communication and a credentials object that is get-only.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IHMISourceCommunicationLoginSettings
	{
		HMISourceCommunicationLoginType LoginType { get; set; }
		IHMICredentials Credentials { get; }
	}
}
