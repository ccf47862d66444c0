#region Using...
using System.ComponentModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
#endregion

namespace PELTELOR.ElreVia.TaskConfig 
{
	#region Description of IParamInstanceList
    /// <summary>
    /// Interface name: IParamInstanceList
    /// This interface provides specific paramter instance list information from the target configuration.
    /// </summary>
    [ReleasedInterface]
    public interface IParamInstanceList : IParamList
    {
        #region Functions

        /// <summary>
        /// Adds a new parameter of type IParamInstance
        /// </summary>
        /// <param name="parameter">The new parameter</param>
        /// <returns>The index of the inserted parameter</returns>
        int Add(IParamInstance parameter);

        /// <summary>
        /// Creates a new parameter and adds it to the list
        /// </summary>
        /// <returns>The new parameter</returns>
        IParamInstance AddNewParameter();

        /// <summary>
        /// Insert a new paramter to the defined index
        /// </summary>
        /// <param name="nIndex">the insert index</param>
        /// <param name="parameter">the new paramter to insert</param>
        void Insert(int nIndex, IParamInstance parameter);

        /// <summary>
        /// Removed the defined parameter from the list.
        /// </summary>
        /// <param name="parameter">parameter to delete</param>
        void Remove(IParamInstance parameter);

        /// <summary>
        /// Duplicates the list. i.e. the return value contains the
        /// same list entries, but it is a new list.
        /// </summary>
        /// <returns>shallow copy of the list</returns>
        IParamInstanceList ShallowCopy();
        #endregion
        #region Properties
        /// <summary>
        /// Gets a new paramter instance for a defined index position
        /// </summary>
        /// <param name="nIndex"></param>
        IParamInstance this[int nIndex]
        {
            get;
            set;
        }
        #endregion
    }
	#endregion
}
