using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.MethodObject
{
	/// <summary>
	/// The kind of method description.
	/// </summary>
	internal enum EMethodDescription
	{
		/// <summary>
		/// Indicates not known method kind.
		/// </summary>
		Unknown = 0,
		/// <summary>
		/// Indictaes a normal method.
		/// </summary>
		Normal,
		/// <summary>
		/// Indicates a method on a interface
		/// and owner as well.
		/// </summary>
		InterfaceMethod,
		/// <summary>
		/// Indicates a method from a interface
		/// on an abstract function block implementing
		/// the owner.
		/// </summary>
		AbstractMethod,
		/// <summary>
		/// Indicates a FB_INIT method.
		/// </summary>
		FBInitMethod,
		/// <summary>
		/// Indicates a FB_EXIT method.
		/// </summary>
		FBExitMethod,
	}
}
