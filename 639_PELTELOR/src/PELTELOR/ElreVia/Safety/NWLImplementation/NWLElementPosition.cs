// Combines the id of a safety network item with the kind of position within it (box, connector, ...),
// as the snippet provider's format-check messages name them; the same layout as the NWL object's:
// the item id in the low 44 bits, the position kind in bits 44 to 47.
using System;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
   internal static class NWLElementPosition
   {
      public static Int64 Combine(Int64 idItem, Int64 positionType)
      {
         return idItem | positionType;
      }
   }
}
