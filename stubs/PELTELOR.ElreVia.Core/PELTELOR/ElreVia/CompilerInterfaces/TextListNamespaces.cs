// Platform namespaces that part 653 (text-list object) names in using lines, with no type of them used.
// A namespace only exists in an assembly through a public type, so each holds this one note class
// (named for 653, so that another part's note class in the same namespace does not clash).

namespace PELTELOR.ElreVia.CompilerInterfaces
{
   /// <summary>The platform compiler interfaces namespace.</summary>
   public static class TextListNamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.UserManagement
{
   /// <summary>The platform user management namespace.</summary>
   public static class TextListNamespaceDoc { }
}

namespace PELTELOR.ElreVia.OptionStorageWin
{
   /// <summary>The platform option storage (Windows) namespace.</summary>
   public static class TextListNamespaceDoc { }
}

namespace PELTELOR.ElreVia.OnlineWin
{
   /// <summary>The platform online (Windows) namespace.</summary>
   public static class TextListNamespaceDoc { }
}

namespace PELTELOR.ElreVia.NavigatorControl.NavigatorControlObjects
{
   /// <summary>The platform navigator control objects namespace.</summary>
   public static class TextListNamespaceDoc { }
}

namespace PELTELOR.ElreVia.MessageServiceUi
{
   /// <summary>The platform message service UI namespace.</summary>
   public static class TextListNamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Libraries.Online
{
   /// <summary>The platform online libraries namespace.</summary>
   public static class TextListNamespaceDoc { }
}

namespace PELTELOR.ElreVia.Controls.Forms
{
   /// <summary>The platform forms namespace.</summary>
   public static class TextListNamespaceDoc { }
}

namespace PELTELOR.ElreVia.EngineWin
{
   /// <summary>The platform engine (Windows) namespace.</summary>
   public static class TextListNamespaceDoc { }
}

namespace PELTELOR.ElreVia.CodeAnalysis.CodeAnalyser
{
   /// <summary>The platform code analyser namespace.</summary>
   public static class TextListNamespaceDoc { }
}
