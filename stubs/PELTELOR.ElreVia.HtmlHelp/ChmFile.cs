// Stand-in for the compiled-help (.chm) decoder of the platform's HTML help system: reads the files
// that a compiled help file holds and its #SYSTEM settings. The archive and its LZX compression are
// handed on to Debian's chmlib (package libchm1).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace PELTELOR.ElreVia.HtmlHelp
{
   /// <summary>
   /// One opened compiled help file.
   /// </summary>
   internal sealed class ChmFile
   {
      private const int CHM_RESOLVE_SUCCESS = 0;
      private const int CHM_ENUMERATE_NORMAL = 1;
      private const int CHM_ENUMERATE_FILES = 8;
      private const int CHM_ENUMERATOR_CONTINUE = 1;

      [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
      private struct ChmUnitInfo
      {
         public ulong Start;
         public ulong Length;
         public int Space;
         public int Flags;
         [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 513)]
         public string Path;
      }

      [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
      private delegate int ChmEnumerator(IntPtr h, ref ChmUnitInfo ui, IntPtr context);

      [DllImport("libchm.so.1", CallingConvention = CallingConvention.Cdecl)]
      private static extern IntPtr chm_open(string filename);

      [DllImport("libchm.so.1", CallingConvention = CallingConvention.Cdecl)]
      private static extern int chm_resolve_object(IntPtr h, string objPath, ref ChmUnitInfo ui);

      [DllImport("libchm.so.1", CallingConvention = CallingConvention.Cdecl)]
      private static extern long chm_retrieve_object(IntPtr h, ref ChmUnitInfo ui, byte[] buf, ulong addr, long len);

      [DllImport("libchm.so.1", CallingConvention = CallingConvention.Cdecl)]
      private static extern int chm_enumerate(IntPtr h, int what, ChmEnumerator e, IntPtr context);

      private readonly IntPtr _handle;
      private readonly object _lock = new object();

      /// <summary>
      /// Opens the file; a file that is missing or no compiled help file throws.
      /// </summary>
      internal ChmFile(string stFileName)
      {
         FileName = Path.GetFullPath(stFileName);
         if (!File.Exists(FileName))
            throw new FileNotFoundException("The help file does not exist.", FileName);
         _handle = chm_open(FileName);
         if (_handle == IntPtr.Zero)
            throw new InvalidDataException(FileName + " is no compiled help file.");
         ReadSystem();
      }

      internal string FileName { get; }

      internal string ContentsFile { get; private set; }

      internal string IndexFile { get; private set; }

      internal string DefaultTopic { get; private set; }

      internal string Title { get; private set; }

      internal CultureInfo Culture { get; private set; } = CultureInfo.InvariantCulture;

      /// <summary>
      /// The address of a file of this help file, as the browser is given it.
      /// </summary>
      internal string GetUrl(string stLocal)
      {
         return "ms-its:" + FileName + "::/" + stLocal.Replace('\\', '/').TrimStart('/');
      }

      /// <summary>
      /// The content of a file, or null when the help file does not hold it.
      /// </summary>
      internal byte[] Read(string stPath)
      {
         stPath = "/" + stPath.Replace('\\', '/').TrimStart('/');
         lock (_lock)
         {
            ChmUnitInfo ui = new ChmUnitInfo();
            if (chm_resolve_object(_handle, stPath, ref ui) != CHM_RESOLVE_SUCCESS)
               return null;
            byte[] data = new byte[ui.Length];
            long lRead = chm_retrieve_object(_handle, ref ui, data, 0, (long)ui.Length);
            if (lRead != (long)ui.Length)
               throw new InvalidDataException(string.Format("{0}: {1} cannot be read.", FileName, stPath));
            return data;
         }
      }

      internal string ReadText(string stPath)
      {
         byte[] data = Read(stPath);
         return data == null ? null : Encoding.UTF8.GetString(data);
      }

      /// <summary>
      /// The paths of the content files (topics, images, documents), without the leading slash.
      /// </summary>
      internal List<string> GetContentFiles()
      {
         List<string> files = new List<string>();
         lock (_lock)
         {
            ChmEnumerator enumerator = (IntPtr h, ref ChmUnitInfo ui, IntPtr context) =>
            {
               files.Add(ui.Path.TrimStart('/'));
               return CHM_ENUMERATOR_CONTINUE;
            };
            chm_enumerate(_handle, CHM_ENUMERATE_NORMAL | CHM_ENUMERATE_FILES, enumerator, IntPtr.Zero);
            GC.KeepAlive(enumerator);
         }
         return files;
      }

      /// <summary>
      /// #SYSTEM: a version, then entries of a code, a length and the data. Code 0 names the
      /// contents file, 1 the index file, 2 the default topic, 3 the title, 4 starts with the locale id.
      /// </summary>
      private void ReadSystem()
      {
         byte[] data = Read("#SYSTEM");
         if (data == null)
            return;
         int nPos = 4;
         while (nPos + 4 <= data.Length)
         {
            int nCode = BitConverter.ToUInt16(data, nPos);
            int nLength = BitConverter.ToUInt16(data, nPos + 2);
            nPos += 4;
            if (nPos + nLength > data.Length)
               break;
            string stValue = Encoding.UTF8.GetString(data, nPos, nLength).TrimEnd('\0');
            switch (nCode)
            {
               case 0: ContentsFile = stValue; break;
               case 1: IndexFile = stValue; break;
               case 2: DefaultTopic = stValue; break;
               case 3: Title = stValue; break;
               case 4:
                  if (nLength >= 4)
                  {
                     try { Culture = new CultureInfo(BitConverter.ToInt32(data, nPos)); }
                     catch (CultureNotFoundException) { }
                  }
                  break;
            }
            nPos += nLength;
         }
      }
   }
}
