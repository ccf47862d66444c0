// Stand-in for the IDE platform's object model (the host that loads the plug-in parts is not rebuilt):
// the members that the PLC designer utilities plug-in (part 630) calls. The object manager's MetaObject holds them.

namespace PELTELOR.ElreVia.Core.Objects
{
   public partial interface IMetaObject
   {
      /// <summary>The properties attached to the object.</summary>
      IObjectProperty[] Properties { get; }
   }
}
