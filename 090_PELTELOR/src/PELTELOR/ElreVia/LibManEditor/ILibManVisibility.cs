using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// An object of a library that decides whether the library manager editor shows a signature of it.
	/// </summary>
	public interface ILibManVisibility
	{
		bool IsVisible(ISignature signature);
	}
}
