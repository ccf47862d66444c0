/*
 * Exposes the common Data type through the IData interface. Explicit implementations forward Name
 * and Content and convert the stored HandleUnknown text into the enum.
 */
namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    internal class LocalData: ELREVIA.PLCopenXMLCommon.Data, PELTELOR.ElreVia.PLCopenXML.IData
	{
        public LocalData( string stName, string handleUnknown, System.Xml.XmlDocument content)
			: base(stName, handleUnknown, content)
		{}

		PELTELOR.ElreVia.PLCopenXML.HandleUnknown PELTELOR.ElreVia.PLCopenXML.IData.HandleUnknown
		{
            // Parsing ignores case and runs on every read; Enum.Parse throws when the text names
            // no member of the enum.
            get { return (PELTELOR.ElreVia.PLCopenXML.HandleUnknown)System.Enum.Parse(typeof(PELTELOR.ElreVia.PLCopenXML.HandleUnknown), this.HandleUnknown, true); }
		}

		string PELTELOR.ElreVia.PLCopenXML.IData.Name
		{
			get { return this.Name; }
		}

        System.Xml.XmlDocument PELTELOR.ElreVia.PLCopenXML.IData.Content
		{
			get { return this.Content; }
		}
	}
}
