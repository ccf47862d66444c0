/*
 * Saves an IArchivable with a bool array and a char array through PrettyXmlArchiveWriter, which is
 * not public and is taken by name from the assembly of GenericEmbeddedObjectComparer. Each value's
 * element must hold the base64 of all its raw bytes.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using Xunit;

namespace ProjectCompare.Tests
{
   public class PrettyXmlArchiveWriterTests
   {
      /// <summary>
      /// Returns the bool array for "Enabled" and the char array for any other name; setting values
      /// and the serialize callbacks do nothing.
      /// </summary>
      private class Axis : IArchivable
      {
         public string[] SerializableValueNames => new[] { "Enabled", "Code" };
         public object GetSerializableValue(string stValueName) => stValueName == "Enabled" ? (object)new[] { true, false, true } : "AB".ToCharArray();
         public void SetSerializableValue(string stValueName, object value) { }
         public void BeforeSerialize() { }
         public void AfterDeserialize() { }
      }

      /// <summary>The compare view shows an object's content as this XML: a primitive array as all of its bytes.</summary>
      [Fact]
      public void BoolAndCharArraysAreWrittenWithAllTheirBytes()
      {
         Type tWriter = typeof(GenericEmbeddedObjectComparer).Assembly.GetType("PELTELOR.ElreVia.ProjectCompare.PrettyXmlArchiveWriter");
         // The true argument lets Activator use a non-public parameterless constructor.
         var writer = (IArchiveWriter)Activator.CreateInstance(tWriter, true);
         var stream = new MemoryStream();
         writer.Initialize(stream, Encoding.UTF8);
         writer.Save(new Axis());

         // Rewound so the XML is parsed from the start of what the writer produced.
         stream.Position = 0;
         var doc = new XmlDocument();
         doc.Load(stream);
         Assert.Equal(new byte[] { 1, 0, 1 }, Convert.FromBase64String(doc.DocumentElement["Enabled"].InnerText));
         // Chars are compared as UTF-16 little-endian bytes, so "AB" must come out as 65, 0, 66,
         // 0.
         Assert.Equal(Encoding.Unicode.GetBytes("AB"), Convert.FromBase64String(doc.DocumentElement["Code"].InnerText));
      }
   }
}
