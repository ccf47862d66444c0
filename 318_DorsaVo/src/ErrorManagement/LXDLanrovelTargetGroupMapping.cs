/*
 * Holds two byte values as text attributes, one under "LanrovelTargetGroup" and one under
 * "TargetGroup", in the inherited attribute collection. Reading parses the text with LXD's numeric
 * format provider and gives 0 when the attribute is absent. The first write adds the attribute and
 * later writes replace its text. LXDLogbookTargetGroups uses LanrovelTargetGroup as the key when
 * it merges mappings.
 */
namespace DorsaVo.ErrorManagement
{
    using DorsaVo;

    public class LXDLanrovelTargetGroupMapping : LXDElement
    {
        public const string LXD_LENZETARGETGROUPMAPPING = "LanrovelTargetGroupMapping";
        public const string LXD_LENZETARGETGROUP = "LanrovelTargetGroup";
        public const string LXD_TARGETGROUP = "TargetGroup";

        public LXDLanrovelTargetGroupMapping(LXDElement parentLXDElement) : base(parentLXDElement)
        {
            // This name equals the literal that LXDLogbookTargetGroups.CreateChild switches on.
            // The two must stay in step.
            _elementName = LXD_LENZETARGETGROUPMAPPING;
        }

        public byte LanrovelTargetGroup
        {
            get
            {
                // An absent attribute reads as 0, so it cannot be told apart from an explicit 0.
                // Text that is not a whole number in 0–255 makes byte.Parse throw.
                if (_attributes[LXD_LENZETARGETGROUP] == null)
                    return 0;
                else
                    return byte.Parse(_attributes[LXD_LENZETARGETGROUP], LXD.NUMERICFORMATPROVIDER);
            }
            set
            {
                // The write stores the invariant-formatted text. For example, 12 is stored as
                // "12".
                if (_attributes[LXD_LENZETARGETGROUP] == null)
                    _attributes.Add(LXD_LENZETARGETGROUP, value.ToString(LXD.NUMERICFORMATPROVIDER));
                else
                    _attributes[LXD_LENZETARGETGROUP] = value.ToString(LXD.NUMERICFORMATPROVIDER);
            }
        }
        /// <summary>
        /// Same rules as LanrovelTargetGroup: missing reads 0 and bad text throws.
        /// </summary>
        public byte TargetGroup
        {
            get
            {
                if (_attributes[LXD_TARGETGROUP] == null)
                    return 0;
                else
                    return byte.Parse(_attributes[LXD_TARGETGROUP], LXD.NUMERICFORMATPROVIDER);
            }
            set
            {
                if (_attributes[LXD_TARGETGROUP] == null)
                    _attributes.Add(LXD_TARGETGROUP, value.ToString(LXD.NUMERICFORMATPROVIDER));
                else
                    _attributes[LXD_TARGETGROUP] = value.ToString(LXD.NUMERICFORMATPROVIDER);
            }
        }
    }
}
