/*
 * Sets up generation of a parameter initialization method for a POU, identified by its guid, with
 * a method name and a return type.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
    [Core.Components.ReleasedInterface]
    public interface IFCParameterInitializationMethodGenerator
    {
        Guid POUGuid { get; set; }

        string MethodName { get; set; }

        string ReturnType { get; set; }

        /// <summary>
        /// Initialize takes these three values together with the parameters and a meta object.
        /// </summary>
        void Initialize(Guid guidPOU, string stMethodeName, string stReturnType, IEnumerable<ICFCParameter2> parameters, IMetaObject mo);
    }
}
