using System;
using System.Xml.Serialization;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.Core.Components;
using _3S.ElreVia.SFCObject;

namespace _3S.ElreVia.SFCObject
{
	/// <summary>
	/// Provides the add data (IData) objects for a SFC object 
	/// </summary>
	/// <remarks>Please note that the SFC object currently can be exported only to PLCOpen XML</remarks>
	[ReleasedInterface]
	public interface IPLCopenXMLAddDataProviderSFC
	{
		/// <summary>
		/// Returns the add data (IData) objects for a sfc element
		/// </summary>
		/// <param name="stElement">name of the XML element (AddData or ObjData)</param>
		/// <param name="nProjectHandle">project handle</param>
		/// <param name="objGuid">guid of the object that persists the sfc element</param>
		/// <param name="item">any sfc item of type <see cref="_3S.ElreVia.SFCObject.ISFCItem"/> hat can be referented by SFCObjectRef</param>
		/// <param name="reporter">the PLCopenXML export reporter</param>
		/// <returns>the add data (IData) objects</returns>
		IData[] GetAddDataObjectSFCBody(
			string stElement, 
			int nProjectHandle, 
			Guid objGuid,
			ISFCItem item, 
			IPLCopenXMLExportReporter reporter);
		
	}	//IPLCopenXMLAddDataProviderSFC
}	//_3S.ElreVia.SFCObject
