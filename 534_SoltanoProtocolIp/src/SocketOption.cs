/*
 * Holds one socket option as level, name and integer value, so it can be stored and later applied
 * to a socket through Set.
 */
using System.Net.Sockets;


namespace Soltano.Protocol.Ip
{
  public class SocketOption
  {
    public SocketOptionLevel Level;
    public SocketOptionName Name;
    public int Value;

    public SocketOption(SocketOptionLevel level, SocketOptionName name, int value)
    {
      Level = level;
      Name = name;
      Value = value;
    }

    public void Set(Socket socket)
    {
      socket.SetSocketOption(Level, Name, Value);
    }
  } // SocketOption
}
