using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.CompilerInterfaces;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// Names of compiler-generated function block methods.
	/// </summary>
	abstract class CompilerMethods
	{
		/// <summary>
		/// These strings must match the compiler-generated method names exactly, because they are
		/// compared as plain text.
		/// </summary>
		public const string Init = "FB_Init";
		public const string Exit = "FB_Exit";
		public const string Reinit = "FB_Reinit";
	} // CompilerMethods
}
