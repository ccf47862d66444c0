namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    /// <summary>
    /// The kinds of the focused element that the builder compares with
    /// CurrentElementSelection.TypeOfFocusedElement; each is the ElementPosition kind that
    /// ElementPosition.SplitId gives for that element (a contact, a contact in a parallel branch,
    /// a block) or that the selection reads (the main connector).
    /// </summary>
    internal enum ApplicationTypes : long
    {
        BoxTreeVarIn = ElementPosition.MainConnector,
        BoxTreeVarAssign = ElementPosition.BoxInConnector,
        BoxTreeOperand = ElementPosition.SubNetwork,
        BoxTreeOperandInput = ElementPosition.Box,
        BlockCalleXin = ElementPosition.BoxOutConnector,
        BlockCalleExpr = ElementPosition.MuxOutConnector,
        OperandList = ElementPosition.OperandInConnector,
    }
}
