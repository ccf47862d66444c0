/*
 * Checks the XML frames of FDT PROFINET IO communication: request frames parsed into request
 * objects, and response frames written from online service results. Head opens the FDT root with
 * its two schema namespaces; each request frame appends one element and closes the root. Responses
 * are loaded into an XmlDocument so their element names and attributes can be checked.
 */
using System;
using System.Xml;
using PELTELOR.ElreVia.ProfinetIO.FDT;
using Xunit;

namespace ProfinetIO.Tests
{
    /// <summary>279: the FDT PROFINET IO frames read into requests and the responses written from the services' results.</summary>
    public class FdtFrameTests
    {
        private const string Head = "<FDT xmlns='x-schema:FDTProfinetIOCommunicationSchema.xml' xmlns:fdt='x-schema:FDTDataTypesSchema.xml'>";
        private static readonly Guid ComRef = new Guid("6F9619FF-8B86-D011-B42D-00C04FC964FF");

        [Fact]
        public void WriteRequestFrameGivesTheRecordAddressAndItsData()
        {
            // index 45104 is 0xB030. The byteArray attribute is hex, two digits per byte.
            FDTWriteRequest request = XmlUtil.ReadWriteReq(Head +
                "<WriteRequest communicationReference='" + ComRef + "' api='0' slot='1' subSlot='32769' index='45104'>" +
                "<fdt:CommunicationData byteArray='0A0BFF'/></WriteRequest></FDT>");

            Assert.Equal(ComRef.ToString(), request.communicationReference);
            Assert.Equal(1, request.slot);
            Assert.Equal(32769, request.subSlot);
            Assert.Equal(0xB030, request.index);
            Assert.Equal(new byte[] { 0x0A, 0x0B, 0xFF }, request.CommunicationData[0].byteArray);
        }

        [Fact]
        public void ReadRequestFrameWithoutLengthLeavesItUnspecified()
        {
            // api 'x' is not a number and comes out as 0. With no length attribute,
            // lengthSpecified stays false.
            FDTReadRequest request = XmlUtil.ReadReadReq(Head + "<ReadRequest communicationReference='" + ComRef + "' api='x' slot='2' subSlot='1' index='1'/></FDT>");

            Assert.Equal(2, request.slot);
            Assert.Equal(0u, request.api);
            Assert.False(request.lengthSpecified);
            // A frame holding a write request is not a read request, so parsing it yields null.
            Assert.Null(XmlUtil.ReadReadReq(Head + "<WriteRequest/></FDT>"));
        }

        [Fact]
        public void ReadResponseOfAFailedReadCarriesTheErrorDecodeAndCodes()
        {
            // comError 0x00DE8007 is split by bytes into errorDecode 0xDE (222), errorCode1 0x80
            // (128) and errorCode2 0x07 (7).
            var read = new FdtOnlineReadService { comRef = ComRef.ToByteArray(), comError = 0x00DE8007, data = new byte[] { 1, 2 } };

            var frame = new XmlDocument();
            frame.LoadXml(XmlUtil.WriteReadRes(read));

            XmlElement response = (XmlElement)frame.DocumentElement.FirstChild;
            Assert.Equal("ReadResponse", response.Name);
            // The reference is expected as upper-case text, while Guid.ToString gives lower case,
            // hence ToUpper.
            Assert.Equal(ComRef.ToString().ToUpper(), response.GetAttribute("communicationReference"));
            XmlElement error = (XmlElement)response.FirstChild;
            Assert.Equal(new[] { "222", "128", "7" }, new[] { error.GetAttribute("errorDecode"), error.GetAttribute("errorCode1"), error.GetAttribute("errorCode2") });
            // The data bytes 1 and 2 appear as the hex string 0102.
            Assert.Equal("0102", ((XmlElement)error.FirstChild).GetAttribute("byteArray"));
        }

        [Fact]
        public void WriteResponseOfAFailedWriteCarriesAWriteError()
        {
            // 0x00DF8007 differs only in the decode byte, 0xDF, and the response then carries a
            // WriteError element.
            var write = new FdtOnlineWriteService { comRef = ComRef.ToByteArray(), comError = 0x00DF8007 };

            var frame = new XmlDocument();
            frame.LoadXml(XmlUtil.WriteWriteRes(write));

            XmlElement response = (XmlElement)frame.DocumentElement.FirstChild;
            Assert.Equal("WriteResponse", response.Name);
            Assert.Equal("WriteError", response.FirstChild.Name);
        }
    }
}
