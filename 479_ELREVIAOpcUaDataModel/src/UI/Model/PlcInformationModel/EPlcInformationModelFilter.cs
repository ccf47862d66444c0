// Written from the callers in this part (declared by no part): the columns the filter text of the
// PLC information model view searches (a flag set), the error state a node of the view shows and
// the columns of the view that an undoable action affects.
using System;

namespace ELREVIA.OpcUaDataModel.UI.Model.PlcInformationModel
{
    [Flags]
    public enum EPlcInformationModelFilter : uint
    {
        None = 0,
        Name = 1,
        UAType = 2,
        All = Name | UAType
    }

    internal enum EErrorState
    {
        None,
        InvalidTypeReference
    }

    internal enum PlcInformationModelColumnIds
    {
        Name = PlcInformationModelTreeTableModel.COLIDX_NAME,
        IECTypeAssociation = PlcInformationModelTreeTableModel.COLIDX_IECTYPE,
        UAType = PlcInformationModelTreeTableModel.COLIDX_UATYPE,
        Optional = PlcInformationModelTreeTableModel.COLIDX_OPTIONAL_ENABLED
    }
}
