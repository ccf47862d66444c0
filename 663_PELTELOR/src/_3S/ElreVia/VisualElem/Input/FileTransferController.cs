#region Using Directives

#region Visu standard namespaces

using System;
using System.IO;
using System.Xml.Serialization;

using PELTELOR.ElreVia.VisualElem;

using _3S.ElreVia.STObject;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
#endregion

#endregion

namespace PELTELOR.ElreVia.VisualElem.Input
{
    /// <summary>
    /// Position ids for program parameters of the file transfer core function ('FTActionParams' input structure)
    /// </summary>
    internal enum PositionId
    {
        //    stPlcObject: STRING(200);
        PlcObjectName = 0,
        //    xTransferActive: BOOL;
        TransferActiveVar = 1,
        //    xTransferSuccessful: BOOL;
        TransferSuccesfulVar = 2,
        //    diErrorCode: DINT;
        ErrorCodeVar = 3,
        //    dwControlFlags: DWORD;
        ControlFlags = 4
    }
    
    internal static class FileTransferConstants
    {
        //// IEC structur and generation constants
        public const string FTActionParams = "FTActionParams";

        //// used for methods
        public const string pParentFB = "pParentFB";
        /// <summary>
        /// Fully qualified with the VisuElems namespace, matching
        /// NamespaceConstants.VisuElemsPrefix.
        /// </summary>
        public const string FTFunction = "VisuElems.Visu_FctRegisterFTElement";
        public const string VISU_TO_PLC = "VisuElems.VisuEnumFileTransferDirection.VISU_TO_PLC";
        public const string PLC_TO_VISU = "VisuElems.VisuEnumFileTransferDirection.PLC_TO_VISU";

        //// FileTransfer members
        public const string FTActionParamsUnionFile = "fileDef.strFile";
        /// <summary>
        /// Member path inside the fileDef union used for the streaming transfer type; the file
        /// variant uses strFile.
        /// </summary>
        public const string FTActionParamsUnionStream = "fileDef.strStream";
    }

    /// <summary>
    /// Type of file transfer.
    /// </summary>
    internal enum TransferType
    {
        /// <summary>
        /// File transfer for given files.
        /// </summary>
        File = 0,
        /// <summary>
        /// Byte-stream transfer
        /// </summary>
        Streaming = 1
    }

    /// <summary>
    /// File transfer direction.
    /// </summary>
    internal enum TransferDirection
    {
        /// <summary>
        /// Transfer from controller to visualization.
        /// </summary>
        PlcToVisu = 0,
        /// <summary>
        /// Transfer from visualization to controller.
        /// </summary>
        VisuToPlc = 1
    }
}
