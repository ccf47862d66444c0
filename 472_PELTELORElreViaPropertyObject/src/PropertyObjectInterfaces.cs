using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.PropertyObject
{
	/// <summary>
	/// A property of a POU: its declaration; its accessors are its children.
	/// </summary>
	public interface IPropertyObject : IObject
	{
		IVarDeclObject Interface { get; }
	}

	/// <summary>
	/// A property of an interface: it has only declared accessors.
	/// </summary>
	public interface IInterfacePropertyObject : IPropertyObject
	{
	}

	/// <summary>
	/// The get or set accessor of a property.
	/// </summary>
	public interface IPropertyAccessorObject : IObject
	{
		IVarDeclObject Interface { get; }

		IImplementationObject Implementation { get; set; }

		bool IsGetAccessor { get; set; }
	}

	/// <summary>
	/// An accessor of an interface property, without a body.
	/// </summary>
	public interface IInterfacePropertyAccessorObject : IPropertyAccessorObject
	{
	}

	/// <summary>
	/// An accessor of an abstract property of a function block.
	/// </summary>
	public interface IAbstractFunctionblockPropertyAccessorObject : IInterfacePropertyAccessorObject
	{
	}
}
