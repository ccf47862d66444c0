/*
 * Exposes the tar header fields of one archive entry on top of the common quick-action item:
 * device numbers, owner and group IDs and names, header type, link name and permissions. The
 * constructor passes the TarredFile to the base class. Each property casts the stored
 * m_abstractFile back to TarredFile and returns the property of the same name. The null check runs
 * only after the base constructor has already received the argument.
 */
using System;
using Xceed.FileSystem;
using Xceed.FileSystem.Quick;

namespace Xceed.Tar
{
  /// <summary>
  /// <para>The QuickTarItem class represents a file or a folder within a tar archive.</para>
  /// </summary>
  public class QuickTarItem : AbstractQuickActionItem
  {
    #region Constructors
    internal QuickTarItem( TarredFile tarredFile )
      : base( tarredFile )
    {
      if( tarredFile == null )
        throw new System.ArgumentNullException( "tarredFile" );
    }
    #endregion
    public int DeviceMajorNumber
    {
      get
      {
        return ( (TarredFile)m_abstractFile ).DeviceMajorNumber;
      }
    }

    public int DeviceMinorNumber
    {
      get
      {
          return ( (TarredFile)m_abstractFile ).DeviceMinorNumber;
      }
    }

    public int GroupID
    {
      get
      {
        return ( (TarredFile)m_abstractFile ).GroupID;
      }
    }

    public string GroupName
    {
      get
      {
          return ( (TarredFile)m_abstractFile ).GroupName;
      }
    }

    public HeaderType HeaderType
    {
      get
      {
        return ( (TarredFile)m_abstractFile ).HeaderType;
      }
    }

    public string LinkName
    {
      get
      {
        return ( (TarredFile)m_abstractFile ).LinkName;
      }
    }

    public Permission Permissions
    {
      get
      {
        return ( (TarredFile)m_abstractFile ).Permissions;
      }
    }

    public int UserID
    {
      get
      {
        return ( (TarredFile)m_abstractFile ).UserID;
      }
    }

    public string UserName
    {
      get
      {
          return ( (TarredFile)m_abstractFile ).UserName;
      }
    }
  }
}
