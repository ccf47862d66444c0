/*
 * Contract for a Windows Forms dialog. Initialize fills it with the source and destination
 * projects, the operation, and the modified and failed objects. NextTask, TaskProgress and
 * TaskFinished then drive it task by task.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Refactoring
{
    [ReleasedInterface]
    public interface IRefactoringUI
    {
        DialogResult ShowDialog( IWin32Window owner );
        void Initialize( int nSourceProject, int nDestinationProject, IRefactoringOperation operation, ICollection<System.Guid> modifiedObjects, 
            IDictionary<System.Guid, IList<System.Exception>> failedObjects );
        void Refresh( int nDestinationProject );
        void NextTask( string stTask, int nItemsTotal, string stItemsUnit );
        bool Aborting { get; }
        /// <summary>
        /// The increment defaults to 1, so each call without it counts one item.
        /// </summary>
        void TaskProgress( string stItem, int nItemsCompletedIncrement = 1 );
        void TaskFinished();
        string Warning{ get; set; }
    }
}
