using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DataSourcesObject.Provider
{
#if OTHER_VERSION // another version of EKindOfDataSource, which Provider/Enumerations.cs holds with its type guid
    /// <summary>
    /// The numbers are explicit and are returned through IProviderFactory2.KindOfDataSource, so an
    /// existing member must keep its number. The values 13 and 14 are not assigned in this enum. A
    /// new member should take a number that is not in use, so it cannot collide with an existing
    /// one.
    /// </summary>
    public enum EKindOfDataSource
    {
        /// <summary>
        /// NONE is 0, which is also the value of an uninitialized field of this type.
        /// </summary>
        NONE = 0,
        PLAININI = 1,
        CAA_NAMEDOBJECT = 2,
        CAA_ASYN = 3,
        ETHSG = 4,
        DCSG = 5,
        ETHERCATSG = 6,
        CANSG = 7,
        ETHERCAN = 8,
        ODBC = 9,
        VARIDENTSG = 10,
        OPCXMLDA = 11,
        OPCDA = 12,
        /// <summary>
        /// The number jumps from 12 to 15 here. The numbers are not contiguous, so code must not
        /// treat them as an index range.
        /// </summary>
        FILEACCESS = 15,
    }

#endif
    #region IVariable (used by provider generator -  interface)
    /// <summary>
    /// Description of one variable in a browsed data model. It serves as a top-level variable and
    /// as a member of an IStructuredType. ImplicitlyAdded distinguishes variables the data source
    /// added itself from variables that were requested.
    /// </summary>
    [ReleasedInterface]
    public interface IVariable
    {
        /// <summary>
        /// Gets the name of the variable
        /// </summary>
        /// <threadsafety static="false" instance="false" />
        [ReleasedMember]
        string Name { get; }
        /// <summary>
        /// Gets the type of the variable
        /// </summary>
        /// <threadsafety static="false" instance="false" />
        [ReleasedMember]
        IDataType Type { get; }
        /// <summary>
        /// Gets the maximal access right
        /// </summary>
        /// <threadsafety static="false" instance="false" />
        [ReleasedMember]
        BrowseAccess MaximalAccess { get; }
        /// <summary>
        /// Gets a value indicating whether the datasource has implicitly added this variable
        /// </summary>
        [ReleasedMember]
        bool ImplicitlyAdded { get; }
    }

    /// <summary>
    /// An interface for top-level (representing allocated memory) variables, related to ELREVIA. Inheriting IELREVIAVariable, it will have a NamedVariable "__ELREVIA__" that gives reference to the name of the variable in ELREVIA, and if the variable is exported.
    /// </summary>
    [ReleasedInterface]
    public interface ITopLevelELREVIAVariable : IELREVIAVariable
    {
        /// <summary>
        /// A ushort, so the area number is limited to 0 through 65535.
        /// </summary>
        [ReleasedMember]
        ushort Area { get; }
    }
    #endregion

    #region IStructuredType (used by codegen)
    /// <summary>
    /// Structured data type built from member variables. Read MemberCount first, because it is
    /// meant to be cheap and Members should not be called when the count is 0. Enumerating Members
    /// without that check puts the empty case onto the implementer.
    /// </summary>
    [ReleasedInterface]
    public interface IStructuredType : IDataType
    {
        /// <summary>
        /// Gets an enumeration over the members. Should not be called if MemnerCount returns 0.
        /// </summary>
        /// <threadsafety static="false" instance="false" />
        [ReleasedMember]
        IEnumerable<IVariable> Members { get; }
        /// <summary>
        /// Gets the count of tmeners. Should be quick.
        /// </summary>
        /// <threadsafety static="false" instance="false" />
        [ReleasedMember]
        int MemberCount { get; }
    }

    /// <summary>
    /// Extensions to IStructuredTypes
    /// </summary>
    [ReleasedInterface]
    public interface IStructuredType2 : IStructuredType
    {
        /// <summary>
        /// Gets the abstract name of the base type. May be, but is not required to be internal.
        /// </summary>
        [ReleasedMember]
        string BaseTypeName { get; }

        /// <summary>
        /// Gets the IDataType of the base type.
        /// </summary>
        [ReleasedMember]
        IDataType BaseType { get; }
    }
    #endregion
}
