/*
 * Holds one extension entry made of an ASCII name string followed by a raw byte string. It derives
 * from SSHPayload rather than the SFtp payload bases, so no length prefix or request ID is added
 * around it. Size, read and write handle the two fields in the same order.
 */
using System;
using System.IO;
using System.Text;
using Xceed.SSH.Core;

namespace Xceed.SSH.SFtp
{
  public class ExtensionPair : SSHPayload
  {
    public String ExtensionName;
    public Byte[] ExtensionData;

    public ExtensionPair()
    {
    }

    /// <summary>
    /// Static helper that defers to the instance's GetCurrentSize, so the argument must be a real
    /// instance.
    /// </summary>
    public static int GetSize( ExtensionPair extensionPair )
    {
      return extensionPair.GetCurrentSize();
    }

    protected override int DoGetCurrentSize()
    {
      UInt32 sum = 0;

      unchecked { sum += (UInt32)SSHString.GetSize( this.ExtensionName, Encoding.ASCII ); }

      unchecked { sum += (UInt32)SSHString.GetSize( this.ExtensionData ); }

      return (int)sum;
    }

    protected override void DoRead( Stream stream, ref int count )
    {
      this.ExtensionName = SSHString.Read( stream, Encoding.ASCII, ref count );
      SSHString.Read( stream, out this.ExtensionData, ref count );
    }

    protected override int DoWrite( Stream stream )
    {
      UInt32 sum = 0;

      unchecked { sum += (UInt32)SSHString.Write( this.ExtensionName, Encoding.ASCII, stream ); }

      unchecked { sum += (UInt32)SSHString.Write( this.ExtensionData, stream ); }

      return (int)sum;
    }
  } 
}
