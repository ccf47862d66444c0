/*
 * Passes a native device description through unchanged. Import only stores the stream and its
 * name, and GetDeviceDescription later copies that stream into the caller's stream, so Import has
 * to come first. The factory creates a fresh converter on each call and takes its name and file
 * filter from resources.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceRepository
{
	[TypeGuid("{134D9BB0-6272-43d5-B377-D47899D6A0AB}")]
	public class NativeDeviceDescriptionConverter : IDeviceDescriptionConverter, IXmlDescriptionConverter
	{
		#region Private Member
		private Stream _stream;
		private string _stStreamName;
		#endregion

		#region IDeviceDescriptionConverter member
		public bool Import(Stream stream, string stStreamName)
		{
			_stream = stream;
			_stStreamName = stStreamName;
			return true;
		}

		public int DeviceDescriptionCount
		{
			get
			{
				// A native stream is treated as exactly one description, so index 0 is the only
				// valid one.
				return 1;
			}
		}

		public string GetDeviceDescription(int nIndex, Stream stream)
		{
			if (nIndex != 0)
				throw new ArgumentOutOfRangeException("nIndex");
			if (stream == null)
				throw new ArgumentNullException("stream");

			// Copies from the stored stream's current position to its end in 4096-byte blocks. The
			// stream is not rewound, so a second call finds it already read to its end.
			byte[] bytes = new byte[4096];
			int nRead;
			while ((nRead = _stream.Read(bytes, 0, bytes.Length)) > 0)
				stream.Write(bytes, 0, nRead);
			return _stStreamName;
		}
		#endregion

		#region IXmlDescriptionConverter Member
		public string[] XmlRootElements
		{
			get
			{
				return new string[]{"DeviceDescription"};
			}
		}
		#endregion
	}

	[TypeGuid("{D0F8E825-CB17-4699-AC62-B6878FC5B404}")]
	public class NativeDeviceDescriptionConverterFactory : IDeviceDescriptionConverterFactory
	{
		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NativeDeviceDescriptionConverter_Name");
			}
		}

		public IDeviceDescriptionConverter Create()
		{
			return new NativeDeviceDescriptionConverter();
		}

		public string FileFilter
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NativeDeviceDescriptionConverter_Filter"); 
			}
		}
	}
}
