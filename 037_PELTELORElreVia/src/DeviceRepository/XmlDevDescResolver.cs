using System;
using System.Net;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceRepository
{
	// In order to have IntelliSense in a device XML file insert the following line as first line in the file:
	// 
	// Usage:
	// <?xml-stylesheet type="text/xml" href="..\Repositories\DeviceDescriptions\DeviceDescription.xsd" ?>
	internal class XmlDevDescResolver : XmlUrlResolver
	{
		readonly string _stSourcePath;
	
		/// <summary>
		/// An existing file path is turned into its directory; any other value is used as the base
		/// directory as given.
		/// </summary>
		public XmlDevDescResolver(string stSourcePath)
		{
			if (LongPathFile.Exists (stSourcePath))
				_stSourcePath = LongPath.GetDirectoryName (stSourcePath);
			else
				_stSourcePath = stSourcePath;
		}
		
		/// <summary>
		/// The base URI is ignored; every relative reference is resolved against the source
		/// directory.
		/// </summary>
		public override Uri ResolveUri(Uri baseUri, string relativeUri)
		{
			return new Uri(LongPath.Combine(_stSourcePath, relativeUri));
		}
	
		public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn)
		{
			// Only loopback URIs, such as local files, are opened; any other URI returns null.
			if (!absoluteUri.IsLoopback)
			{
				return null;
			}
			return WebRequest.Create(absoluteUri).GetResponse().GetResponseStream();
		}
	}
}
