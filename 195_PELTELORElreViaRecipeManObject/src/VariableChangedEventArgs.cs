using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// Base class of <see cref="EventArgs"/> for all recipe variable list events
	/// </summary>
	[ReleasedClass]
	public class VariableEventArgsBase : System.EventArgs
	{
		#region fields
		/// <summary>
		/// Stored as passed; no null check, so a null list or variable reaches every subclass
		/// unchanged.
		/// </summary>
		private IRecipeVariableList _changedList;
		private IRecipeVariable _Var;
		#endregion

		#region public methods
		/// <summary>
		/// CTOR
		/// </summary>
		/// <param name="varList">the list of changed variables</param>
		/// <param name="var">the changed variable</param>
		public VariableEventArgsBase(IRecipeVariableList varList,IRecipeVariable var)
		{
			// Holds the reference, not a copy, so handlers see later changes to the list.
			_changedList = varList;
			_Var = var;
		}

		/// <summary>
		/// the list of changed variables
		/// </summary>
		public IRecipeVariableList ChangedList
		{
			// Read-only: the event args fix the list and variable at construction.
			get
			{
				return _changedList;
			}
		}
		#endregion

		#region properties
		/// <summary>
		/// the changed variable
		/// </summary>
		protected IRecipeVariable Variable
		{
			// Protected so each subclass can expose it under its own name, such as AddedVar,
			// InsertedVariable or RemovedVar.
			get
			{
				return _Var;
			}
		}
		#endregion
	}

	/// <summary>
	/// This class holds the event arguments for the <see cref="IRecipeVariableList.VariableAdded"/>-Event
	/// </summary>
    [ReleasedClass]
    public class VariableAddedEventArgs : VariableEventArgsBase
    {
        /// <summary>
        /// CTOR
        /// </summary>
        public VariableAddedEventArgs(IRecipeVariableList varList,IRecipeVariable var)
            : base(varList, var)
        {
            
        }

        /// <summary>
        /// the added variable
        /// </summary>
        public IRecipeVariable AddedVar
        {
            get
            {
                return Variable;
            }
        }
    }

    /// <summary>
    /// This class holds the event arguments for the variable inserted event
    /// </summary>
    [ReleasedClass]
    public class VariableInsertedEventArgs : VariableEventArgsBase
    {
        /// <summary>
        /// Set once in the constructor; it is the position given by the raiser, not looked up from
        /// the list again.
        /// </summary>
        private int _iInsertionIndex;

        /// <summary>
        /// CTOR
        /// </summary>
        public VariableInsertedEventArgs(IRecipeVariableList varList,IRecipeVariable var,int iInsertionIndex)
            : base(varList, var)
        {
            _iInsertionIndex = iInsertionIndex;
        }

        /// <summary>
        /// the inserted variable
        /// </summary>
        public IRecipeVariable InsertedVariable
        {
            get
            {
                return Variable;
            }
        }

        /// <summary>
        /// the index the variable was inserted at
        /// </summary>
        public int InsertionIndex
        {
            get
            {
                return _iInsertionIndex;
            }
        }
    }

    /// <summary>
    /// This class holds the event arguments for the <see cref="IRecipeVariableList.VariableRemoved"/>-Event
    /// </summary>
    [ReleasedClass]
    public class VariableRemovedEventArgs : VariableEventArgsBase
    {
        /// <summary>
        /// The index the variable held before removal; the list may no longer contain it at that
        /// position.
        /// </summary>
        private int _iRemovedIndex;

        /// <summary>
        /// CTOR
        /// </summary>
        public VariableRemovedEventArgs(IRecipeVariableList varList, IRecipeVariable removedVar, int iRemovedIndex)
            : base(varList, removedVar)
        {
            _iRemovedIndex = iRemovedIndex;
        }

        /// <summary>
        /// the removed variable
        /// </summary>
        public IRecipeVariable RemovedVar
        {
            get
            {
                return Variable;
            }
        }

        /// <summary>
        /// the index the removed variable was assigned to in the list
        /// </summary>
        public int RemovedVarIndex
        {
            get
            {
                return _iRemovedIndex;
            }
        }
    }
}
