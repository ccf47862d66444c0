using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Lanrovel.Implementations.ApplicationData
{
  internal class BinProgramFileHandler
  {

    /// <summary>
    /// Bin-Datei Header
    /// </summary>
    public struct BinHeader
    {
      #region Public Properties - Bin-file-header
      public UInt32 CmdReserve;
      public UInt32 DlAddress;
      public UInt32 PtrCodeInit;
      public UInt32 FpList;
      public UInt32 FlList;
      public UInt32 DataSize;
      public UInt32 RetainDataSize;
      public UInt32 PtrExtRefTable;
      public UInt32 MaxPous;
      public UInt32 PtrExtendedCode;
      public UInt32 CodeSize;
      public UInt32 Version;
      #endregion Public Properties - Bin-file-header
    } // struct BinHeader

    /// <summary>
    /// Datei Header für Zusatzdaten
    /// </summary>
    public struct AddDataHeader
    {
      public ushort DataType;
      public uint Version;
      public uint RealSize;
      public uint Timestamp;
      public ushort LicenseInfo;
      public String SymbolicName;
    } // struct AddDataHeader

    public String ProjectName;
    public String CompileTime;
    public UInt32 CountUnits;
    public UInt32 SizePrg;
    public String ShortProjectName;
    public UInt32 SizeExcode;


    public uint PosFooter;
    public uint PosTpConfig;
    public uint PosCamData;
    public uint PosPrgSize;
    public bool HasAddData = false;

    public Byte[] MemBuffer;
    public long SizeMemBuffer;
    public uint DlAddress;
    public uint TargetId;

    /// <summary>
    /// True, wenn die Datei erfolgreich ausgewertet wurde. False, falls ein Fehler aufgetreten ist.
    /// </summary>
    public bool ParseSuccess { internal set; get; }

    /// <summary>
    /// Bin-Datei auswerten
    /// </summary>
    /// <param name="fileName">Name der Bin-Datei mit dem Archiv</param>
    public BinProgramFileHandler(String fileName)
    {
      this.ParseSuccess = Evaluate(fileName);

      if (this.ParseSuccess == true)
      {
        BinaryReader inFile = new BinaryReader(File.Open(fileName, FileMode.Open, FileAccess.Read));


        this.SizeMemBuffer = inFile.BaseStream.Length;
        this.MemBuffer = new Byte[this.SizeMemBuffer];
        try
        {
          this.MemBuffer = inFile.ReadBytes((int)this.SizeMemBuffer);
        }
        catch (EndOfStreamException)
        {
          // Lenzeapp.ApplicationDataFile.BinFileFormatError nicht anzeigen
          // Nur bei bestimmten Dateien auftretend, die laut Entwickler unkritisch sind und der Wert nicht verwendet wird, wenn
          // dieser Fall auftritt.
        }
        finally
        {
          inFile.Close();
        }
      } // inFile.BaseStream.Length
    } // BinProgramFileHandler


    private bool Evaluate(String fileName)
    {
      //Kopfdaten der bin-Datei enthält die Adressdaten zum Programmstart und DataSegment
      //nach 3 32bit NOPS beginnt ein 732Byte großer Array, der als 32-Bit Struct verstanden werden kann
      //anschließend folgen die restlichen Daten, die nicht programmiertechnisch verarbeitet werden
      var BinData = new BinHeader();
      if (System.IO.File.Exists(fileName) == false) return false;

      BinaryReader inFile = new BinaryReader(File.Open(fileName, FileMode.Open, FileAccess.Read));

      try
      {
        BinData.CmdReserve = inFile.ReadUInt32();
        BinData.DlAddress = inFile.ReadUInt32();
        BinData.PtrCodeInit = inFile.ReadUInt32();
        BinData.FpList = inFile.ReadUInt32();
        BinData.FlList = inFile.ReadUInt32();
        BinData.DataSize = inFile.ReadUInt32();
        BinData.RetainDataSize = inFile.ReadUInt32();
        BinData.PtrExtRefTable = inFile.ReadUInt32();
        BinData.MaxPous = inFile.ReadUInt32();
        BinData.PtrExtendedCode = inFile.ReadUInt32();
        BinData.CodeSize = inFile.ReadUInt32();
        BinData.Version = inFile.ReadUInt32();

        ushort LoPart = (ushort)BinData.DlAddress;
        ushort HiPart = (ushort)(BinData.DlAddress >> 16);
        BinData.DlAddress = (UInt32)HiPart;
        BinData.DlAddress = BinData.DlAddress * 0x4000;
        BinData.DlAddress += LoPart;
        this.DlAddress = BinData.DlAddress;

        LoPart = (ushort)BinData.PtrExtendedCode;
        HiPart = (ushort)(BinData.PtrExtendedCode >> 16);
        BinData.PtrExtendedCode = (UInt32)HiPart;
        BinData.PtrExtendedCode = BinData.PtrExtendedCode * 0x4000;
        BinData.PtrExtendedCode += LoPart;

        UInt32 length = BinData.PtrExtendedCode - this.DlAddress;
        if (0 >= length)
        {
          inFile.Close();
          return false;
        }

        uint fileIndex = length;
        inFile.BaseStream.Position = fileIndex;
        this.SizeExcode = inFile.ReadUInt32();
        fileIndex += 4;
        if ((fileIndex - length) > this.SizeExcode)
        {
          inFile.Close();
          return false;
        }
        //Prg-Name einlesen
        //1. Prg-Name Länge hier: nach den Metodenblöcken
        inFile.BaseStream.Position = fileIndex;
        //2. Bereich: 64Byte Nullen-Block nach Modulliste
        var blockSize = inFile.ReadUInt32();
        fileIndex += blockSize;
        if ((fileIndex - length) > this.SizeExcode)
        {
          inFile.Close();
          return false;
        }
        //3. Bereich: GVL-Liste
        inFile.BaseStream.Position = fileIndex;
        blockSize = inFile.ReadUInt32();
        fileIndex += blockSize;
        if ((fileIndex - length) > this.SizeExcode)
        {
          inFile.Close();
          return false;
        }
        //4. Bereich: Datenkomprimierung
        inFile.BaseStream.Position = fileIndex;
        blockSize = inFile.ReadUInt32();
        fileIndex += blockSize;
        if ((fileIndex - length) > this.SizeExcode)
        {
          inFile.Close();
          return false;
        }
        //5. Bereich: Retain Data
        inFile.BaseStream.Position = fileIndex;
        blockSize = inFile.ReadUInt32();
        fileIndex += blockSize;
        if ((fileIndex - length) > this.SizeExcode)
        {
          inFile.Close();
          return false;
        }

        inFile.BaseStream.Position = fileIndex;
        UInt16 projectNameLength = inFile.ReadUInt16();
        this.ProjectName = Encoding.ASCII.GetString(inFile.ReadBytes(projectNameLength - 2));
        this.ProjectName = this.ProjectName.TrimEnd('\0');
        this.ShortProjectName = this.ProjectName;
        if (this.ShortProjectName.Length > 11)
        {
          this.ShortProjectName = this.ShortProjectName.Insert(11, "~");
          this.ShortProjectName = this.ShortProjectName.Remove(12, this.ShortProjectName.Length - 12);
        }
        fileIndex += projectNameLength;
        if ((fileIndex - length) > this.SizeExcode)
        {
          return false;
        }


        //Prg-Name einlesen
        //1. Kompilier-Datum und -Zeit, Länge in Bytes und dann Byte-Array
        inFile.BaseStream.Position = fileIndex;
        UInt16 compileTimeLength = inFile.ReadUInt16();
        this.CompileTime = Encoding.ASCII.GetString(inFile.ReadBytes(compileTimeLength - 2));
        if (this.CompileTime.Length >= 14)
        {
          this.CompileTime = this.CompileTime.Substring(0, 14);
        }
        String compileTime = "";
        for (int i = 0; i < this.CompileTime.Length; i++)
        {
          compileTime += this.CompileTime[i].ToString();
          if ((i == 8) || (i == 10))
          {
            continue;
          } // if
          else if ((i == 1) || (i == 3))
          {
            compileTime += ".";
          }
          else if (i == 7)
          {
            compileTime += " ";
          }
          else if ((i == 9) || (i == 11))
          {
            compileTime += ":";
          }
        }

        this.CompileTime = compileTime;

        fileIndex += compileTimeLength;
        if ((fileIndex - length) > this.SizeExcode)
        {
          return false;
        }

        //Prg-Name einlesen
        //1. Bereich: Einzellänge des 2. Blocks
        inFile.BaseStream.Position = fileIndex;
        UInt32 pool = inFile.ReadUInt32();
        fileIndex += pool;
        if ((fileIndex - length) > this.SizeExcode)
        {
          return false;
        }

        inFile.BaseStream.Position = fileIndex;
        //2. Bereich: Länge des Programm Codes
        pool = inFile.ReadUInt32();
        if (UInt32.MaxValue == pool)
        {
          return true;
        }
        this.CountUnits = inFile.ReadUInt32();
        if (0 > this.CountUnits)
        {
          return false;
        }

        fileIndex += pool;
        if ((fileIndex - length) > this.SizeExcode)
        {
          return false;
        }

        inFile.BaseStream.Position = fileIndex;
        this.PosPrgSize = (uint)inFile.BaseStream.Position;
        //3. Bereich: Länge des AddData Blocks
        pool = inFile.ReadUInt32();
        this.SizePrg = inFile.ReadUInt32();
        if (0 > this.SizePrg)
        {
          return false;
        }

        fileIndex += pool;
        if ((fileIndex - length) > this.SizeExcode)
        {
          return false;
        }


        inFile.BaseStream.Position = fileIndex;
        //4. Bereich: Länge des TpConfig
        pool = inFile.ReadUInt32();
        fileIndex += pool;
        if ((fileIndex - length) > this.SizeExcode)
        {
          return false;
        }
        inFile.BaseStream.Position = fileIndex;
        pool = inFile.ReadUInt32();
        if (UInt32.MaxValue != pool)
        {
          return false;
        }

        this.PosTpConfig = (uint)inFile.BaseStream.Position;
        uint fSize = (uint)inFile.BaseStream.Seek(0, SeekOrigin.End);

        if (fSize == this.PosTpConfig)
        {
          this.PosTpConfig = 0x00;
          return true;
        }

        inFile.BaseStream.Seek(this.PosTpConfig, SeekOrigin.Begin);
        pool = inFile.ReadUInt32();
        fileIndex += pool + 4;
        if ((fileIndex - length) > this.SizeExcode)
        {
          return false;
        }


        inFile.BaseStream.Position = fileIndex;
        //Bereich: Länge des Cam und Footerdaten
        this.PosCamData = (uint)inFile.BaseStream.Position;
        pool = inFile.ReadUInt32();

        fileIndex += pool + 4;
        if ((fileIndex - length) > this.SizeExcode)
        {
          return false;
        }


        inFile.BaseStream.Position = (fileIndex - 4); // letzte datensegment größe
        pool = inFile.ReadUInt32();
        if (0xABBAABBA != pool)
        {
          this.PosFooter = this.PosCamData;
          this.PosCamData = 0x00;
        }
        else
        {

          inFile.BaseStream.Position = fileIndex;
          this.PosFooter = (uint)inFile.BaseStream.Position;
          if (false == this.FillAddDataHeader(inFile))
          {
            return false;
          }


        }

        inFile.BaseStream.Position = this.PosFooter;
        try
        {
          pool = inFile.ReadUInt32();
        }
        catch (EndOfStreamException)
        {
          // Lenzeapp.ApplicationDataFile.BinFileFormatError nicht anzeigen
          // Nur bei bestimmten Dateien auftretend, die laut Entwickler unkritisch sind und der Wert nicht verwendet wird, wenn
          // dieser Fall auftritt.
          return true;
        }
        pool = pool - 4;
        inFile.ReadBytes((int)pool);

        pool = inFile.ReadUInt32();
        pool = pool - 4;
        inFile.ReadBytes((int)pool);

        pool = inFile.ReadUInt32();
        pool = pool - 4;
        inFile.ReadBytes((int)pool);

        pool = inFile.ReadUInt32();
        if (0x08 != pool)
        {
          return false;
        }
        this.TargetId = inFile.ReadUInt32();
        pool = inFile.ReadUInt32();
        if (0x08 != pool)
        {
          return false;
        }
        inFile.ReadUInt32();
        pool = inFile.ReadUInt32();
        pool = (pool - 4) / 4;
        for (uint i = 0; i < pool; i++)
        {
          inFile.ReadUInt32();
        }

        pool = inFile.ReadUInt32();
        if (0x08 != pool)
        {
          return false;
        }
        uint tpConfigCount = inFile.ReadUInt32();
        for (uint i = 0; i < tpConfigCount; i++)
        {
          uint idLen = inFile.ReadUInt32();
          inFile.ReadBytes((int)idLen);
          uint nameLen = inFile.ReadUInt32();
          inFile.ReadBytes((int)nameLen);
          inFile.ReadUInt32(); // ignore IEC Version
          inFile.ReadUInt32(); // ignore LzTp version
        }
      } // Try
      catch (EndOfStreamException e)
      {
        Console.WriteLine("{0} caught and ignored. Using default values.", e.GetType().Name);
        return false;
      }
      finally
      {
        inFile.Close();
      }
      return true;
    }

    private bool FillAddDataHeader(BinaryReader binReader)
    {
      AddDataHeader data = new AddDataHeader();
      binReader.BaseStream.Position = this.PosCamData;
      uint segmentSize = binReader.ReadUInt32();
      segmentSize = segmentSize - 4;
      if (0x00000000 == segmentSize)
      {
        return true;
      }

      UInt16 size = binReader.ReadUInt16();
      if (0x0000 == size)
      {
        return false;
      }

      data.DataType = binReader.ReadUInt16();
      data.Version = binReader.ReadUInt32();
      data.RealSize = binReader.ReadUInt32();
      data.Timestamp = binReader.ReadUInt32();
      data.LicenseInfo = binReader.ReadUInt16();

      size = binReader.ReadUInt16();
      if (0x0000 == size)
      {
        return false;
      }

      data.SymbolicName = Encoding.ASCII.GetString(binReader.ReadBytes(size - 2));
      data.SymbolicName = data.SymbolicName.TrimEnd('\0');
      HasAddData = true;
      return true;
    }

    /// <summary>
    /// Zusatzdatenzeiger extrahieren.
    /// </summary>
    ///
    /// <param name="destFile">
    /// Name (inkl. Pfad) der botfähigen Datei, aus der die Zusatzdaten entfernt werden sollen.
    /// Ist destFile nicht initialisiert (null oder empty), werden die Daten nur in den internen Puffer kopiert.
    /// </param>
    ///
    /// <returns>
    /// 0:  Extrahieren der Zusatzdatenzeiger fehlerfrei
    /// 1:  Schreiben der Zieldatei fehlerhaft
    /// 3:  Kopieren in den internen Puffer fehlerhaft
    /// -1: Kein interner Puffer vorhanden
    /// </returns>
    private int RemoveAppData(string destFile)
    {
      if (this.MemBuffer == null || this.SizeMemBuffer == 0) return -1;

      if (this.HasAddData)
      {
        long availableSize = Math.Min(this.SizeMemBuffer, this.MemBuffer.LongLength);
        if ((long)this.PosCamData + 4 > availableSize)
        {
          return 3;
        }

        uint AppDataLength = BitConverter.ToUInt32(this.MemBuffer, (int)this.PosCamData);
        if ((long)this.PosCamData + AppDataLength + 4 > availableSize)
        {
          return 3;
        }

        BinaryReader inBufFile = new BinaryReader(new MemoryStream(this.MemBuffer));

        Byte[] tempBuffer = new Byte[this.SizeMemBuffer - AppDataLength - 4];
        BinaryWriter tmpFile = new BinaryWriter(new MemoryStream(tempBuffer));
        tmpFile.Write((Byte[])(inBufFile.ReadBytes((int)this.PosCamData)));

        uint pos = this.PosCamData + AppDataLength + 4;
        uint length = (uint)this.SizeMemBuffer - this.PosCamData - AppDataLength - 4;
        inBufFile.BaseStream.Position = pos;
        tmpFile.Write((Byte[])(inBufFile.ReadBytes((int)length)));
        inBufFile.Close();

        this.SizeMemBuffer = this.SizeMemBuffer - AppDataLength - 4;

        this.MemBuffer = new byte[this.SizeMemBuffer];
        try
        {
          tempBuffer.CopyTo(this.MemBuffer, (int)0);
        }
        catch (Exception)
        {
          return 3;
        }

        tmpFile.Close();

        BitConverter.GetBytes((uint)this.SizeMemBuffer).CopyTo(this.MemBuffer, (long)this.PosPrgSize + 4);

        if (false == String.IsNullOrEmpty(destFile))
        {
          try
          {
            FileStream outBinFile = File.Open(destFile, FileMode.OpenOrCreate);
            outBinFile.Write(this.MemBuffer, 0, (int)this.SizeMemBuffer);
            outBinFile.Close();
          }
          catch (Exception)
          {
            return 1;
          }
        }
      }

      return 0;
    }


    /// <summary>
    /// Zusatzdatenzeiger einkopieren.
    /// </summary>
    ///
    /// <param name="appDataFile">
    /// Name der APP-Datei, aus der die Zusatzdaten-Headerinfos extrahiert werden sollen
    /// </param>
    /// <param name="destFile">
    /// Name der botfähigen Datei, in die die Zusatzdaten aus der APP-Datei eingefügt werden sollen
    /// </param>
    ///
    /// <returns>
    /// 3:  Einfügen der Zusatzdatenzeiger fehlerhaft, Kopieren in den internen Puffer fehlgeschlagen
    /// 1:  Einfügen der Zusatzdatenzeiger fehlerhaft, system file ist schreibgeschützt
    /// 0:  Einfügen der Zusatzdatenzeiger fehlerfrei
    /// -1: Einfügen der Zusatzdatenzeiger abgelehnt, da kein Dateiname oder kein interner Puffer vorhanden
    /// -2: Einfügen der Zusatzdatenzeiger abgelehnt, da die AppData-Datei nicht existiert
    /// </returns>
    public int InsertAppData(string appDataFile, string destFile)
    {
      // Argumentprüfung: falls null -> Abbruch
      if (String.IsNullOrEmpty(appDataFile))
      {
        return -1;
      }

      // Argumentprüfung: falls null -> Abbruch
      if (this.MemBuffer == null || this.SizeMemBuffer == 0)
      {
        return -1;
      }

      int removeRetVal = 0;
      if (this.HasAddData)
      {
        removeRetVal = RemoveAppData(null);// lösche ggf. alte AD-Daten aus Mem-Puffer
      }

      if (0 != removeRetVal)
      {
        return removeRetVal;
      }

      if (File.Exists(appDataFile))
      {
        BinaryReader inAppFile = new BinaryReader(System.IO.File.Open(appDataFile, System.IO.FileMode.Open, System.IO.FileAccess.Read));

        long newMemBufferSize = (long)(inAppFile.BaseStream.Length + SizeMemBuffer + 8);
        byte[] tempBuffer = new byte[newMemBufferSize];
        BinaryWriter outFile = new BinaryWriter(new MemoryStream(tempBuffer));

        uint AppDataStartPos = this.PosCamData;
        if (0x00 == this.PosCamData)
        {
          AppDataStartPos = this.PosFooter;
        }
        if (0x00 == AppDataStartPos)
        {
          inAppFile.Close();
          return 3;
        }

        // Jetzt den alten Buffer in die Temp-Datei kopieren - bis zur Adresse, ab der AddData kommen müsste
        outFile.Write(MemBuffer, 0, (int)AppDataStartPos);

        // Jetzt den Anhang der AddData-File kopieren
        outFile.Write((uint)(inAppFile.BaseStream.Length + 4));
        outFile.Write(inAppFile.ReadBytes((int)inAppFile.BaseStream.Length));
        inAppFile.Close();

        // Jetzt noch den Rest aus dem alten Buffer in die Temp-Datei kopieren
        outFile.Write(0xABBAABBA);
        uint newPos = AppDataStartPos;
        uint newLen = (uint)SizeMemBuffer - AppDataStartPos;
        try
        {
          outFile.Write(MemBuffer, (int)newPos, (int)newLen);
        }
        catch (Exception)
        {
          return 1;
        }

        this.MemBuffer = new byte[newMemBufferSize];
        try
        {
          tempBuffer.CopyTo(this.MemBuffer, (int)0);
        }
        catch (Exception)
        {
          return 3;
        }
        this.SizeMemBuffer = newMemBufferSize;
        outFile.Close();

        BitConverter.GetBytes((uint)this.SizeMemBuffer).CopyTo(this.MemBuffer, (long)this.PosPrgSize + 4);

        try
        {
          FileStream outBinFile = System.IO.File.Open(destFile, System.IO.FileMode.Create);
          outBinFile.Write(this.MemBuffer, 0, (int)this.SizeMemBuffer);
          outBinFile.Close();
        }
        catch (Exception)
        {
          return 1;
        }
      }
      else
      {
        return -2;
      }
      return 0;
    }
  }// BinProgramFileHandler
}
