namespace PELTELOR.ElreVia.SafetyNWLEditor {

    /// <summary>
    /// Kind of context an element is edited in
    /// </summary>
    public enum ContextType {
        /// <summary>
        /// Empty is the default value, zero, for unset fields.
        /// </summary>
        Empty = 0,
        ILOperand = 1,
        ILOperator = 2,
        Label = 3,
        Variable = 4,
        BoxType = 5,
        BoxInstance = 6
    }
}
