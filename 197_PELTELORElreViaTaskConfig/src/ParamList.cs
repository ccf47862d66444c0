#region Using directives
using System;
using System.ComponentModel;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

#endregion

namespace PELTELOR.ElreVia.TaskConfig 
{
	#region Description of ParamConfigBase
    /// <summary>
    /// Represents a parameter base class
    /// </summary>
    [ReleasedClass]
    public class ParamConfigBase : IParameterBase
    {
		#region Class data
        /// <summary>
        /// Member name
        /// </summary>
        protected string _name;
        /// <summary>
        /// Member description
        /// </summary>
        protected string _description;
        /// <summary>
        /// Member XML id
        /// </summary>
        protected int _XMLid;
        /// <summary>
        /// Member Id
        /// </summary>
        protected long _lId;
        #endregion
		#region Properties
        /// <summary>
        /// Gets or sets the name of the parameter
        /// </summary>
        public string Name
        {
            // The name is the key FindParameter matches on; leaving it null makes that lookup
            // throw for the whole list.
            get { return _name; }
            set { _name = value; }
        }
        /// <summary>
        /// Gets or sets the description of the parameter
        /// </summary>
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        /// <summary>
        /// Gets or sets the XML ID of the parameter
        /// </summary>
        public int XMLId
        {
            get { return _XMLid; }
            set { _XMLid = value; }
        }
        /// <summary>
        /// Gets or sets the id
        /// </summary>
        public long Id
        {
            get { return _lId; }
            set { _lId = value; }
        }
		#endregion
    }
	#endregion
	#region Description of BoolParamConfig
    /// <summary>
    /// Represents a boolean parameter
    /// </summary>
    [ReleasedClass]
    public class BoolParamConfig : ParamConfigBase
   {
		#region Class data
        /// <summary>
        /// Member default
        /// </summary>
        protected bool _bDefault;
		#endregion
		#region Properties
        /// <summary>
        /// Gets or sets the default value of the boolean
        /// </summary>
        public bool Default
        {
            get { return _bDefault; }
            set { _bDefault = value; }
        }
		#endregion
    }
	#endregion
    #region Description of TextParamConfig
    /// <summary>
    /// Represents a text parameter
    /// </summary>
    [ReleasedClass]
    public class TextParamConfig : ParamConfigBase
    {
		#region Class data
        /// <summary>
        /// Member default
        /// </summary>
        protected string _stDefault;
		#endregion
		#region Properties
        /// <summary>
        /// Gets or sets the default value of the string
        /// </summary>
        public string Default
        {
            get { return _stDefault; }
            set { _stDefault = value; }
        }
		#endregion
    }
	#endregion

	#region Description of ChoiceParamConfig
    /// <summary>
    /// Represents a choice parameter
    /// </summary>
    [ReleasedClass]
    public class ChoiceParamConfig : ParamConfigBase
    {
		#region Class data
        /// <summary>
        /// Member default
        /// </summary>
        protected int _nDefault;
        /// <summary>
        /// Member choice values
        /// </summary>
        protected string[] _choiceValues;
		#endregion
		#region Properties
        /// <summary>
        /// Gets or sets the default value of the choice
        /// </summary>
        public int Default
        {
            // Holds an index into ChoiceValues, read from the "default" element with 0 when it is
            // absent or unparsable; it is not checked against the length of the array.
            get { return _nDefault; }
            set { _nDefault = value; }
        }
        /// <summary>
        /// Gets or sets the values of the choice
        /// </summary>
        public string[] ChoiceValues
        {
            // Returns the stored array itself, so a caller that changes an element changes this
            // parameter.
            get { return _choiceValues; }
            set { _choiceValues = value; }
        }
		#endregion
    }
	#endregion

	#region Description of ParamList
    /// <summary>
    /// Represents a parameter list
    /// </summary>
    [ReleasedClass]
    public class ParamList : CollectionBase, IParamList
	{
		#region Function Add
        /// <summary>
        /// Adds a parameter
        /// </summary>
        /// <param name="parameter">The parameter</param>
        /// <returns>The index of the inserted parameter</returns>
        public int Add(IParameterBase parameter) { return List.Add(parameter); }
		#endregion
		#region Function Insert
        /// <summary>
        /// Inserts a parameter
        /// </summary>
        /// <param name="nIndex">The index</param>
        /// <param name="parameter">The parameter</param>
        public void Insert(int nIndex, IParameterBase parameter) { List.Insert(nIndex, (object)parameter); }
		#endregion
		#region Function Remove
        /// <summary>
        /// Removes a parameter
        /// </summary>
        /// <param name="parameter">The parameter to remove from the collection</param>
        public void Remove(IParameterBase parameter) { List.Remove(parameter); }
		#endregion
		#region Properties
        /// <summary>
        /// Gets or sets a parameter
        /// </summary>
        /// <param name="nIndex">The index</param>
        /// <returns>The parameter at position <c>nIndex</c></returns>
        public IParameterBase this[int nIndex]
        {
            // The cast throws InvalidCastException if something other than an IParameterBase was
            // stored through the untyped IList members.
            get { return (IParameterBase)List[nIndex]; }
            set { List[nIndex] = (object)value; }
        }
		#endregion
		#region Function FindParameter
        /// <summary>
        /// Finds a parameter
        /// </summary>
        /// <param name="name">The name of the parameter</param>
        /// <returns>The parameter</returns>
        public IParameterBase FindParameter(string name)
        {
            // Compares with String.Equals, so the match is case-sensitive and the first entry wins
            // when names repeat; an entry whose Name is null throws a NullReferenceException here.
            foreach (IParameterBase param in List){
                if (param.Name.Equals(name))
                    return param;
            }
            // Returns null rather than throwing when no entry has the name, so callers must check
            // the result.
            return null;
        }
        #endregion
    }
	#endregion
}
