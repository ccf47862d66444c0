/*
 * Pairs the index and subindex of one SMI access with its response frame or its error. The
 * constructor throws when both are null, but accepts both being set.
 */
using System;

namespace Lanrovel.Engineering.IoLink.Contracts.Model.ResultsAndErrors
{
  public class SmiAccessResult
  {
    public SmiAccessResult(ushort index, byte subIndex, IoLinkParameterCommunicationFrame resultFrame, SmiAccessError error)
    {
      Index = index;

      SubIndex = subIndex;

      if (resultFrame == null && error == null)
      {
        throw new ArgumentNullException("resultFrame, error");
      }

      ResultFrame = resultFrame;

      Error = error;
    }

    public ushort Index { get; }

    public byte SubIndex { get; }

    public IoLinkParameterCommunicationFrame ResultFrame { get; }

    public SmiAccessError Error { get; }
  }
}
