using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CompilerInterfaces;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// Names of function block methods.
	/// </summary>
	internal abstract class FunctionBlockMethods
	{
		/// <summary>
		/// StrToLower
		/// </summary>
		public const string StrToLower = "StrToLower";
	} // FunctionBlockMethods
}
