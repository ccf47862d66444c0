/*
 * Plain holder for five strings: title, url, breadcrumbs, snippet and body.
 */
using Newtonsoft.Json;

namespace PELTELOR.ElreVia.OnlineHelp
{
	public class FuzzydataObject
	{
		public string title { get; set; }
		public string url { get; set; }
		public string breadcrumbs { get; set; }
		public string snippet { get; set; }
		public string body { get; set; }
	}
}
