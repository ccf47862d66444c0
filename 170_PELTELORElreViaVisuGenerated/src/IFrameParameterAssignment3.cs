using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.IECCodeConverter;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>
    /// Extensions for IFrameParameterAssignment2.    
    /// </summary>
    [ReleasedInterface]
    [RegisterIdentifiers( registerIdentifiers: false )]
    public interface IFrameParameterAssignment3 : IFrameParameterAssignment2
    {
        /// <summary>
        /// CRC of name of the <see cref="IFrameParameterAssignment.Type"/> node describing
        /// this assignment type. Used when <see cref="IFrameParameterAssignment.Type"/> is 
        /// <see cref="BasicTypeNodeFlags.STRUCT"/>, <see cref="BasicTypeNodeFlags.ENUM"/> or
        /// <see cref="BasicTypeNodeFlags.VARIABLE"/>
        /// </summary>
        long TypeNodeCRCId { get; }

        /// <summary>
        /// Id of the <see cref="IFrameParameterAssignment.Type"/> node describing
        /// this assignment type. Used when <see cref="IFrameParameterAssignment.Type"/> is 
        /// <see cref="BasicTypeNodeFlags.STRUCT"/>, <see cref="BasicTypeNodeFlags.ENUM"/> or
        /// <see cref="BasicTypeNodeFlags.VARIABLE"/>        
        /// </summary>
        short TypeNodeId { get; }
    }
}
