/*
 * A single shared factory whose CreateBrowsing always returns the proxy-based browsing object and
 * never the in-process one; each call creates a new object that the caller must dispose.
 */
namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic.IecVarAccessBrowse
{
	internal class IecVarAccessBrowsingFactory {
		private static readonly IecVarAccessBrowsingFactory s_singleton = new IecVarAccessBrowsingFactory();

		internal static IecVarAccessBrowsingFactory Singleton {
			get { return IecVarAccessBrowsingFactory.s_singleton; }
		}
	
		internal IIecVarAccessBrowsing CreateBrowsing() {
			// use always the proxy
			return new IecVarAccessBrowsingByProxy();
		}
	}
}
