/*
 * Builds browse results in memory: Var, Scalar and Struct create variables, scalar types and
 * structure types, and the constructor keeps the given variables as the top level. DataTypes walks
 * the type of each top-level variable and, through structure members, every nested type, then
 * drops repeats. Repeats are judged by reference, because these types do not override Equals. So
 * one Scalar("INT") object used twice is listed once, while two separate Scalar("INT") calls give
 * two entries.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace DataSources.Tests
{
   /// <summary>A browse result as a provider hands it to the data source: variables and their types.</summary>
   public class BrowseResult : IVariablesAndDataTypes
   {
      public BrowseResult(params IVariable[] variables)
      {
         ToplevelVariables = variables;
      }

      public IEnumerable<IVariable> ToplevelVariables { get; }

      /// <summary>Every type the variables use, those of structure members too.</summary>
      public IEnumerable<IDataType> DataTypes => ToplevelVariables.SelectMany(v => TypesOf(v.Type)).Distinct();

      /// <summary>
      /// Depth first: the type comes first, then the types of its members. A scalar type gives only
      /// itself. For example, Struct("ST", Var("a", Scalar("REAL"))) gives ST, then REAL.
      /// </summary>
      private static IEnumerable<IDataType> TypesOf(IDataType type) => new[] { type }.Concat((type as IStructuredType)?.Members.SelectMany(m => TypesOf(m.Type)) ?? new IDataType[0]);

      public static IVariable Var(string stName, IDataType type, BrowseAccess access) => new BrowsedVariable { Name = stName, Type = type, MaximalAccess = access };

      public static IDataType Scalar(string stName) => new BrowsedType { Name = stName };

      public static IDataType Struct(string stName, params IVariable[] members) => new BrowsedStruct { Name = stName, Members = members };

      private class BrowsedVariable : IVariable
      {
         public string Name { get; set; }
         public IDataType Type { get; set; }
         public BrowseAccess MaximalAccess { get; set; }
         public bool ImplicitlyAdded => false;
      }

      private class BrowsedType : IDataType
      {
         public string Name { get; set; }
         public int Size => 0;
      }

      private class BrowsedStruct : BrowsedType, IStructuredType
      {
         public IEnumerable<IVariable> Members { get; set; }
         /// <summary>
         /// Members is enumerated again on each read, and throws if Members was never set.
         /// </summary>
         public int MemberCount => Members.Count();
      }
   }
}
