using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ObjectManager
{
  /// <summary>
  /// In the ArchiveReporter there are Errors for an object but no list lines.
  /// To show such an error the message object for list lines is needed. 
  /// The ArchiveReporterMessage is used for this list lines.
  /// </summary>
  public class ArchiveReporterMessage : IMessage
  {
    /// <summary>
    /// Position is always -1, and offset and length are always 0, because these messages carry no
    /// location inside the object.
    /// </summary>
    internal ArchiveReporterMessage(int nProjectHandle, Guid objectGuid, string stText, Severity severity)
    {
      _nProjectHandle = nProjectHandle;
      _objectGuid = objectGuid;
      _stText = stText;
      _severity = severity;
    }

    public int ProjectHandle => _nProjectHandle;
    public Guid ObjectGuid => _objectGuid;
    public long Position => -1;
    public short PositionOffset => 0;
    public short Length => 0;
    public string Text => _stText;
    public Severity Severity => _severity;

    private readonly int _nProjectHandle;
    private readonly Guid _objectGuid;
    private readonly string _stText;
    private readonly Severity _severity;
  }
}
