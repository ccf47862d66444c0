/*
 * Each member is a distinct power of two from 1 to 64, so entries can be OR-ed together.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    public enum VisuManagerGeneralPositionEntry : ushort
    {
        [ReleasedEnumMember()]
        Style = 1,
        [ReleasedEnumMember()]
        InitialisationCode = 2,
        [ReleasedEnumMember()]
        PositionX = 4,
        /// <summary>
        /// For example, PositionX | PositionY gives 4 | 8 = 12.
        /// </summary>
        [ReleasedEnumMember()]
        PositionY = 8,
        [ReleasedEnumMember()]
        BackImage = 16,
        [ReleasedEnumMember()]
        UserMgmt = 32,
        [ReleasedEnumMember()]
        AdvancedSettings = 64
    }
}
