// The POU object's own contracts that its files use and no part declares.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.POUObject
{
	[ReleasedInterface]
	public interface IPOUObject3 : IPOUObject
	{
		CheckFunctionSelection KindOfCheckFunction { get; }
	}

	/// <summary>A check function POU whose implementation the wizard does not generate.</summary>
	public interface ICustomCheckPOUImplementation
	{
		bool TryGetCustomImplementation(int nProjectHandle, System.Guid guidObject, CheckFunctionSelection checkFunction, out string strInterface, out string strImplementation);
	}

	/// <summary>An object below which POUs may be added.</summary>
	public interface IPOUObjectParent
	{
	}

	/// <summary>Where a POU is declared.</summary>
	public enum POULevel
	{
		POU,
		Application,
		AllModifiers
	}

	/// <summary>The implicit check functions the check-POU wizard offers.</summary>
	public enum CheckFunctionSelection
	{
		None,
		CheckBounds,
		CheckDivDInt,
		CheckDivLInt,
		CheckDivReal,
		CheckDivLReal,
		CheckPointer,
		CheckRangeSigned,
		CheckRangeUnsigned,
		CheckLRangeSigned,
		CheckLRangeUnsigned
	}
}
