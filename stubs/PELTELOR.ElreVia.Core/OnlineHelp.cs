// Stand-in for the compiled-help storage reader that the platform's online help uses (outside code
// not served by a registry): lists the files that a .chm file holds, read from its directory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PELTELOR.ElreVia.Core.OnlineHelp
{
   /// <summary>
   /// A file in a compiled help file.
   /// </summary>
   public sealed class ITStorageFile
   {
      internal ITStorageFile(string stFileName)
      {
         FileName = stFileName;
      }

      /// <summary>
      /// The file's path in the help file, without the leading slash.
      /// </summary>
      public string FileName { get; }
   }

   /// <summary>
   /// Reads the directory of a compiled help file (ITSF header, ITSP directory, PMGL listing chunks).
   /// </summary>
   public sealed class ITStorageWrapper
   {
      public ITStorageWrapper(string stFileName, bool bReadOnly)
      {
         foCollection = new List<ITStorageFile>();
         using (BinaryReader reader = new BinaryReader(File.OpenRead(stFileName)))
         {
            if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "ITSF")
            {
               throw new InvalidDataException(stFileName + " is no compiled help file.");
            }
            reader.BaseStream.Position = 0x48;
            long lDirectory = reader.ReadInt64();
            reader.BaseStream.Position = lDirectory;
            if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "ITSP")
            {
               throw new InvalidDataException(stFileName + " has no help directory.");
            }
            reader.ReadInt32();
            int nHeaderLength = reader.ReadInt32();
            reader.ReadInt32();
            int nChunkSize = reader.ReadInt32();
            reader.BaseStream.Position = lDirectory + 0x2C;
            int nChunks = reader.ReadInt32();
            for (int nChunk = 0; nChunk < nChunks; nChunk++)
            {
               reader.BaseStream.Position = lDirectory + nHeaderLength + (long)nChunk * nChunkSize;
               byte[] chunk = reader.ReadBytes(nChunkSize);
               if (chunk.Length < 0x14 || Encoding.ASCII.GetString(chunk, 0, 4) != "PMGL")
               {
                  continue;
               }
               int nEnd = nChunkSize - BitConverter.ToInt32(chunk, 4);
               int nPos = 0x14;
               while (nPos < nEnd)
               {
                  int nNameLength = (int)ReadEncInt(chunk, ref nPos);
                  string stName = Encoding.UTF8.GetString(chunk, nPos, nNameLength);
                  nPos += nNameLength;
                  ReadEncInt(chunk, ref nPos);
                  ReadEncInt(chunk, ref nPos);
                  ReadEncInt(chunk, ref nPos);
                  foCollection.Add(new ITStorageFile(stName.TrimStart('/')));
               }
            }
         }
      }

      /// <summary>
      /// The files of the help file.
      /// </summary>
      public List<ITStorageFile> foCollection { get; }

      /// <summary>
      /// A variable-length number: seven bits a byte, most significant first.
      /// </summary>
      private static long ReadEncInt(byte[] data, ref int nPos)
      {
         long lValue = 0;
         byte b;
         do
         {
            b = data[nPos++];
            lValue = (lValue << 7) | (uint)(b & 0x7F);
         }
         while ((b & 0x80) != 0);
         return lValue;
      }
   }
}
