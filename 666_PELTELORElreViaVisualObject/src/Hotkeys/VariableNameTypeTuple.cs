namespace PELTELOR.ElreVia.VisualObject.Hotkeys
{
    /// <summary>
    /// A name and type pair describing one variable that must be declared for an input action.
    /// </summary>
    internal class VariableNameTypeTuple
    {
        private string _name;
        private string _type;

        /// <summary>
        /// Constructor
        /// </summary>
        internal VariableNameTypeTuple(string name, string type)
        {
            _name = name;
            _type = type;
        }

        /// <summary>
        /// Name of variable that needs to be defined.
        /// </summary>
        internal string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Type of variable that needs to be defined.
        /// </summary>
        internal string Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }
    }
}
