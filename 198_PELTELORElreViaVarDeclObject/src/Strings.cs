using System.Resources;
using PELTELOR.ElreVia.Core.ErrorHandling;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Utilities.Localization;

namespace PELTELOR.ElreVia.VarDeclObject
{
	/// <summary>
	/// An empty internal class; nothing in these files reads from it.
	/// </summary>
	internal class Strings
	{
	}
}
