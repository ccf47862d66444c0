using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.SFCObject
{
	/// <summary>
	/// Interface for factories that create instances of ISFCElements
	/// </summary>
	[ReleasedInterface()]
	public interface ISFCElementFactory 
	{
		/// <summary>
		/// Create an instance for the given type.
		/// </summary>
		/// <param name="type">The type of the requested instance. Must be a valid SFC elements</param>
		ISFCElement Create(Type type);
		/// <summary>
		/// Typed shortcuts beside Create(Type); each returns a new element of one fixed SFC kind.
		/// </summary>
		ISFCActionAssociation CreateActionAssociation();
		ISFCStep CreateStep();
		ISFCTransition CreateTransition();
		ISFCJump CreateJump();
		/// <summary>
		/// A macro is a segment element whose content is reached through its own segment.
		/// </summary>
		ISFCMacro CreateMacro();
		ISFCBranch CreateBranch();
		ISFCSegment CreateSegment();
	}	//ISFCElementFactory

	/// <summary>
	/// SFC element factory interface revision 2
	/// </summary>
	/// <remarks>	This interface supports to any SFCElement the class symbols (Icon, classkey and classname).<br></br>
	/// Classname is used after symbol in classname column.</remarks>
	[ReleasedInterface()]
	public interface ISFCElementFactory2 : ISFCElementFactory
	{
		/// <summary>
		/// One representative element per class, passed to the class key, name and icon lookups
		/// below.
		/// </summary>
		ISFCElement[] ClassElements{get;}
		String GetElementClassKey(ISFCElement element);
		/// <summary>
		/// The class name is shown after the symbol in the class name column.
		/// </summary>
		String GetElementClassName(ISFCElement element);
		Icon GetElementClassIcon(ISFCElement element);
	}
}	//namespace
