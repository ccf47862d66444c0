/*
 * Converts between XML text frames and request and response objects for a Profinet IO
 * communication channel. The read methods parse an incoming string into a connect, disconnect,
 * read or write request. The write methods build response or error frames and return them as
 * strings. Each reader walks the input forward-only, enters a non-empty FDT element, copies
 * attributes from a matching child element and skips other subtrees; it returns null when no match
 * appears. Each writer emits an FDT root with two namespace declarations around one child element,
 * and no state is kept between calls.
 */
using System;
using System.IO;
using System.Xml;

namespace PELTELOR.ElreVia.ProfinetIO.FDT {
  internal class XmlUtil {

    /// <summary>
    /// Builds a connect request from a ConnectRequest element under FDT. Missing or unparsable
    /// attributes leave the field at its default; for example, localIndex="70000" exceeds the
    /// ushort range, so TryParse fails and localIndex stays unset.
    /// </summary>
    internal static FDTConnectRequest ReadConnectReq(string fieldbusFrame) {

      FDTConnectRequest conRequest = null;
      // A null XmlResolver stops the reader from fetching external resources, such as a DTD, that
      // the frame refers to.
      XmlReader reader = new XmlTextReader(new StringReader(fieldbusFrame)) { XmlResolver = null };
      while (reader.Read()) {
        // The empty-element test means an empty FDT element, which has no children, is passed over
        // without entering the inner loop.
        if (!reader.IsEmptyElement && reader.NodeType == XmlNodeType.Element) {
          if (reader.Name.Equals("FDT")) {
            // This loop runs to the end of the whole input, not just to the end of FDT, so a later
            // ConnectRequest replaces the object built from an earlier one.
            while (reader.Read()) {
              if (reader.NodeType == XmlNodeType.Element) {
                if (reader.Name.Equals("ConnectRequest")) {
                  conRequest = new FDTConnectRequest();
                  var value = reader.GetAttribute("nameOfStation");
                  if (value != null) {
                    conRequest.nameOfStation = value;
                  }
                  // GetAttribute matches the prefixed name literally as a qualified name, so the
                  // attribute must carry the fdt prefix in the frame.
                  value = reader.GetAttribute("fdt:manufacturerId");
                  if (value != null) {
                    conRequest.manufacturerId = Import.Primitives.ReadIdentNr(value);
                  }
                  value = reader.GetAttribute("fdt:deviceTypeId");
                  if (value != null) {
                    conRequest.deviceTypeId = Import.Primitives.ReadIdentNr(value);
                  }
                  value = reader.GetAttribute("localIndex");
                  ushort index;
                  if (value != null && ushort.TryParse(value, out index)) {
                    conRequest.localIndex = index;
                  }
                } else {
                  // Skip jumps past the whole subtree of a non-matching element, so a
                  // ConnectRequest nested inside another child is never seen.
                  reader.Skip();
                }
              }
            }
          } else {
            reader.Skip();
          }
        }
      }
      return conRequest;

    }

    /// <summary>
    /// Same traversal as the connect reader, but keeps only the communicationReference attribute,
    /// unparsed, as a string.
    /// </summary>
    internal static FDTDisconnectRequest ReadDisconnectReq(string fieldbusFrame) {
      FDTDisconnectRequest disConRequest = null;
      XmlReader reader = new XmlTextReader(new StringReader(fieldbusFrame)) { XmlResolver = null };
      while (reader.Read()) {
        if (!reader.IsEmptyElement && reader.NodeType == XmlNodeType.Element) {
          if (reader.Name.Equals("FDT")) {
            while (reader.Read()) {
              if (reader.NodeType == XmlNodeType.Element) {
                if (reader.Name.Equals("DisconnectRequest")) {
                  disConRequest = new FDTDisconnectRequest();

                  var value = reader.GetAttribute("communicationReference");
                  if (value != null) {
                    disConRequest.communicationReference = value;
                  }
                } else {
                  reader.Skip();
                }
              }
            }
          } else {
            reader.Skip();
          }
        }
      }
      return disConRequest;
    }

    /// <summary>
    /// Builds an unindented ConnectResponse frame and copies communicationReference exactly as the
    /// response object holds it.
    /// </summary>
    internal static string WriteConnectRes(FDTConnectResponse conResponse) {

      var stringWriter = new StringWriter();
      // Because the underlying StringWriter reports UTF-16, the XML declaration written by
      // WriteStartDocument names that encoding.
      XmlTextWriter writer = new XmlTextWriter(stringWriter);

      writer.WriteStartDocument();

      writer.WriteStartElement("FDT");
      writer.WriteAttributeString("xmlns", "x-schema:FDTProfinetIOCommunicationSchema.xml");
      writer.WriteAttributeString("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");
      writer.WriteStartElement("ConnectResponse");
      writer.WriteAttributeString("communicationReference", conResponse.communicationReference);
      // Closes ConnectResponse and then FDT; the element-closing calls must mirror the start calls
      // in reverse order.
      writer.WriteEndElement();
      writer.WriteEndElement();

      writer.WriteEndDocument();

      string smFrame = stringWriter.ToString();
      return smFrame;
    }

    /// <summary>
    /// Builds an indented error frame from the given text and code.
    /// </summary>
    internal static string WriteCommunicationError(string txt, uint errorCode) {
      var stringWriter = new StringWriter();
      XmlTextWriter writer = new XmlTextWriter(stringWriter);
      writer.Formatting = Formatting.Indented;

      writer.WriteStartDocument();

      writer.WriteStartElement("FDT");
      writer.WriteAttributeString("xmlns", "x-schema:FDTProfinetIOCommunicationSchema.xml");
      writer.WriteAttributeString("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");

      writer.WriteStartElement("fdt:CommunicationError");
      writer.WriteAttributeString("communicationError", txt);
      // The code is written as uppercase hex without prefix or padding; for example, 255 becomes
      // "FF" and 6699 becomes "1A2B".
      writer.WriteAttributeString("errorCode", errorCode.ToString("X"));
      writer.WriteAttributeString("tag", "stError");
      writer.WriteEndElement();

      writer.WriteEndElement();

      writer.WriteEndDocument();


      string smFrame = stringWriter.ToString();
      return smFrame;
    }

    /// <summary>
    /// Parses a WriteRequest, taking api as uint and slot, subSlot and index as ushort, then reads
    /// a payload from a CommunicationData element.
    /// </summary>
    internal static FDTWriteRequest ReadWriteReq(string fieldbusFrame) {
      FDTWriteRequest writeRequest = null;
      XmlReader reader = new XmlTextReader(new StringReader(fieldbusFrame)) { XmlResolver = null };
      while (reader.Read()) {
        if (!reader.IsEmptyElement && reader.NodeType == XmlNodeType.Element) {
          if (reader.Name.Equals("FDT")) {
            while (reader.Read()) {
              if (reader.NodeType == XmlNodeType.Element) {
                if (reader.Name.Equals("WriteRequest")) {
                  writeRequest = new FDTWriteRequest();

                  var value = reader.GetAttribute("communicationReference");
                  if (value != null) {
                    writeRequest.communicationReference = value;
                  }
                  value = reader.GetAttribute("api");
                  uint api;
                  if (value != null) {
                    api = 0;
                    if (uint.TryParse(value, out api)) {
                      writeRequest.api = api;
                    }
                  }
                  value = reader.GetAttribute("slot");
                  ushort slot;
                  if (value != null && ushort.TryParse(value, out slot)) {
                    writeRequest.slot = slot;
                  }
                  value = reader.GetAttribute("subSlot");
                  ushort subslot;
                  if (value != null && ushort.TryParse(value, out subslot)) {
                    writeRequest.subSlot = subslot;
                  }
                  value = reader.GetAttribute("index");
                  ushort index;
                  if (value != null && ushort.TryParse(value, out index)) {
                    writeRequest.index = index;
                  }
                  // This loop consumes the rest of the input, so the outer loops end once a
                  // WriteRequest has been found. Any fdt:CommunicationData element after that
                  // point is taken, even one outside the request, and the last one wins.
                  while (reader.Read()) {
                    if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("fdt:CommunicationData")) {
                      // Positioning on the attribute lets ReadContentAsBinHex decode its value.
                      // The buffer is 65535 bytes, which caps the payload size.
                      reader.MoveToAttribute("byteArray");
                      byte[] array = new byte[UInt16.MaxValue];
                      int read = reader.ReadContentAsBinHex(array, 0, array.Length);
                      var comData = new CommunicationData();
                      // Trims the buffer to the decoded byte count; "0A1B2C" decodes to read = 3,
                      // so the array becomes three bytes.
                      System.Array.Resize<byte>(ref array, read);
                      comData.byteArray = array;
                      // A fresh one-element array is assigned each time, so only one payload is
                      // ever kept.
                      writeRequest.CommunicationData = new CommunicationData[] { comData };
                    }
                  }
                } else {
                  reader.Skip();
                }
              }
            }
          } else {
            reader.Skip();
          }
        }
      }
      return writeRequest;
    }

    /// <summary>
    /// Parses a ReadRequest using the same rules as the write reader, plus an optional length.
    /// </summary>
    internal static FDTReadRequest ReadReadReq(string fieldbusFrame) {
      FDTReadRequest readRequest = null;
      XmlReader reader = new XmlTextReader(new StringReader(fieldbusFrame)) { XmlResolver = null };
      while (reader.Read()) {
        if (!reader.IsEmptyElement && reader.NodeType == XmlNodeType.Element) {
          if (reader.Name.Equals("FDT")) {
            while (reader.Read()) {
              if (reader.NodeType == XmlNodeType.Element) {
                if (reader.Name.Equals("ReadRequest")) {
                  readRequest = new FDTReadRequest();

                  var value = reader.GetAttribute("communicationReference");
                  if (value != null) {
                    readRequest.communicationReference = value;
                  }

                  value = reader.GetAttribute("api");
                  uint api;
                  if (value != null) {
                    api = 0;
                    if (uint.TryParse(value, out api)) {
                      readRequest.api = api;
                    }
                  }

                  value = reader.GetAttribute("slot");
                  ushort slot;
                  if (value != null && ushort.TryParse(value, out slot)) {
                    readRequest.slot = slot;
                  }

                  value = reader.GetAttribute("subSlot");
                  ushort subslot;
                  if (value != null && ushort.TryParse(value, out subslot)) {
                    readRequest.subSlot = subslot;
                  }

                  value = reader.GetAttribute("index");
                  ushort index;
                  if (value != null && ushort.TryParse(value, out index)) {
                    readRequest.index = index;
                  }

                  // lengthSpecified is set only when length parses, which lets a caller tell an
                  // absent length from an explicit 0.
                  value = reader.GetAttribute("length");
                  ushort length;
                  if (value != null && ushort.TryParse(value, out length)) {
                    readRequest.length = length;
                    readRequest.lengthSpecified = true;
                  }

                } else {
                  reader.Skip();
                }
              }
            }
          } else {
            reader.Skip();
          }
        }
      }
      return readRequest;
    }

    /// <summary>
    /// Builds a ReadResponse frame carrying the read data and, when comError is nonzero, a
    /// ReadError element.
    /// </summary>
    internal static string WriteReadRes(FdtOnlineReadService readService) {
      var stringWriter = new StringWriter();
      XmlTextWriter writer = new XmlTextWriter(stringWriter);

      writer.WriteStartDocument();

      writer.WriteStartElement("FDT");
      writer.WriteAttributeString("xmlns", "x-schema:FDTProfinetIOCommunicationSchema.xml");
      writer.WriteAttributeString("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");

      writer.WriteStartElement("ReadResponse");
      // comRef is turned into a Guid and printed in the hyphenated 8-4-4-4-12 form, then
      // uppercased.
      writer.WriteAttributeString("communicationReference", new Guid(readService.comRef).ToString().ToUpper());

      // comError packs three bytes: bits 16 to 23 hold errorDecode, bits 8 to 15 errorCode1 and
      // bits 0 to 7 errorCode2, with the top byte dropped. For example, 0x00DE80B0 gives 222, 128
      // and 176, each written in decimal.
      if (readService.comError > 0) {
        uint errorCode = readService.comError;
        var errorDecode = (byte) (errorCode >> 16);
        var errorCode1 = (byte) (errorCode >> 8);
        var errorCode2 = (byte) (errorCode);

        // ReadError is left open here, so CommunicationData is written inside it. The closing
        // calls below and WriteEndDocument then close whatever elements remain open.
        writer.WriteStartElement("ReadError");
        writer.WriteAttributeString("errorDecode", errorDecode.ToString());
        writer.WriteAttributeString("errorCode1", errorCode1.ToString());
        writer.WriteAttributeString("errorCode2", errorCode2.ToString());
      }

      writer.WriteStartElement("fdt:CommunicationData");
      // Null data yields an empty byteArray attribute. Otherwise the bytes are BinHex-encoded, so
      // {0x0A, 0xFF} is written as "0AFF".
      if (readService.data != null) {
        writer.WriteStartAttribute("byteArray");
        writer.WriteBinHex(readService.data, 0, readService.data.Length);
        writer.WriteEndAttribute();
      } else {
        writer.WriteAttributeString("byteArray", "");
      }
      writer.WriteEndElement();

      writer.WriteEndElement();
      writer.WriteEndElement();

      writer.WriteEndDocument();

      string smFrame = stringWriter.ToString();
      return smFrame;
    }

    /// <summary>
    /// Builds a WriteResponse frame with the same GUID formatting and error-byte split as the read
    /// response, but no data.
    /// </summary>
    internal static string WriteWriteRes(FdtOnlineWriteService writeService) {
      var stringWriter = new StringWriter();
      XmlTextWriter writer = new XmlTextWriter(stringWriter);

      writer.WriteStartDocument();

      writer.WriteStartElement("FDT");
      writer.WriteAttributeString("xmlns", "x-schema:FDTProfinetIOCommunicationSchema.xml");
      writer.WriteAttributeString("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");

      writer.WriteStartElement("WriteResponse");
      writer.WriteAttributeString("communicationReference", new Guid(writeService.comRef).ToString().ToUpper());

      if (writeService.comError > 0) {
        uint errorCode = writeService.comError;
        var errorDecode = (byte) (errorCode >> 16);
        var errorCode1 = (byte) (errorCode >> 8);
        var errorCode2 = (byte) (errorCode);

        // WriteError stays open; the next closing call ends it when present, and WriteEndDocument
        // closes any elements still open.
        writer.WriteStartElement("WriteError");
        writer.WriteAttributeString("errorDecode", errorDecode.ToString());
        writer.WriteAttributeString("errorCode1", errorCode1.ToString());
        writer.WriteAttributeString("errorCode2", errorCode2.ToString());
      }

      writer.WriteEndElement();

      writer.WriteEndElement();

      writer.WriteEndDocument();


      string smFrame = stringWriter.ToString();
      return smFrame;
    }

    /// <summary>
    /// Builds an indented DisconnectResponse frame that carries only the uppercased GUID reference.
    /// </summary>
    internal static string WriteDisconnectRes(FdtOnlineDisconnectService disconnectService) {
      var stringWriter = new StringWriter();
      XmlTextWriter writer = new XmlTextWriter(stringWriter);
      writer.Formatting = Formatting.Indented;

      writer.WriteStartDocument();

      writer.WriteStartElement("FDT");
      writer.WriteAttributeString("xmlns", "x-schema:FDTProfinetIOCommunicationSchema.xml");
      writer.WriteAttributeString("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");

      writer.WriteStartElement("DisconnectResponse");
      writer.WriteAttributeString("communicationReference", new Guid(disconnectService.comRef).ToString().ToUpper());
      writer.WriteEndElement();

      writer.WriteEndElement();

      writer.WriteEndDocument();


      string smFrame = stringWriter.ToString();
      return smFrame;
    }

  }
}
