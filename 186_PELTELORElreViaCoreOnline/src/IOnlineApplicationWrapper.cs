using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Interface implemented by an online application wrapper. It is typically used if the
	/// data in the real object must be modified.
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineApplicationWrapper : IOnlineApplication
	{
		/// <summary>
		/// Initializes the wrapper with the object is supposed to wrap.
		/// </summary>
		/// <param name="oapplobj">
		/// The online application object that the online application belongs to.
		/// </param>
		/// <param name="onlineapplToWrap">
		/// The online application that should be wrapped.
		/// </param>
		void Initialize(Core.Online.IOnlineApplicationObject oapplobj, IOnlineApplication onlineapplToWrap);
	}
}
