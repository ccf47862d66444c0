// Stand-in for the IDE platform's members that the data sources editor (488) uses and no part holds (the host that
// loads the plug-in parts is not rebuilt). Called members only.
using System;
using System.Drawing;
using System.Reflection;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>An archivable object of the sixth contract version (the editor's clipboard data are such objects).</summary>
   [ReleasedInterface]
   public interface IArchivable6 : IArchivable5
   {
   }
}

namespace PELTELOR.ElreVia.Core
{
   public static class DataSourcesEditorMessageCalls
   {
      /// <summary>An error with a details link, as the message service with keys gives it.</summary>
      public static void ErrorWithDetails(this IMessageServiceWithKeys service, string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
      {
         if (service is IMessageServiceWithKeys2 withKeys2)
            withKeys2.ErrorWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments);
         else
            service.Error(stMessage, stMessageKey, messageArguments);
      }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public static class DataSourcesEditorLanguageModelCalls
   {
      /// <summary>The value of a literal by its kind; ok tells whether the literal is of that kind.</summary>
      public static bool GetBoolV(this ILiteralValue literal, out bool ok)
      {
         ok = literal.KindOf == KindOfLiteral.Bool;
         return ok && ((ILiteralValue2)literal).Bool;
      }

      public static double GetFloat(this ILiteralValue literal, out bool ok)
      {
         ok = literal.KindOf == KindOfLiteral.FloatingPoint;
         return ok ? literal.Float : 0.0;
      }

      public static long GetSignedLong(this ILiteralValue literal, out bool ok)
      {
         ok = literal.KindOf == KindOfLiteral.SignedLong;
         return ok ? literal.SignedLong : 0L;
      }

      public static ulong GetUnsignedLong(this ILiteralValue literal, out bool ok)
      {
         ok = literal.KindOf == KindOfLiteral.UnsignedLong;
         return ok ? literal.UnsignedLong : 0UL;
      }

      public static string GetString(this ILiteralValue literal, out bool ok)
      {
         ok = false;
         return literal.GetString(ref ok);
      }

      /// <summary>The typifier of an application's scope, as the language model manager (version 21) creates it.</summary>
      public static IExpressionTypifier CreateTypifier(this ILanguageModelManager manager, Guid guidApplication, int nPosition, bool b1, bool b2)
      {
         return ((ILanguageModelManager21)manager).CreateTypifier(guidApplication, nPosition, b1, b2);
      }
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   public static class DataSourcesEditorPreCompileCalls
   {
      /// <summary>
      /// The evaluation context of an object of another (library) project seen from the primary project: the
      /// stand-in keeps no such cross-project contexts, so there is none.
      /// </summary>
      public static IEvaluationContext CreateContext2(this IPreCompileUtilities5 utilities, int nProjectHandle, int nPrimaryProjectHandle, Guid objectGuid)
      {
         return null;
      }
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   public partial class TreeTableViewNode
   {
      /// <summary>Whether the node is shown: all its parents are expanded.</summary>
      public bool Visible
      {
         get
         {
            for (TreeTableViewNode parent = Parent; parent != null; parent = parent.Parent)
               if (!parent.Expanded)
                  return false;
            return true;
         }
      }
   }

   /// <summary>
   /// The renderer calls the view makes, for a renderer known only by its interface: the renderer's own method of
   /// that name where it has one, else what a plain label renderer does.
   /// </summary>
   public static class TreeTableViewRendererCalls
   {
      internal static bool TryCall(ITreeTableViewRenderer renderer, string stMethod, object[] args, out object result)
      {
         MethodInfo method = renderer.GetType().GetMethod(stMethod, BindingFlags.Instance | BindingFlags.Public);
         result = method?.Invoke(renderer, args);
         return method != null;
      }

      public static void DrawCell(this ITreeTableViewRenderer renderer, TreeTableViewNode node, int nColumnIndex, Graphics g)
      {
         TryCall(renderer, "DrawCell", new object[] { node, nColumnIndex, g }, out object _);
      }

      public static Rectangle GetEditableArea(this ITreeTableViewRenderer renderer, TreeTableViewNode node, int nColumnIndex, Graphics g)
      {
         return TryCall(renderer, "GetEditableArea", new object[] { node, nColumnIndex, g }, out object result) ? (Rectangle)result : node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);
      }

      public static int GetPreferredWidth(this ITreeTableViewRenderer renderer, TreeTableViewNode node, int nColumnIndex, Graphics g)
      {
         return TryCall(renderer, "GetPreferredWidth", new object[] { node, nColumnIndex, g }, out object result) ? (int)result : 0;
      }

      public static string GetStringRepresentation(this ITreeTableViewRenderer renderer, TreeTableViewNode node, int nColumnIndex)
      {
         return TryCall(renderer, "GetStringRepresentation", new object[] { node, nColumnIndex }, out object result) ? (string)result : Convert.ToString(node.CellValues[nColumnIndex]);
      }
   }
}
