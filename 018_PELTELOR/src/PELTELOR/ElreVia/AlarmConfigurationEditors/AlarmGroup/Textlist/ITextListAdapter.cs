using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist
{
    /// <summary>
    /// Access to a text list by row ID. The bool results report whether the operation took effect.
    /// </summary>
    public interface ITextListAdapter
    {
        string Name
        {
            get;
        }

        string TechnicalName
        {
            get;
        }

        bool Available
        {
            get;
        }

        bool ContainsId(string stID);
        bool AddId(string stID);
        bool RemoveId(string stID);
        bool RenameId(string stOldID, string stNewID);
        void SetText(string stID, string stText);
        ITextListRowAdapter GetText(string stID);

        ITextListObject TextListObject
        {
            get;
        }
    }

    /*
     * ITextListAdapter2 allows to open textlists multiple times without a commit (= without changing the textlist objects)
     */
    public interface ITextListAdapter2 : ITextListAdapter
    {
        void BeginModify();
        /// <summary>
        /// Passing false ends the modification without committing, which leaves the text list
        /// objects unchanged.
        /// </summary>
        void EndModify(bool bCommit = true);
    }

    /// <summary>
    /// State of a row compared with the stored text list.
    /// </summary>
    public enum TextListRowState
    {
        Existing,
        NotExisting,
        CreatedNew,
        Modified,
        // The name the additional message action gives a stored row it has not changed.
        Unchanged = Existing
    }
}
