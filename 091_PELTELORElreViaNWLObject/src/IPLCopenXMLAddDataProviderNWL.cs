using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PLCopenXML;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Interface for an add data provider that can export NWL item specific
	/// add data to a PLCopenXML add data.
	/// </summary>
	[ReleasedInterface]
	public interface IPLCopenXMLAddDataProviderNWL
	{
		/// <summary>
		/// Each body kind has an overload for raw content and one for a single NWL item.
		/// </summary>
		IData[] GetAddDataObjectFBDBody(string stElement, int nProjectHandle, System.Guid objGuid, string stContent, IPLCopenXMLExportReporter reporter);
		IData[] GetAddDataObjectFBDBody(string stElement, int nProjectHandle, System.Guid objGuid, INWLItem item, IPLCopenXMLExportReporter reporter);
		/// <summary>
		/// These LD overloads mirror the FBD ones for ladder bodies.
		/// </summary>
		IData[] GetAddDataObjectLDBody(string stElement, int nProjectHandle, System.Guid objGuid, string stContent, IPLCopenXMLExportReporter reporter);
		IData[] GetAddDataObjectLDBody(string stElement, int nProjectHandle, System.Guid objGuid, INWLItem item, IPLCopenXMLExportReporter reporter);
	}
}
