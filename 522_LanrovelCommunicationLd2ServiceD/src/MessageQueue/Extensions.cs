/*
 * Decides how a newly queued request relates to the ones before it: whether it starts a new group
 * that later requests may not merge across, and whether it duplicates an earlier request and can
 * share its result.
 */
using System.Linq;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages.Entities;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.MessageQueue {
  public static class Extensions {
    public static bool IsMergeBorder (this IMessageRequest a, IMessageRequest b) {
      if (a == null || b == null)
        return true;

      var aType = a.GetType ();
      var bType = b.GetType ();

      var readType = typeof (ReadRequest);
      var readBlockType = typeof (ReadBlockRequest);

      // Read and block-read requests count as one group, so a Read after a ReadBlock is no border,
      // while a Read after a Write is.
      if (
        (aType == readType && bType == readBlockType) ||
        aType == readBlockType && bType == readType
      ) return false;

      return aType != bType;
    }

    public static bool IsMergePossible (this IMessageRequest a, IMessageRequest b) {
      switch (a) {
        case ReadRequest aRead when b is ReadRequest bRead:
          return aRead.Parameter.Equals (bRead.Parameter);
        case ReadBlockRequest aReadBlock when b is ReadBlockRequest bReadBlock:
          return aReadBlock.Parameters.SequenceEqual (bReadBlock.Parameters);
        // Any other pairing never merges, including two writes for the same parameter.
        default:
          return false;
      }
    }
  }
}
