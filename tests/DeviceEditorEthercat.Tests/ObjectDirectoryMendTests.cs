/*
 * Feeds an EDS text through a mocked device's additional files and checks the object directory
 * that XMLFileHelper builds from it: the indexes of its mandatory and optional objects, and the
 * name and type of one entry.
 */
using System.IO;
using System.Linq;
using System.Text;
using Moq;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Ethercat;
using Xunit;

namespace DeviceEditorEthercat.Tests
{
   public class ObjectDirectoryMendTests
   {
      /// <summary>
      /// Three objects, with 0x1000 and 0x1001 listed as mandatory and 0x1017 as optional, and each
      /// object has its own section.
      /// </summary>
      private const string Eds =
         "[DeviceInfo]\r\nVendorNumber=0x3B\r\nProductNumber=0x1234\r\nProductName=Test Drive\r\n" +
         "[MandatoryObjects]\r\nSupportedObjects=2\r\n1=0x1000\r\n2=0x1001\r\n" +
         "[OptionalObjects]\r\nSupportedObjects=1\r\n1=0x1017\r\n" +
         "[1000]\r\nParameterName=Device type\r\nDataType=0x0007\r\nAccessType=ro\r\nDefaultValue=0x00020192\r\n" +
         "[1001]\r\nParameterName=Error register\r\nDataType=0x0005\r\nAccessType=ro\r\n" +
         "[1017]\r\nParameterName=Producer heartbeat time\r\nDataType=0x0006\r\nAccessType=rw\r\nDefaultValue=0\r\n";

      [Fact]
      public void TheOfflineObjectDirectoryOfAnEdsFileHoldsItsObjects()
      {
         var file = new Mock<IRepositoryFileReference>();
         file.SetupGet(f => f.Name).Returns("TestDrive");
         // The lambda opens a new stream at position zero on every call, so the file can be opened
         // more than once.
         file.Setup(f => f.OpenFileStream()).Returns(() => new MemoryStream(Encoding.ASCII.GetBytes(Eds)));
         var files = new Mock<IRepositoryFileReferenceCollection>();
         // The file is found only under the common EDS file key; any other key gives null on this
         // loose mock.
         files.Setup(c => c[ETCConstants.FILEKEY_COMMON_EDS]).Returns(file.Object);
         var device = Mock.Of<IDeviceObject>(d => d.DeviceInfo == Mock.Of<IDeviceInfo>(i => i.AdditionalFiles == files.Object));

         var sdos = new XMLFileHelper(device).CreateObjectDirectoryFromEDS();

         // The keys are sorted before the comparison, so the dictionary's own order does not
         // matter.
         Assert.Equal(new uint[] { 0x1000, 0x1001, 0x1017 }, sdos.Keys.OrderBy(k => k));
         Assert.Equal("Producer heartbeat time", sdos[0x1017].Single().sName);
         // DataType 0x0006 of object 0x1017 must come out as the type name UINT.
         Assert.Equal("UINT", sdos[0x1017].Single().sDataType);
      }
   }
}
