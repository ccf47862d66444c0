/*
 * Holds one named piece of tool-specific data: its name, its handleUnknown policy and its XML
 * content. It is built either from values or by reading a data element; when no reporter is given,
 * missing attributes are skipped without any report.
 */
using System.Xml;

namespace ELREVIA.PLCopenXMLCommon
{
	public class Data
	{
		private string _stName;
		private string _handleUnknown;
		private XmlDocument _content;

		public Data(string stName, string handleUnknown, XmlDocument content)
		{
			_stName = stName;
			_handleUnknown = handleUnknown;
			_content = content;
		}
		public Data(XmlElement element, object reporter)
		{
			if (element.HasAttribute("name"))
				_stName = element.GetAttribute("name");
			else if (reporter != null)
				ImportReporter.ReportError(reporter, Properties.Resources.ImportError_Data_NameMissing);

			if (element.HasAttribute("handleUnknown"))
			{
				string handleUnknown = element.GetAttribute("handleUnknown");
				// Any value other than "preserve" or "discard" is stored as "implementation"; for
				// example, "keep" becomes "implementation".
				if(handleUnknown == "preserve")
					_handleUnknown = "preserve";
				else if(handleUnknown == "discard")
					_handleUnknown = "discard";
				else
					_handleUnknown = "implementation";
				
			}
			else if (reporter != null)
				ImportReporter.ReportError(reporter, Properties.Resources.ImportError_Data_HandleUnknownMissing);

			// When the element has no inner XML, Content is still a document, but it is empty and
			// its DocumentElement is null.
			var content = new XmlDocument();
			if (!string.IsNullOrEmpty(element.InnerXml))
				content.LoadXml(element.InnerXml);
			_content = content;
		}

		public string Name { get { return _stName; } }

		public string HandleUnknown { get { return _handleUnknown; } }
        
		public XmlDocument Content { get { return _content; } }   
	}

}
