using System;
using System.Collections;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TaskConfig
{
    /// <summary>
    /// Summary description for IProfilingInfoNode.
    /// </summary>
    [ReleasedInterface]
    public interface IProfilingInfoNode
    {
        bool Active {get;set;}
        bool Mark {get;set;}
        bool Coverage {get;set;}
        string Name {get;}
        Guid ObjectGuid {get;set;}

        /** returns number of statements/lines in the node */
        int Lines {get;set;}

        /** returns names of instances where this pou is active */
        string[] Instances { get; }

        /// <summary>
        /// Adding a child and setting its parent are separate calls, so both have to be made to
        /// keep the tree consistent.
        /// </summary>
        void AddChild(IProfilingInfoNode childnode);
        IProfilingInfoNodeList Children { get;}
        void SetParent(IProfilingInfoNode node);
        /// <summary>
        /// Holds untyped statement positions; the element type is left to the implementation.
        /// </summary>
        ArrayList StatementPositions {get;set;}
    }
}
