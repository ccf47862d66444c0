/*
 * Declares the variable and signature contracts that browse tree nodes read and update, and the
 * two sources a signature can come from.
 */
#region USING

using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

#endregion

namespace PELTELOR.ElreVia.DataSourcesEditor.Browse
{
    /// <summary>
    /// A single browsed variable. Type and AccessRight are settable, and browse nodes write the
    /// configured access back into AccessRight.
    /// </summary>
    public interface IBrowseVariable
    {
        string Name { get; set; }

        bool IsArrayMember { get; }
        bool IsArrayType { get; }
        bool IsEnumType { get; }
        IVariable ProviderVariable { get; }
        IStructuredType StructuredType { get; }
        string OriginalType { get; }
        string Type { get; set; }
        string TypeToGenerate { get; set; }
        string TypeCode { get; set; }
        BrowseAccess AccessRight { get; set; }
        BrowseAccess MaximalAccessRight { get; }
        bool ImplicitlyAdded { get; }
        bool IsScalar { get; }
        bool IsTypeSet { get; }
    }

    public interface IBrowseSignature
    {
        string Name { get; set; }
        bool ImplicitlyAdded { get;  }
        IList<IBrowseVariable> Variables { get; }
        IEnumerable<IDataType> DataTypes { get; }
        IList<IBrowseVariable> VariablesWithMaximum(int iSubrange);
        int VariableCount { get;}
        bool BrowseResultWasStructured { get; set; }
    }

    /// <summary>
    /// UpdateSig handles these two values and throws for any other.
    /// </summary>
    internal enum SignatureType : int
    {
        FromProvider = 1,
        FromObject = 2
    }
}
