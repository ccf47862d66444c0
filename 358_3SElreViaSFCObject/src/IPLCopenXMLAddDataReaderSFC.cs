using System.Xml.Serialization;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.Core.Components;
using _3S.ElreVia.SFCObject;

namespace _3S.ElreVia.SFCObject
{
	/// <summary>
	/// Reads the add data (IData) objects for a SFC object 
	/// </summary>
	/// <remarks>Please note that the SFC object currently can be exported only to PLCOpen XML</remarks>
	[ReleasedInterface]
	public interface IPLCopenXMLAddDataReaderSFC
	{
		/// <summary>
		/// Reads the add data (IData) objects for a sfc element
		/// </summary>
		/// <param name="addData">addData provides by PLCopenXML</param>
		/// <param name="item">any sfc item of type <see cref="_3S.ElreVia.SFCObject.ISFCItem"/> hat can be referented by SFCObjectRef</param>
		/// <param name="reporter">the PLCopenXML import reporter</param>
		void ReadAddDataObjectSFCBody(
			IData[] addData,
			ISFCItem item, 
			IPLCopenXMLImportReporter reporter);		
		
	}	//IPLCopenXMLAddDataReaderSFC
}	//_3S.ElreVia.SFCObject
