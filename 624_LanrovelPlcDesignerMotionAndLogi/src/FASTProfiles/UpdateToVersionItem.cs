/*
 * Wraps a profile header for display; a null header stands for the choice not to update and shows
 * the DoNotUpdate resource text instead of a version.
 */
namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.FASTProfiles
{
    class UpdateToVersionItem
    {
        readonly FASTProfileHeader m_version;

        public FASTProfileHeader UpdateToVersion
        {
            get
            {
                return m_version;
            }
        }

        public UpdateToVersionItem(FASTProfileHeader v)
        {
            m_version = v;
        }

        public override string ToString()
        {
        	if (m_version == null)
        		return FASTProfileResource.DoNotUpdate;
        		
            return m_version.ToString();
        }
    }
}
