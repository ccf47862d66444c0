/*
 * GciWriteHandler answers writes to SimulatedDevice.GciItemId by parsing the written bytes as a
 * GCI request and returning the reply bytes as the write result. It serves file size, open, read
 * and close, plus the segment size, from the local file system. Open streams are kept in
 * fileStreams under handles taken from freeFileHandle, so a client opens a file, reads by handle,
 * then closes it. Errors inside a service are reported through the reply State rather than thrown.
 */
using Lanrovel.Adapters.Communication.Simulation;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Lanrovel.Adapters.Communication.Simulation.WriteHandlers
{
	public class GciWriteHandler : WriteHandler
	{
		private const byte GsvFileOpen = 142;
		private const byte GsvFileClose = 143;
		private const byte GsvFileRead = 144;
		private const byte GsvFileGetSize = 154;
		private const byte GsvGetSegmentSize = 209;

		public override void Initialize(XmlElement xmlElement)
		{
			base.Initialize(xmlElement);

			string size = xmlElement.GetAttribute("SegmentSize");
			if (!string.IsNullOrEmpty(size))
			{
				// TryParse writes 0 when the text does not parse, so an invalid SegmentSize yields
				// 0 instead of the 6144 default.
				UInt32.TryParse(size, out this.segmentSize);
			}

			foreach (var node in xmlElement.GetElementsByTagName("FilenameReplace"))
			{
				XmlElement element = node as XmlElement;
				// Dictionary.Add throws on a second FilenameReplace with the same Old value.
				filenameReplaces.Add(element.GetAttribute("Old"), element.GetAttribute("New"));
			}
		}

		UInt32 segmentSize = 6144;
		readonly Dictionary<string, string> filenameReplaces = new Dictionary<string, string>();
		/// <summary>
		/// Handles start at 1 and only increase, so closed handles are not reused.
		/// </summary>
		UInt32 freeFileHandle = 1;

		public override object HandleWrite(Lanrovel.Adapters.Communication.Simulation.SimulatedDevice device, Lanrovel.Engineering.Parameter.Contracts.Model.ParameterId parameterId, object newValue)
		{
			if (parameterId != SimulatedDevice.GciItemId)
			{
				return null;
			}

			GciService gciRequest = new GciService((byte[])newValue);
			GciService gciReply = gciRequest.CreateReply();

			// The reply has already been built, but a nonzero GMQ throws instead of returning it.
			if (gciRequest.Gmq != 0)
			{
				throw new FormatException("Invalid GMQ!");
			}

			switch (gciRequest.Gsv)
			{
				case GsvFileGetSize:
					FileGetSize(gciRequest, gciReply);
					break;
				case GsvFileOpen:
					FileOpen(gciRequest, gciReply);
					break;
				case GsvFileRead:
					FileRead(gciRequest, gciReply);
					break;
				case GsvFileClose:
					FileClose(gciRequest, gciReply);
					break;
				case GsvGetSegmentSize:
					GetSegmentSize(gciRequest, gciReply);
					break;
				// Unknown services return null, as do writes to other parameters.
				default:
					return null;
			}

			return gciReply.GetMessageBytes();
		}

		private string GetFilename(string filename)
		{
			foreach (var replace in filenameReplaces)
			{
				// Replacements chain in the dictionary's enumeration order, each running on the
				// output of the previous one.
				filename = filename.Replace(replace.Key, replace.Value);
			}
			return filename;
		}

		readonly Dictionary<UInt32, FileStream> fileStreams = new Dictionary<UInt32, FileStream>();

		private void FileGetSize(GciService gciRequest, GciService gciReply)
		{
			try
			{
				String filename = gciRequest.GetStringFromData();
				FileInfo fi = new FileInfo(GetFilename(filename));
				gciReply.P2 = Convert.ToUInt32(fi.Length);
			}
			catch (Exception)
			{
				gciReply.State = 0x901D;
			}
		}

		private void FileOpen(GciService gciRequest, GciService gciReply)
		{
			try
			{
				String filename = gciRequest.GetStringFromData();
				FileInfo fi = new FileInfo(GetFilename(filename));
				FileStream fileStream = fi.OpenRead();
				UInt32 fileHandle = freeFileHandle;
				freeFileHandle += 1;
				fileStreams.Add(fileHandle, fileStream);
				gciReply.P3 = fileHandle;
			}
			catch (Exception)
			{
				gciReply.State = 0x9017;
			}
		}

		void FileClose(GciService gciRequest, GciService gciReply)
		{
			try
			{
				UInt32 fileHandle = gciRequest.P1;
				// An unknown handle throws KeyNotFoundException, which is reported as the close
				// error state.
				FileStream fileStream = fileStreams[fileHandle];
				fileStream.Close();
				fileStreams.Remove(fileHandle);
			}
			catch (Exception)
			{
				gciReply.State = 0x9018;
			}
		}

		private void FileRead(GciService gciRequest, GciService gciReply)
		{
			try
			{
				UInt32 fileHandle = gciRequest.P1;
				FileStream fileStream = fileStreams[fileHandle];

				// P1 is the handle, P2 the offset and P3 the length; the reply always carries P3
				// bytes, with zeros wherever Read filled nothing.
				byte[] readBuffer = new byte[gciRequest.P3];

				fileStream.Seek(gciRequest.P2, SeekOrigin.Begin);
				fileStream.Read(readBuffer, 0, readBuffer.Length);
				
				gciReply.SetData(readBuffer);
			}
			catch (Exception)
			{
				gciReply.State = 0x9019;
			}
		}

		private void GetSegmentSize(GciService gciRequest, GciService gciReply)
		{
			try
			{
				gciReply.P3 = this.segmentSize;
				gciReply.P4 = 0;
			}
			catch (Exception)
			{
				gciReply.State = 0x9000;
			}
		}
	}
}
