/*
 * Settable username and password pair, both held as plain strings.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IHMICredentials
	{
		string Username { get; set; }
		string Password { get; set; }
	}
}
