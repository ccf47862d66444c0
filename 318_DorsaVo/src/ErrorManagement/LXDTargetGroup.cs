/*
 * A localized element named "TargetGroup" that carries a byte Id stored as text in its "ID"
 * attribute. The Id reads 0 when the attribute is absent. Text outside 0–255 makes byte.Parse
 * throw. LXDLogbookTargetGroups.AddTargetGroup uses this Id to find which groups to replace.
 */
namespace DorsaVo.ErrorManagement
{
    public class LXDTargetGroup : LXDLocalizedElement
    {
        public const string LXD_TARGETGROUP = "TargetGroup";
        public const string LXD_ID = "ID";

        public LXDTargetGroup(LXDElement parentLXDElement) : base(parentLXDElement)
        {
            _elementName = LXD_TARGETGROUP;
        }

        public byte Id
        {
            get
            {
                if (_attributes[LXD_ID] == null)
                    return 0;
                else
                    return byte.Parse(_attributes[LXD_ID], LXD.NUMERICFORMATPROVIDER);
            }
            set
            {
                if (_attributes[LXD_ID] == null)
                    _attributes.Add(LXD_ID, value.ToString(LXD.NUMERICFORMATPROVIDER));
                else
                    _attributes[LXD_ID] = value.ToString(LXD.NUMERICFORMATPROVIDER);
            }
        }
    }
}
