// The safety NWL object's contracts that its other files name and no part declares in this namespace:
// the second item visitor and the network event arguments, shaped as the NWL object's own (091) are.
using System;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Safety.NWLObject
{
   /// <summary>Visits the items of a network and the newer box tree items.</summary>
   [ReleasedInterface]
   public interface INWLItemVisitor2 : INWLItemVisitor, IBoxTreeVisitor4
   {
   }

   /// <summary>Tells which network was inserted, removed or changed, at which index.</summary>
   [ReleasedClass]
   public class NetworkEventArgs : EventArgs
   {
      public NetworkEventArgs(INetwork network, int nIndex, NetworkOperation nwop)
      {
         Network = network;
         Index = nIndex;
         Operation = nwop;
      }

      public INetwork Network { get; }

      public int Index { get; }

      public NetworkOperation Operation { get; }
   }

   /// <summary>The same, with the id of the network before the change (a replaced network), as the NWL object's (091) is.</summary>
   [ReleasedClass]
   public class NetworkEventArgs2 : NetworkEventArgs
   {
      public NetworkEventArgs2(INetwork network, long lIdNetworkOld, int nIndex, NetworkOperation nwop)
         : base(network, nIndex, nwop)
      {
         NetworkID = lIdNetworkOld;
      }

      public long NetworkID { get; }
   }

   /// <summary>A network that counts the networks deleted just before and after it (for the diff view).</summary>
   [ReleasedInterface]
   public interface IDeletedBeforeAfter
   {
      int DeletedNWsBefore { get; set; }

      int DeletedNWsAfter { get; set; }
   }
}
