using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Safety.POU;

namespace _3S.ElreVia.Safety.Application
{
    /// <summary>
    /// Calls of function blocks within a project POU
    /// </summary>
    public struct ProjectFBCallsOfType
    {
        /// <summary>
        /// FB (PRG or FB) Pou.
        /// </summary>
        // ReSharper disable once MemberCanBePrivate.Global
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        public AbstractSafetyPOUObject PouFB;
        /// <summary>
        /// List with all FBs which are calls in the FB (PRG or FB) rom the PouFB.
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        public List< string > CallsFBs;
    }

    /// <summary>
    /// Calls of function blocks within a library GVL
    /// </summary>
    public struct LibFBCallsOfType
    {
        /// <summary>
        /// Guid of GVL in standard.library
        /// </summary>
        [SuppressMessage( "AP.Naming", "PublicInstanceFieldName" )]
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        public Guid guid;
        /// <summary>
        /// Handle of the standard.library in the project
        /// </summary>
        [SuppressMessage( "AP.Naming", "PublicInstanceFieldName" )]
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        public int handle;
        /// <summary>
        /// Name of GVL in standard.library
        /// </summary>
        [SuppressMessage( "AP.Naming", "PublicInstanceFieldName" )]
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        public string stName;
        /// <summary>
        /// List with all FBs which are calls in the FB (PRG or FB) rom the PouFB.
        /// </summary>
        [SuppressMessage( "AP.Naming", "PublicInstanceFieldName" )]
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        public List< string > CallsFBs;
    }
}
