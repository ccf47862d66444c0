/*
 * Exposes one text list row as a read-only state with a settable ID and default text.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist
{
    public interface ITextListRowAdapter
    {
        TextListRowState State
        {
            get;
        }

        string ID
        {
            get;
            set;
        }

        string Default
        {
            get;
            set;
        }
    }
}
