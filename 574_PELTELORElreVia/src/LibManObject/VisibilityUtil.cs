using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Which declarations the library browser leaves out.
	/// </summary>
	internal static class VisibilityUtil
	{
		/// <summary>
		/// A declaration marked with the attribute 'hide' is hidden; null is not hidden.
		/// </summary>
		internal static bool IsHiddenSignature(ISignature signature)
		{
			return signature != null && signature.HasAttribute(CompileAttributes.ATTRIBUTE_HIDE);
		}
	}
}
