// Stand-in for host pieces the EtherCAT editor (035) names: the type information's value ranges of a type
// class, and the object manager's exception for an object another user or editor holds.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   [ReleasedInterface]
   public interface ITypeInfo3 : ITypeInfo2
   {
      /// <summary>The largest and the smallest value of the type class.</summary>
      decimal GetTypeRangeHigh(TypeClass typeClass);

      decimal GetTypeRangeLow(TypeClass typeClass);
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>The object cannot be opened for writing: it is in use.</summary>
   public partial class ObjectAlreadyInUseException : Exception
   {
      public ObjectAlreadyInUseException(string stMessage) : base(stMessage) { }
   }
}
