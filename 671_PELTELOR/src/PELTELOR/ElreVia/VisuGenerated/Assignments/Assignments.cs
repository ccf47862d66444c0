/*
 * Holds one visualization assignment (id, value, complete path, type, source position and whether
 * an expression is allowed) and turns arrays of assignments into Hashtables keyed by id for use as
 * visu code parameters. An Assignment is filled through Initialize after construction, and
 * CreateCopy clones one with a new value. The static GetAssignments does the array-to-table
 * conversion. AssignmentTools is a lazily created single instance that exposes that conversion and
 * forwards the update-assignment overloads to UpdateAssignments.
 */
using System.Collections;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Language;
using PELTELOR.ElreVia.ConvertedIECCode;


namespace PELTELOR.ElreVia.VisuGenerated.Assignments
{
    /// <summary>
    /// Apart from Initialize, only CreateCopy and the Id, CompletePath and ExactType setters change
    /// the fields, so a new instance reports zero and nulls until Initialize runs.
    /// </summary>
    [TypeGuid("{F664C967-BA97-4596-A657-6E7E9559FF15}")]
    internal class Assignment : IAssignment3
	{
        protected long _lId = 0;
        protected object _value = null;
		protected string _stCompletePath = null;
        /// <summary>
        /// Initialize does not set this field; it is set through ExactType or carried over by
        /// CreateCopy.
        /// </summary>
        private string _stExactType = null;
        private bool _bExpressionAllowed = false;
        protected long _lSourcePosition = 0;
        protected string _stType = null;

        public void Initialize(long lId, object value, string stCompletePath, bool bExpressionAllowed, long lSourcePosition, string stType)
        {
            _lId = lId;
            _value = value;
            _stCompletePath = stCompletePath;
            _bExpressionAllowed = bExpressionAllowed;
            _lSourcePosition = lSourcePosition;
            _stType = stType;
        }

        /// <summary>
        /// Converts the assignments into usable parameters for visu code.
        /// </summary>
        /// <param name="assignments">a list of assignments</param>
        /// <returns>the hashtable that can be used as parameters for a visu code</returns>
        internal static Hashtable GetAssignments(IAssignment[] assignments)
        {
            Hashtable hashAssignments = new Hashtable();

            // A null array gives an empty table, never null, so callers can use the result without
            // checking.
            if (assignments != null)
            {
                for (int i = 0; i < assignments.Length; i++)
                {
                    // Assignments with a null Value are skipped, so they never remove or overwrite
                    // an entry. For an id with several non-null values the last one in array order
                    // wins: ids and values [5:"a", 5:null, 5:"b"] yield {5:"b"}.
                    if (assignments[i].Value != null)
                    {
                        if (!hashAssignments.ContainsKey(assignments[i].Id))
                        {
                            hashAssignments.Add(assignments[i].Id, assignments[i].Value);
                        }
                        else
                        {
                            hashAssignments[assignments[i].Id] = assignments[i].Value;
                        }
                    }
                }
            }

            return hashAssignments;
        }



        public virtual IAssignment CreateCopy(object value)
        {
            // The copy keeps the id, path, expression flag, source position and type, and takes
            // only the new value. ExactType is copied by hand because Initialize has no parameter
            // for it.
            Assignment newAssignment = new Assignment();
            newAssignment.Initialize(_lId, value, _stCompletePath, _bExpressionAllowed, _lSourcePosition, _stType);
            newAssignment._stExactType = _stExactType;
            return newAssignment;
        }

        #region IAssignment Members

        public long Id
        {
            get { return _lId; }
            set {
                _lId = value;
            }
        }

        public object Value
        {
            get { return _value; }
        }

        public string CompletePath
        {
            get { return _stCompletePath; }
            set { _stCompletePath = value; }
        }

        public bool ExpressionAllowed
        {
            get { return _bExpressionAllowed; }
        }


        public long SourcePosition
        {
            get { return _lSourcePosition; }
        }

        public string Type
        {
            get { return _stType; }
        }

        #endregion

        public override string ToString()
        {
            string stExpression = string.Empty;
            if (_bExpressionAllowed)
            {
                stExpression = " (Expression allowed)";
            }
            // Example: path "x", id 3, value 7, expression allowed, type "INT" gives "x (Id = 3)
            // := 7 (Expression allowed) (Type: INT)".
            return string.Format("{0} (Id = {1}) := {2}{3} (Type: {4})", _stCompletePath, _lId, _value, stExpression, _stType);
        }

        #region IAssignment2 Members

        public string ExactType
        {
            get { return _stExactType; }
            set
            {
                _stExactType = value;
            }
        }

        #endregion
    }
    
    internal class AssignmentTools : IAssignmentTools
    {
        /// <summary>
        /// Created on the first read of Instance and reused afterwards. The private constructor
        /// makes Instance the only way to get an object.
        /// </summary>
        private static AssignmentTools _instance = null;

        #region Singleton-G³ltigkeit
        internal static AssignmentTools Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AssignmentTools();
                }
                return _instance;
            }
        }
        #endregion

        private AssignmentTools()
        {
        }

        #region IAssignmentTools Members

        /// <summary>
        /// Gives the same table as the static Assignment.GetAssignments: null values are skipped
        /// and the last value per id wins.
        /// </summary>
        public Hashtable GetAssignments(IAssignment[] assignments)
        {
            return Assignment.GetAssignments(assignments);
        }

        /// <summary>
        /// The conversion of update assignments is done entirely by UpdateAssignments, and
        /// lErrorCode is whatever that call reports.
        /// </summary>
        public System.Collections.Hashtable GetAssignments(IUpdateAssignment[] updateAssignments, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext, IElementErrorHandling errorHandling, out long lErrorCode)
        {
            return UpdateAssignments.GetAssignments(updateAssignments, globalContext, errorHandling, out lErrorCode);
        }

        /// <summary>The form the complex element calls (670) use: the error code they pass in is overwritten.</summary>
        Hashtable IAssignmentTools.GetAssignments(IUpdateAssignment[] updateAssignments, IGlobalContext globalContext, IElementErrorHandling errorHandling, ref long lErrorCode)
        {
            return UpdateAssignments.GetAssignments(updateAssignments, globalContext, errorHandling, out lErrorCode);
        }

        /// <summary>
        /// Only forwards to UpdateAssignments.HandleArrayAssignments, which sets lErrorCode.
        /// </summary>
        public void HandleArrayAssignments(IUpdateAssignment[] updateAssignments, IGlobalContext globalContext, IElementErrorHandling errorHandling ,  out long lErrorCode)
        {
            UpdateAssignments.HandleArrayAssignments(updateAssignments, globalContext, errorHandling, out lErrorCode);
        }

        #endregion
    }
}
