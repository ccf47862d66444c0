using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.DUTObject
{
	/// <summary> A data unit type: an object whose whole content is its declaration. </summary>
	[ReleasedInterface]
	public interface IDUTObject : IObject
	{
		/// <summary> The declaration of the DUT </summary>
		IVarDeclObject Interface { get; }
	}

	/// <summary> Lets a caller hand the DUT a declaration made elsewhere. </summary>
	[ReleasedInterface]
	public interface IDUTObject2 : IDUTObject
	{
		void SetInterface(IVarDeclObject itf);
	}
}

namespace PELTELOR.ElreVia.DUTObject
{
	/// <summary> Marks an object below which DUTs may stand. </summary>
	[ReleasedInterface]
	public interface IDUTObjectParent : IObject
	{
	}
}
