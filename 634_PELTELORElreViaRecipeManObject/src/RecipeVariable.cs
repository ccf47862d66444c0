/*
 * Represents one recipe variable: its variable name, name, comment, numeric id, owning definition
 * guid and optional value boundaries. All of these except the guid are persisted. Setting
 * VariableName or calling UpdateVariableType resolves the data type through RecipeUtilities and
 * stores both a type class and a display string. A change of type class updates the boundaries'
 * type and raises TypeChanged. Type lookups go through two static hashtables shared by every
 * instance; they are cleared when more than two seconds pass between resolutions outside an update
 * cycle, or explicitly through ClearVariableTypesHashtables.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.LogicObject;
using PELTELOR.ElreVia.Core.Language;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RecipeManObject
{
    [TypeGuid("{53EB36D9-3360-453B-901E-CA88BD8F0CBA}")]
    [StorageVersion("3.3.0.0")]
    public class RecipeVariable : GenericObject2, IRecipeVariable6
    {
        /// <summary>
        /// Serves as the initial and storage default for the user-defined type text, separate from
        /// the localized InvalidType text used for TypeAsString.
        /// </summary>
        public const string INVALID_TYPE_DEFAULT = "Invalid Type";

        /// <summary>
        /// The long id is cast to int, so only values in the int range keep their value.
        /// </summary>
        public RecipeVariable(long lId)
        {
            _iId = (Int32)lId;
        }

        // Default
        public RecipeVariable()
        {
        }

        [DefaultSerialization("Boundaries")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        RecipeVariableBoundaries _boundaries;

        #region IRecipeVariable6

        [DefaultSerialization("Id")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        int _iId;

        /// <summary>
        /// Passed as the owning definition to type lookups; unlike the other fields it carries no
        /// serialization attribute.
        /// </summary>
        public Guid DefinitionObjectGuid
        {
            get { return _defObjGuid; }
            set { _defObjGuid = value; }
        }

        public int Id
        {
            get { return _iId; }
            internal set { _iId = value; }
        }

        #endregion

        #region IRecipeVariable4

        [DefaultSerialization("VarName")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        string _stVarname = string.Empty;

        /// <summary>
        /// Starts as Error and is changed only by type resolution, never by a public setter.
        /// </summary>
        [DefaultSerialization("VarType")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        TypeClass _tcType = TypeClass.Error;

        /// <summary>
        /// Holds the localized invalid-type text until a resolution succeeds.
        /// </summary>
        [DefaultSerialization("VarTypeAsString")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        string _stType = InvalidType;

        public string VariableName
        {
            get { return _stVarname; }
            set
            {
                bool bVariableNameChanged = false;
                // Resolution runs when the name changes, and also when the same name is set while
                // the type is still invalid, so setting the name again retries a failed lookup; an
                // unchanged name with a resolved type triggers nothing.
                if (value != _stVarname || _stType == RecipeVariable.InvalidType)
                {
                    bVariableNameChanged = true;
                }

                _stVarname = value;

                if (bVariableNameChanged)
                {
                    OnVariableChanged();
                }
            }
        }

        /// <summary>
        /// The new boundaries take the current type class; they are not attached to this variable
        /// until assigned to Boundaries.
        /// </summary>
        public IRecipeVariableBoundaries CreateBoundaries()
        {
            return new RecipeVariableBoundaries(_tcType);
        }

        [DefaultSerialization("Name")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        string _stName = string.Empty;
        public string Name
        {
            get { return _stName; }
            set { _stName = value; }
        }

        public TypeClass Type
        {
            get { return _tcType; }
        }

        public string TypeAsString
        {
            get { return _stType; }
        }

        public IRecipeVariableBoundaries Boundaries
        {
            get { return _boundaries; }
            set
            {
                // Only RecipeVariableBoundaries instances are accepted; null also fails this check
                // and throws.
                if (!(value is RecipeVariableBoundaries))
                {
                    throw new ArgumentException("wrong type of variableboundaries");
                }
                _boundaries = value as RecipeVariableBoundaries;
            }
        }
        #endregion

        #region internal

        /// <summary>
        /// Static, so one flag governs cache clearing for every instance; it starts true, and the
        /// caches are not cleared by time until it is set false.
        /// </summary>
        internal static bool InUpdateCycle
        {
            get
            {
                return _bInUpdateCycle;
            }
            set
            {
                _bInUpdateCycle = value;
            }
        }

        internal static void ClearVariableTypesHashtables()
        {
            _htVariableTypes.Clear();
            _htVariableTypesString.Clear();
        }

        /// <summary>
        /// Boundaries are moved to the new type before listeners run, so a TypeChanged handler
        /// already sees matching boundaries.
        /// </summary>
        void OnTypeChanged()
        {
            if (_boundaries != null)
            {
                _boundaries.Type = _tcType;
            }

            if (TypeChanged != null)
            {
                TypeChanged(this, new EventArgs());
            }
        }
        void OnVariableChanged()
        {
            IType type = null;

            long dtNow = DateTime.Now.Ticks;
            // The gap is measured from the previous resolution by any instance, because the
            // timestamp is static.
            long dtDiff = dtNow - RecipeVariable._dtLastCall;

            if (!_bInUpdateCycle)
            {
                TimeSpan ts = new TimeSpan(dtDiff);
                // Example: outside an update cycle, calls at 0 s and 3 s clear the caches on the
                // second call, while calls 1 s apart reuse them.
                if (ts.TotalSeconds > 2.0)
                {
                    _htVariableTypes.Clear();
                    _htVariableTypesString.Clear();
                }
            }

            // Updated on every call, so a steady run of calls less than two seconds apart never
            // clears the caches.
            RecipeVariable._dtLastCall = DateTime.Now.Ticks;
            
            RecipeUtilities utilities = new RecipeUtilities();
            utilities.GetHashedTypenameOrTypeFromVariable(_stVarname, _htVariableTypes, null, _defObjGuid, false, true, out type);

            Boolean booleanfortypechanged = false;

            // Simple types take the type's text as the display string; the four long date and time
            // names below are shortened.
            if (type != null && LanguageModelUtilities.IsSimpleType(type.Class))
            {
                _stType = type.ToString();

                if (String.Compare(_stType, "Time_Of_Day", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    _stType = "TOD";
                }
                if (String.Compare(_stType, "Date_And_Time", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    _stType = "DT";
                }
                if (String.Compare(_stType, "LTime_Of_Day", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    _stType = "LTOD";
                }
                if (String.Compare(_stType, "LDate_And_Time", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    _stType = "LDT";
                }

                // String types replace the display text with a qualified name from the second
                // cache when one is found; otherwise the plain type text stays.
                if (type.Class == TypeClass.String ||
                    type.Class == TypeClass.WString)
                {
                    string newTypeName = utilities.GetHashedQualifiedTypenameFromVariable(_stVarname, _htVariableTypesString, type, _defObjGuid, false);
                    if (!String.IsNullOrEmpty(newTypeName))
                    {
                        _stType = newTypeName;
                    }
                }

                // TypeChanged is raised only when the type class actually differs.
                if (_tcType != type.Class)
                {
                    booleanfortypechanged = true;
                }

                _tcType = type.Class;
            }
            else if (type != null && type.Class == TypeClass.Subrange)
            {
                // Subranges take the base type's text and class and turn their borders into
                // boundaries; this branch never sets the type-changed flag, so no TypeChanged is
                // raised here.
                ISubrangeType2 _subrangeType = type as ISubrangeType2;
                if (_subrangeType != null)
                {
                    _stType = _subrangeType.BaseType.ToString();

                    _tcType = _subrangeType.BaseType.Class;

                    HandleSubRangeType(_subrangeType);
                }
            }
            else
            {
                // Any unresolved type, and any type that is neither simple nor a subrange, falls
                // back to the invalid text and the Error class.
                _stType = InvalidType;

                if (_tcType != TypeClass.Error)
                {
                    booleanfortypechanged = true;
                }
                _tcType = TypeClass.Error;
            }

            if (booleanfortypechanged)
            {
                OnTypeChanged();
            }
        }

        internal void HandleSubRangeType(ISubrangeType2 subrangeType)
        {
            #region Ranges

            string stLowerBorder = GetSubRangeBorderValue(subrangeType.LowerBorder);
            string stUpperBorder = GetSubRangeBorderValue(subrangeType.UpperBorder);

            // Boundaries are replaced only when at least one border yields text; otherwise any
            // existing boundaries stay.
            if (stLowerBorder != string.Empty || stUpperBorder != string.Empty)
            {
                IRecipeVariableBoundaries boundaries = CreateBoundaries();
                boundaries.LowerBound = stLowerBorder;
                boundaries.UpperBound = stUpperBorder;
                this.Boundaries = boundaries;
            }

            #endregion
        }

        /// <summary>
        /// Literal borders and expressions without identifier information are returned as written;
        /// a border naming a variable yields that variable's initial value as text.
        /// </summary>
        internal static string GetSubRangeBorderValue(IExpression border)
        {
            if (!border.IsLiteral)
            {
                IExpression6 expr = border as IExpression6;
                if (expr == null)
                {
                    return border.ToString();
                }

                IIdentifierInfo2 ii = expr.IdentifierInfo;
                if (ii != null)
                {
                    return ii.Variable.Initial.ToString();
                }
            }

            return border.ToString();
        }

        static Hashtable _htVariableTypes = new Hashtable();
        static Hashtable _htVariableTypesString = new Hashtable();
        static bool _bInUpdateCycle = true;
        static long _dtLastCall = DateTime.Now.Ticks;

        /// <summary>
        /// Built on each read from the localized string wrapped in angle brackets, so it follows
        /// the current language resources.
        /// </summary>
        internal static string InvalidType
        {
            get
            {
                string stInvalidTypeInParentheses = Strings.InvalidType;
                return string.Format("<{0}>", stInvalidTypeInParentheses);
            }
        }

        internal event EventHandler TypeChanged;

        public string Comment
        {
            get { return _stComment; }
            set { _stComment = value; }
        }

        [DefaultSerialization("Comment")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        string _stComment = string.Empty;

        #region internal properties for solving serialisation bug
        /// <summary>
        /// Sets the name without triggering type resolution, unlike VariableName.
        /// </summary>
        public string VariableNameInternal
        {
            get { return _stVarname; }
            set { _stVarname = value; }
        }

        /// <summary>
        /// The storage default names INVALID_TYPE_DEFAULT, the same value as the field's initial
        /// value.
        /// </summary>
        [DefaultSerialization("VarUserDefTypeAsString")]
        [StorageVersion("3.5.8.0")]
        [StorageDefaultValueAttribute(INVALID_TYPE_DEFAULT)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        string _stUserDefType = INVALID_TYPE_DEFAULT;
        public string UserDefTypeAsString
        {
            get { return _stUserDefType; }
            set { _stUserDefType = value; }
        }
        #endregion
        #endregion

        #region IRecipeVariable5

        /// <summary>
        /// Forces a fresh resolution with the current name, whether or not the name changed.
        /// </summary>
        public void UpdateVariableType()
        {
            OnVariableChanged();
        }

        #endregion IRecipeVariable5

        Guid _defObjGuid = Guid.Empty;
    }
}
