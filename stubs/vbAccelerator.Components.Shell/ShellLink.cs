// Stand-in for the vbAccelerator shell-link component (outside code, not served by any registry): writes a shell
// link (.lnk) file in the Shell Link Binary File Format, with the target as local base path and the working
// folder, arguments and icon as its strings. No Windows shell behind it. Called members only.
using System;
using System.IO;
using System.Text;

namespace vbAccelerator.Components.Shell
{
   public class ShellLink : IDisposable
   {
      /// <summary>How the target's window is shown (the link's show command).</summary>
      public enum LinkDisplayMode
      {
         edmNormal = 1
      }

      private static readonly Guid LinkClsid = new Guid("00021401-0000-0000-C000-000000000046");

      public string Target { get; set; }
      public string Arguments { get; set; }
      public string WorkingDirectory { get; set; }
      public string IconPath { get; set; }
      public int IconIndex { get; set; }
      public LinkDisplayMode DisplayMode { get; set; } = LinkDisplayMode.edmNormal;

      public void Save(string stLinkFile)
      {
         const int HasLinkInfo = 0x02, HasWorkingDir = 0x10, HasArguments = 0x20, HasIconLocation = 0x40, IsUnicode = 0x80;
         int nFlags = HasLinkInfo | IsUnicode
            | (WorkingDirectory != null ? HasWorkingDir : 0)
            | (Arguments != null ? HasArguments : 0)
            | (IconPath != null ? HasIconLocation : 0);
         using (var writer = new BinaryWriter(File.Create(stLinkFile)))
         {
            writer.Write(0x4C);
            writer.Write(LinkClsid.ToByteArray());
            writer.Write(nFlags);
            writer.Write(0);                // file attributes
            writer.Write(new byte[24]);     // creation, access and write times
            writer.Write(0);                // file size
            writer.Write(IconIndex);
            writer.Write((int)DisplayMode);
            writer.Write(new byte[12]);     // hot key and reserved fields

            // Link info: a volume id without label, then the target as local base path.
            byte[] basePath = Encoding.Default.GetBytes((Target ?? "") + "\0");
            const int nHeaderSize = 0x1C, nVolumeIdSize = 0x11;
            writer.Write(nHeaderSize + nVolumeIdSize + basePath.Length + 1);
            writer.Write(nHeaderSize);
            writer.Write(1);                // VolumeIDAndLocalBasePath
            writer.Write(nHeaderSize);
            writer.Write(nHeaderSize + nVolumeIdSize);
            writer.Write(0);                // no network link
            writer.Write(nHeaderSize + nVolumeIdSize + basePath.Length);
            writer.Write(nVolumeIdSize);
            writer.Write(3);                // fixed drive
            writer.Write(0);                // serial number
            writer.Write(0x10);             // label offset
            writer.Write((byte)0);
            writer.Write(basePath);
            writer.Write((byte)0);          // common path suffix

            foreach (string stData in new[] { WorkingDirectory, Arguments, IconPath })
            {
               if (stData == null)
                  continue;
               writer.Write((ushort)stData.Length);
               writer.Write(Encoding.Unicode.GetBytes(stData));
            }
            writer.Write(0);                // terminal block
         }
      }

      public void Dispose()
      {
      }
   }
}
