// Written from its callers in this part: the motion GUI's contract, declared by no part.
namespace Lanrovel.Motion.Gui.TableControl.Contracts
{
    /// <summary>
    /// The table a row reports its selection and its cells' edit state to.
    /// </summary>
    public interface IRowSelectionUpdater
    {
        void UpdateRowSelection(Implementation.Data.Row row);

        void UpdateColumnEditAttribute(Implementation.Data.Row row, string columnName);
    }
}
