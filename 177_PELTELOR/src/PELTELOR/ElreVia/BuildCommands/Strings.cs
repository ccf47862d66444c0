using PELTELOR.ElreVia.Core.Components;
using System.Resources;

namespace PELTELOR.ElreVia.BuildCommands
{
	/// <summary>
	/// <p>Class holding all the language dependent strings.</p>
	/// </summary>
	[TypeGuid("{73235a67-933c-4ccc-b31e-c27dc047d0b1}")]
	internal class Strings
	{
	}
}
