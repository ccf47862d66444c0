using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PLCopenXML;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Interface for an add data reader that can import NWL item specific
	/// add data from a PLCopenXML add data.
	/// </summary>
	[ReleasedInterface]
	public interface IPLCopenXMLAddDataReaderNWL
	{
		/// <summary>
		/// Reading mirrors the provider: the FBD and LD overloads take raw content or a target
		/// item.
		/// </summary>
		void ReadAddDataObjectFBDBody(IData[] addData, string stContent, IPLCopenXMLImportReporter reporter);
		void ReadAddDataObjectFBDBody(IData[] addData, INWLItem item, IPLCopenXMLImportReporter reporter);
		void ReadAddDataObjectLDBody(IData[] addData, string stContent, IPLCopenXMLImportReporter reporter);
		void ReadAddDataObjectLDBody(IData[] addData, INWLItem item, IPLCopenXMLImportReporter reporter);
	}
}
