/*
 * Defines an error entry whose reaction is a Reaction_FAST enum value. The class adds only
 * reaction storage and conversion on top of AbstractErrorEntry. Everything else it uses, such as
 * Init from the text constructor, is inherited.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

using System;

namespace AlleTro.Errortext_Handling
{
    [TypeGuid("{EF668206-855F-4D51-A2C5-5567DCC8A009}")]
    [StorageVersion("2.4.0.0")]
    public class ErrorEntry_FAST : AbstractErrorEntry
    {
        const Int32 _nColumnId = 0;
        const Int32 _nColumnValue = 1;
        const Int32 _nColumnMessage = 2;
        const Int32 _nColumnCategory = 3;
        const Int32 _nColumnReaction = 4;
        const Int32 _nColumnPriority = 5;
        const Int32 _nColumnAckNeed = 6;

        [DefaultSerialization("Reaction_PACKML")]
        [StorageVersion("2.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private Reaction_FAST _reaction;

        public ErrorEntry_FAST(string stLine)
        {
            // Fills the fields from one declaration line through the inherited Init.
            Init(stLine);
        }

        /// <summary>
        /// Leaves every field at its default; ErrorEntryFactory uses this for FAST.
        /// </summary>
        public ErrorEntry_FAST()
        {
        }
        internal Reaction_FAST Reaction
        {
            get
            {
                return _reaction;
            }
            set
            {
                _reaction = value;
            }
        }

        public override object GetReactionEnum()
        {

            return _reaction;
        }

        public override void SetReactionEnum(string stReaction)
        {
            // Enum.Parse is case-sensitive and throws ArgumentException for a name that is not a
            // member of Reaction_FAST, leaving _reaction unchanged.
            _reaction = (Reaction_FAST)Enum.Parse(typeof(Reaction_FAST), stReaction);
        }
        internal override string[] GetEnumNames()
        {
            // Names come back in the enum's declared order. ErrorEntry_PACKML uses the same kind
            // of list as its combo-box choices.
            return Enum.GetNames(typeof(Reaction_FAST));
        }
    }
}
