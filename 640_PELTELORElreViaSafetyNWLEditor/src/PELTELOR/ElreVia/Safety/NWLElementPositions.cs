// Written from their callers (no part holds them for this editor): the cell tags of the NWL editor combine the id of a
// network item with the kind of position within it (a connector, a text, a branch side, ...). The same layout as the
// NWL object's NWLElementPosition (595): the item id in the low 44 bits, the kind from bit 44 up.
using System;

namespace PELTELOR.ElreVia.Safety
{
    internal static class NWLElementPosition
    {
        private const int KindShift = 44;
        private const Int64 ItemIdMask = (1L << KindShift) - 1;

        /// <summary>The sides and parts of a box that a tag names; Right may be added to LocalBranch.</summary>
        [Flags]
        public enum NWLPositionType : long
        {
            Left = 0x10L << KindShift,
            Right = 0x20L << KindShift,
            LocalBranch = 0x40L << KindShift,
            MainBox = 0x80L << KindShift,
            NamePinGroup = 0x100L << KindShift
        }

        /// <summary>The item itself (its text).</summary>
        public const Int64 NWLItem = 0;
        public const Int64 Boxed = 0;
        public const Int64 Input = 0x1L << KindShift;
        public const Int64 Output = 0x2L << KindShift;
        public const Int64 Title = 0x1L << KindShift;
        public const Int64 Label = 0x2L << KindShift;
        public const Int64 Comment = 0x7L << KindShift;
        public const Int64 SymbolComment = 0x8L << KindShift;
        public const Int64 Address = 0x9L << KindShift;
        public const Int64 DemuxSource = 0xBL << KindShift;
        public const Int64 Assign = 0xCL << KindShift;
        public const Int64 INTERLINK2 = 0xDL << KindShift;
        public const Int64 INTERLINK3 = 0xEL << KindShift;
        public const Int64 BOXENABLECONJUNCTION = 0xFL << KindShift;

        public static Int64 Combine(Int64 idItem, Int64 positionType)
        {
            return (idItem & ItemIdMask) | positionType;
        }

        public static void Split(Int64 idCombined, out Int64 idElement, out Int64 positionType)
        {
            idElement = GetItemId(idCombined);
            positionType = GetPositionType(idCombined);
        }

        public static Int64 GetItemId(Int64 idCombined)
        {
            return idCombined & ItemIdMask;
        }

        public static Int64 GetPositionType(Int64 idCombined)
        {
            return idCombined & ~ItemIdMask;
        }

        /// <summary>The id of a network as its tags carry it: the item id without a position kind.</summary>
        public static Int64 GetNetworkId(Int64 idNetwork)
        {
            return GetItemId(idNetwork);
        }
    }
}

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    using PELTELOR.ElreVia.Safety;

    /// <summary>The item ids as the editor tells them apart: none, and one with a position kind (a sub id) in it.</summary>
    internal static class UniqueIdGenerator
    {
        public const Int64 EmptyItemId = -1;

        public static bool HasSubId(Int64 id)
        {
            return id != EmptyItemId && NWLElementPosition.GetPositionType(id) != 0;
        }
    }

    /// <summary>The kinds of the focused element as the editor's selection tells them (position kinds of NWLElementPosition).</summary>
    internal static class NWLElementType
    {
        public const Int64 NWLTREE = NWLElementPosition.NWLItem;
        public const Int64 OPERAND = 0x3L << 44;
        public const Int64 TREEINPUT = NWLElementPosition.Input;
        public const Int64 TREEOUTPUT = NWLElementPosition.Output;
        public const Int64 TREEASSIGN = NWLElementPosition.Assign;
        public const Int64 TREEBOXCOMMAND = 0x6L << 44;
        public const Int64 NWLASSIGNMENTIN = 0x4L << 44;
        public const Int64 NWLASSIGNMENTOUT = 0x5L << 44;
    }

    /// <summary>The parts of a ladder rung and of a box parameter that can have the focus.</summary>
    internal enum FocusedElementMask : long
    {
        PointOnRung = 0x200L << 44,
        RungSideConnectionCut = 0x400L << 44,
        ParameterName = 0x800L << 44,
        ParameterValue = 0x1000L << 44,
        ParameterTypeText = 0x2000L << 44
    }

    /// <summary>The connector fields above and below a box.</summary>
    internal enum NWLPosition : long
    {
        None = 0,
        TopConnectorField = 0x4000L << 44,
        BottomConnectorField = 0x8000L << 44
    }

    /// <summary>The parts of an IL operand's line.</summary>
    internal enum NWLNotisOperandPosition : long
    {
        InBox = 0x10000L << 44,
        RestOfInstruction = 0x20000L << 44
    }

    /// <summary>The drop place after the last output of a box.</summary>
    internal enum NWLSelectedElementPosition : long
    {
        OutPlusOne = 0x40000L << 44
    }
}
