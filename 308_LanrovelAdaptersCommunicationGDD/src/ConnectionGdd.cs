/*
 * Represents one connection on a ChannelGdd, handing itself to the channel to open, close and look
 * up properties. Only the open flag is kept here: it is set after the channel reports a successful
 * open and cleared after close. Credentials are plain properties and are never stored.
 */
using System;
using System.Collections.Generic;

using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Adapters.Communication.GDD.Contracts;

namespace Lanrovel.Adapters.Communication.GDD
{
  internal class ConnectionGdd : IConnection
  {
    #region construction and initialization

    public ConnectionGdd( ChannelGdd channel, string connectionId )
    {
      ChannelGdd = channel;
      Id = connectionId;
      IsOpen = false;
    }

    #endregion construction and initialization


    #region public member (IConnection)


    public IChannel Channel
    {
      get
      {
        return ChannelGdd;
      }
    }

    public string Id { get; private set; }

    public bool IsOpen { get; private set; }

    public ChannelGdd ChannelGdd
    {
      get;
      private set;
    }

    public ConnectResult Open()
    {
      // Opening an already open connection returns null instead of a result, so callers must allow
      // for a null.
      if (IsOpen == true)
      {
        return null;
      }

      ConnectResult result = ChannelGdd.Open( this );

      // On a channel error the flag stays false, so a later Open calls the channel again.
      if( result.HasError == false )
      {
        IsOpen = true;
      }

      return result;
    }

    public void Close()
    {
      if (IsOpen == false)
      {
        return;
      }

      ChannelGdd.Close( this );
      IsOpen = false;
    }

    public System.Collections.Generic.IDictionary<string, object> Properties
    {
      get
      {
        return ChannelGdd.GetConnectionProperties( this );
      }
    }

    public Credentials Credentials { get; set; }

    public UserIdentity UserIdentity { get; set; }

    public bool StoreCredentials => false;

    public void WriteCredentials()
    {
      throw new NotSupportedException();
    }


    #endregion public member (IConnection)
  }
}
