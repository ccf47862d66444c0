/*
 * Packs an element id and a position kind into one long and splits it again, with the constants
 * below as position values. CombineId adds the position with a bitwise OR and GetId keeps only the
 * id part. SplitId also looks the id up in a list of graphical objects to choose the position it
 * returns.
 */
using System.Collections.Generic;
using System.Linq;

using ELREVIA.PLCopenXMLCommon;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    internal abstract class ElementPosition
    {
        /// <summary>
        /// Several values repeat under other names, so a position value alone cannot tell them
        /// apart: Box equals MuxInConnector, Comment equals MuxOutConnector, SymbolComment equals
        /// BarLeft, and Address equals BarRight.
        /// </summary>
        public const long Text = (long)0;
        public const long BoxInConnector = (long)17592186044416L;
        public const long BoxOutConnector = (long)35184372088832L;
        public const long OperandInConnector = (long)52776558133248L;
        public const long OperandOutConnector = (long)70368744177664L;
        public const long MainConnector = (long)87960930222080L;
        public const long MuxInConnector = (long)105553116266496L;
        public const long MuxOutConnector = (long)123145302310912L;
        public const long BarLeft = (long)140737488355328L;
        public const long BarRight = (long)158329674399744L;

        public const long Box = (long)105553116266496L;
        public const long Comment = (long)123145302310912L;
        public const long SymbolComment = (long)140737488355328L;
        public const long Address = (long)158329674399744L;
        public const long Monitoring = (long)175921860444160L;
        public const long SubNetwork = (long)193514046488576L;
        public const long Void = (long)211106232532992L;

        public static long CombineId(long id, long idPosition)
        {
            return id | idPosition;
        }

        public static void SplitId(long idCombined, out long id, out long idPosition, List<GraphicalObjectBase> gobList, bool workingOnParallelTree)
        {
            // The id mask is one less than BoxInConnector, so it keeps every bit below the lowest
            // position value. For example, CombineId(5, BoxOutConnector) splits back to id 5.
            id = idCombined & 17592186044415L;
            idPosition = idCombined & 263882790666240L;

            // Matches the element id against LocalId; with no match the position is Text.
            long idElement = id;
            GraphicalObjectBase gobTmp = gobList.Where(x => (long)x.LocalId == idElement).FirstOrDefault();	//only search allowed element in the list

            // A Contact gives SubNetwork, or Box on a parallel tree, and a Block gives
            // BoxOutConnector. These replace the masked position value.
            if (gobTmp is Contact)
            {
                idPosition = ElementPosition.SubNetwork;
                if (workingOnParallelTree) { idPosition = Box; }
                return;
            }
            if (gobTmp is Block)
            {
                idPosition = ElementPosition.BoxOutConnector;
                return;
            }
            idPosition = ElementPosition.Text;
        }

        public static long GetId(long idCombined)
        {
            return idCombined & 17592186044415L;
        }

        // the network part
        public const long Network = (long)0;
        /// <summary>
        /// Network positions reuse element position values: NetworkTitle and DemuxLine equal
        /// BoxInConnector, and NetworkLabel equals BoxOutConnector.
        /// </summary>
        public const long NetworkTitle = (long)17592186044416L;
        public const long NetworkLabel = (long)35184372088832L;
        public const long DemuxLine = (long)17592186044416L;
    }
}
