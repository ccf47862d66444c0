using System;
namespace _3S.ElreVia.NWLObject
{
    /// <summary>
    /// Helper class to combine item ids with position types.
    /// </summary>
    internal abstract class NWLElementPosition
    {
        /// <summary>
        /// Text
        /// </summary>
        public const Int64 Text = 0;
        /// <summary>
        /// Connector of the box (incoming)
        /// </summary>
        public const Int64 BoxInConnector = 0x00100000000000; // 17592186044416;
        /// <summary>
        /// Connector of the box (outgoing)
        /// </summary>
        public const Int64 BoxOutConnector = 0x00200000000000; // 35184372088832;
        /// <summary>
        /// Connector of the operand (incoming)
        /// </summary>
        public const Int64 OperandInConnector = 0x00300000000000; // 52776558133248;
        /// <summary>
        /// Connector of the operand (outgoing)
        /// </summary>
        public const Int64 OperandOutConnector = 0x00400000000000; // 70368744177664;
        /// <summary>
        /// Main connector.
        /// </summary>
        public const Int64 MainConnector = 0x00500000000000; //87960930222080;
        /// <summary>
        /// Box
        /// </summary>
        public const Int64 Box = 0x00600000000000; // 105553116266496;
        /// <summary>
        /// Comment
        /// </summary>
        public const Int64 Comment = 0x00700000000000; // 123145302310912;
        /// <summary>
        /// Symbol Comment
        /// </summary>
        public const Int64 SymbolComment = 0x00800000000000; // 140737488355328;
        /// <summary>
        /// Operand address
        /// </summary>
        public const Int64 Address = 0x00900000000000;  // 158329674399744;
        /// <summary>
        /// Monitoring
        /// </summary>
        public const Int64 Monitoring = 0x00A00000000000; // 175921860444160;
        /// <summary>
        /// Sub network
        /// </summary>
        public const Int64 SubNetwork = 0x00B00000000000; // 193514046488576;
        /// <summary>
        /// EnEno Assignment
        /// </summary>
        public const Int64 EnEnoAssignment = 0x00C00000000000; //211106232532992;
        /// <summary>
        /// Operand in
        /// </summary>
        public const Int64 OperandIn = 0x00D00000000000;  // 228698418577408;
        /// <summary>
        /// Operand out
        /// </summary>
        public const Int64 OperandOut = 0x00E00000000000; // 246290604621824;
        /// <summary>
        /// EnEno
        /// </summary>
        public const Int64 EnEno = 0x00F00000000000; // 263882790666240;
        /// <summary>
        /// Network
        /// </summary>
        public const Int64 Network = 0;
        /// <summary>
        /// Network Title
        /// </summary>
        public const Int64 NetworkTitle = 0x00100000000000; // 17592186044416;
        /// <summary>
        /// Network Label
        /// </summary>
        public const Int64 NetworkLabel = 0x00200000000000; // 35184372088832;

        /// <summary>
        /// Combine a item-id to position type
        /// </summary>
        /// <param name="idItem">Id of item</param>
        /// <param name="positionType">Position type</param>
        /// <returns>Combined Id</returns>
        public static Int64 Combine(Int64 idItem, Int64 positionType)
        {
            // The item id must fit in the low 44 bits. Any higher bit set in idItem would merge
            // into the position nibble and change the decoded type. For example, Combine(5, Box) =
            // 0x600000000005.
            return idItem | positionType;
        }
        /// <summary>
        /// Split a combined Id into a Id - part and a position part
        /// </summary>
        /// <param name="idCombined">Combined Id to split</param>
        /// <param name="idElement">Out: Id</param>
        /// <param name="positionType">Out: Position</param>
        public static void Split(Int64 idCombined, out Int64 idElement, out Int64 positionType)
        {
            // The low 44 bits are the item id, and the position type is bits 44 to 47. EnEno is
            // all four of those bits set (0xF << 44), so it serves as the position mask. Bits
            // above 47 are dropped by both parts.
            idElement = (idCombined & 0x000FFFFFFFFFFF);
            positionType = (idCombined & EnEno);
        }
        /// <summary>
        /// Get the ID partof the Identifier
        /// </summary>
        /// <param name="idCombined">Combined Id</param>
        /// <returns>Id</returns>
        public static Int64 GetItemId(Int64 idCombined)
        {
            // For example, 0x600000000005 gives 5.
            return idCombined & 0x000FFFFFFFFFFF;
        }
        /// <summary>
        /// Get the position-part of the Identifier
        /// </summary>
        /// <param name="idCombined">Combined Id</param>
        /// <returns>Position</returns>
        public static Int64 GetPositionType(Int64 idCombined)
        {
            // For example, 0x600000000005 gives 0x600000000000 (Box). Text and Network both decode
            // as 0, and NetworkTitle/NetworkLabel share values with
            // BoxInConnector/BoxOutConnector, so the caller must know which kind of element the id
            // belongs to.
            return idCombined & EnEno;
        }
    }
}
