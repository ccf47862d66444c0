using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions
{
  // The table's language model context (its scope for constant expressions), moved here unchanged from
  // TableComplexElementCall.cs: the two-dimensional array analyzer uses it too.
  public partial class TableComplexElementCall
  {
    #region Get LanguageModel context

    internal static LanguageModelContext GetLanguageModelContext(Guid appGuid, IMetaObjectStub mosVisu)
    {
      Debug.Assert(mosVisu != null);

      var cci = DerivePrecompileContextInfo(mosVisu);
      if (cci != null)
      {
        // The visualisation's own signature is used if it exists; otherwise the last signature in
        // the precompile context is used as scope.
        if (cci.Item1.GetSignature(mosVisu.ObjectGuid) != null)
        {
          return new LanguageModelContext(cci.Item2, appGuid, mosVisu.ObjectGuid);
        }
        else
        {
          ISignature[] allSignatures = cci.Item1.AllSignatures;
          if (allSignatures != null && allSignatures.Length > 0)
          {
            return new LanguageModelContext(cci.Item2, appGuid, allSignatures[allSignatures.Length - 1].ObjectGuid);
          }
        }
      }

      // The fallback is used when no precompile context applies or it has no signatures.
      return new LanguageModelContext(mosVisu.ProjectHandle, appGuid, mosVisu.ObjectGuid);

    }

    /// <summary>
    /// Derives the precompile context for the given visualisation meta object.
    /// </summary>
    /// <param name="mosVisu">The visualisation meta object to derive the context for.</param>
    /// <returns>A tuple containing: 
    /// 1.) The derived precompile context (may be null if none exists)
    /// 2.) The project handle where the visualisation should live in the scope of</returns>
    private static Tuple<IPreCompileContext, int> DerivePrecompileContextInfo(IMetaObjectStub mosVisu)
    {
      IProject prjContaining = APEnvironment.Engine.Projects.GetProjectByHandle(mosVisu.ProjectHandle);
      // Primary or primary virtual project + parent is library --> check library's (virtual) parent library precompile context
      if (APEnvironment.Engine.Projects.PrimaryProject != null
        && mosVisu.ProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle
        && prjContaining != null)
      {
        IPreCompileContext libraryPreCompileContext = APEnvironment.LanguageModelMgr.GetLibraryPrecompileContext(prjContaining.Id);
        if (libraryPreCompileContext != null)
        {
          return new Tuple<IPreCompileContext, int>(libraryPreCompileContext, mosVisu.ProjectHandle);
        }
      }
      return new Tuple<IPreCompileContext, int>(APEnvironment.LanguageModelMgr.GetPrecompileContext(mosVisu.ParentObjectGuid), mosVisu.ProjectHandle);
    }

    #endregion
  }
}
