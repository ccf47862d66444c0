using System;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.ProjectInfoObject;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.Breakpoints
{
   internal static partial class InstancePathHelper
   {
      private static readonly Guid GUID_PROJECTINFOOBJECT = new ("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");

      /// <summary>
      /// Strips the resource path from a global instance path ("Config1.Res1.Instance1" -> "Instance1").
      /// Returns null for an empty instance path.
      /// </summary>
      /// <param name="instancePath">String to process</param>
      /// <returns>String after resource deletion</returns>
      internal static string StripResourceFromInstancePathString(string instancePath)
      {
         if (!string.IsNullOrWhiteSpace(instancePath))
         {
            IScanner prsInstPath = APEnvironment.LanguageModelMgr.CreateScanner(instancePath, false, false, false, false);
            prsInstPath.AllowMultipleUnderlines = true;  // see FENVAVEL-23206: CT_VALID_IDENT allows underlines like SAFETY__MODULE
            IToken tokenConfig;
            IToken tokenResource = null;
            // Expects "Ident.Ident." at the start; otherwise the scanner rewinds and only the text
            // after the first token is kept.
            if (prsInstPath.GetNext(out tokenConfig) != TokenType.Ident ||
               prsInstPath.GetNext(out tokenResource) != TokenType.Period ||
               prsInstPath.GetNext(out tokenResource) != TokenType.Ident ||
               prsInstPath.GetNext(out tokenResource) != TokenType.Period)
            {
               prsInstPath.SetPosition(tokenConfig);
               tokenResource = null;
            }

            tokenResource ??= tokenConfig;

            // For "Config1.Res1.Instance1" the last token read is the second period, so
            // "Instance1" remains.
            return instancePath.Substring(tokenResource.PositionOffset + tokenResource.Length);
         }
         return null;
      }

      /// <summary>
      /// The global instance path without its resource path, parsed as an expression; null for an empty path.
      /// </summary>
      internal static IExpression StripResourceFromInstancePath(string instancePath)
      {
         string stPath = StripResourceFromInstancePathString(instancePath);
         return stPath == null ? null : APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder().ParseExpression(stPath);
      }

      /// <summary>
      /// Formats "Title, Version (Company)" from the project's info object, or returns an empty
      /// string when that object is not a project info object.
      /// </summary>
      internal static string GetDisplayName(int nProjectHandle)
      {
         IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, GUID_PROJECTINFOOBJECT);
         System.Diagnostics.Debug.Assert(mo != null);
         IProjectInfoObject? pio = mo.Object as IProjectInfoObject;
         if (pio != null)
         {
            // ELREVIA IED-17334 On solution level, the PrimaryProject is the solution and thus does not provide a title
            // fix: use the display name of the specified project
            return string.Format("{0}, {1} ({2})", pio.GetValue("Title") as string, pio.GetValue("Version") as IVersion, pio.GetValue("Company") as string);
         }
         return string.Empty;
      }

      /// <summary>
      /// Two empty values match; a single empty value never matches.
      /// </summary>
      internal static bool IsLibraryPathMatch(string libraryPath, string projectId)
      {
         bool pathIsEmpty = string.IsNullOrEmpty(libraryPath);
         bool idIsEmpty = string.IsNullOrEmpty(projectId);

         if (pathIsEmpty)
         {
            return idIsEmpty;
         }
         else if (idIsEmpty)
         {
            return false;
         }
         // ELREVIA IED-17334: Library paths are not case sensitive. See MyLMHelper.cs#1825
         return string.Equals(libraryPath, projectId, System.StringComparison.OrdinalIgnoreCase);
      }

      /// <summary>
      /// Returns "Application.InstanceExpr" for a path that leads to a program instance, or an
      /// empty string on rejection or any exception.
      /// </summary>
      internal static string ExtractValidInstancePath(Guid appGuid, string instancePath)
      {
         try
         {
            return UnsafeExtractValidInstancePath(appGuid, instancePath);
         }
         catch
         {
            return string.Empty;
         }
      }

      [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "")]
      private static string UnsafeExtractValidInstancePath(Guid appGuid, string instancePath)
      {
         IExpression? expr = StripResourceFromInstancePath(instancePath);

         if (expr == null)
         {
            return string.Empty;
         }

         string instName = ObjectIdApplication.GetApplicationName(ObjectId.InPrimaryProject(appGuid).As<IApplicationObject>());

         // 6509 : Additional Prevention of Complete Program or POU Instance extraction and Tooltiprules by Functionvarible detection.
         // We do this by walking the variable tree from beginning to end (e.g. 2 == POU instance, then 4 = POU lpVar, 3 = FuncVar)
         // Stop as soon as a program variable is reached; reject it if it carries the Plc flag.
         // Analog approach as in MyLM:  CHelper.GetVariableScope(IExpression expr, CCompilerContext.eVar &places, bool bLast, bool &bError)

         ((PELTELOR.ElreVia.Core.LanguageModel.IExpressionTypifier2)APEnvironment.LanguageModelMgr.CreateTypifier(appGuid)).TypifyExpression(expr);
         ICompileContext comcon = LMHelper.GetCompileContext(appGuid);
         IScope5? globalScope = comcon.CreateGlobalIScope() as IScope5;

         IExpression5? currentExpr = expr as IExpression5;

         ISignature? currentSignature = null;
         bool programReached = false;
         // Walks from the outermost access towards its base until a program-typed variable is
         // found or an expression cannot be unwrapped further.
         while(true)
         {
            var currentVariable = currentExpr?.GetVariable(globalScope);
            if (currentVariable != null)
            {
               currentSignature = TryGetSignatureForType(comcon, currentExpr.Type);
               // A type without a user-defined signature (an elementary member) gives null, and
               // the walk goes on to its base.
               if (currentSignature?.POUType == Operator.Program)
               {
                  if (currentVariable.HasFlag(VarFlag.Plc))
                  {
                     currentSignature = null;
                  }
                  programReached = true;
                  break;
               }
            }

            if (currentExpr is ICompoAccessExpression)
            {
               currentExpr = (currentExpr as ICompoAccessExpression).Left as IExpression5;
            }
            else if (currentExpr is IPoolScopeExpression)
            {
               currentExpr = (currentExpr as IPoolScopeExpression).Base as IExpression5;
            }
            else if (currentExpr is IDeRefAccessExpression)
            {
               currentExpr = (currentExpr as IDeRefAccessExpression).Base as IExpression5;
            }
            else if (currentExpr is IIndexAccessExpression)
            {
               currentExpr = (currentExpr as IIndexAccessExpression).Var as IExpression5;
            }
            else
            {
               // unhandled expression or no expression at all: no further processing
               break;
            }
         }


         // We reached the last left hand side expression at a variable. An rightmost variable expression means no instance access,
         // but only variable/globalvariable/function access: reject
         if (!programReached && currentExpr is IVariableExpression)
         {
            currentSignature = null;
         }

         if (currentSignature != null && currentExpr != null)
         {
            return $"{instName}.{currentExpr.ToString()}";
         }
         else
         {
            return string.Empty;
         }
      }

      private static ISignature? TryGetSignatureForType(ICompileContext comcon, IType type)
      {
         if (type is IUserdefType utype)
         {
            return comcon.GetSignatureById(utype.SignatureId);
         }
         return null;
      }

   }
}
