// Stand-in for the platform's zip library (namespace PELTELOR.ElreVia.Compression.Zip; in no part): zip entries,
// reading a zip archive from a stream and writing one into a stream, handed on to the SharpZipLib package.
// Called members only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Lib = ICSharpCode.SharpZipLib.Zip;

namespace PELTELOR.ElreVia.Compression.Zip
{
   /// <summary>An entry of a zip archive, named by its path inside the archive ('/' separated).</summary>
   public class ZipEntry
   {
      public ZipEntry(string name)
         : this(new Lib.ZipEntry(name))
      {
      }

      internal ZipEntry(Lib.ZipEntry entry)
      {
         Entry = entry;
      }

      internal Lib.ZipEntry Entry { get; }

      public string Name => Entry.Name;

      /// <summary>The uncompressed size of the data, -1 where it is not known yet.</summary>
      public long Size { get => Entry.Size; set => Entry.Size = value; }

      /// <summary>The entry's time of last change, and the checksum of its data (set before the entry is written by
      /// the repository's archive category, 665).</summary>
      public DateTime DateTime { get => Entry.DateTime; set => Entry.DateTime = value; }

      public long Crc { get => Entry.Crc; set => Entry.Crc = value; }
   }

   /// <summary>A zip archive read from a stream; closing it closes the stream.</summary>
   public class ZipFile : IEnumerable
   {
      private readonly Lib.ZipFile _zip;

      public ZipFile(Stream stream)
      {
         _zip = new Lib.ZipFile(stream);
         _zip.IsStreamOwner = true;
      }

      /// <summary>The zip archive of that file.</summary>
      public ZipFile(string fileName) : this(File.OpenRead(fileName))
      {
      }

      /// <summary>The entry of that name, or null where the archive has none.</summary>
      public ZipEntry GetEntry(string name)
      {
         Lib.ZipEntry entry = _zip.GetEntry(name);
         return entry == null ? null : new ZipEntry(entry);
      }

      public Stream GetInputStream(ZipEntry entry) => _zip.GetInputStream(entry.Entry);

      public void Close() => _zip.Close();

      public IEnumerator GetEnumerator()
      {
         foreach (Lib.ZipEntry entry in _zip)
            yield return new ZipEntry(entry);
      }
   }

   /// <summary>Writes a zip archive into a stream: each entry is started with PutNextEntry, then its data is written.</summary>
   public class ZipOutputStream : Lib.ZipOutputStream
   {
      public ZipOutputStream(Stream baseOutputStream)
         : base(baseOutputStream)
      {
      }

      public void PutNextEntry(ZipEntry entry) => PutNextEntry(entry.Entry);
   }
}
