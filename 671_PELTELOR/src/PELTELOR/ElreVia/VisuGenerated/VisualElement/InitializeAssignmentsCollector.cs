/*
 * Collects initialization assignments for a type node tree once, using a TypeNodeCollectorInitOnly
 * built from the create arguments. Initialize must be called first; the first read of
 * InitializeAssignments runs the collection and later reads return the cached array.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuGenerated.Assignments;
using PELTELOR.ElreVia.VisuGenerated.VisualElement.TypeNode;
using APEnvironment = PELTELOR.ElreVia.VisuGenerated.APEnvironment;

namespace PELTELOR.ElreVia.VisuGenerated.VisualElement
{
  [TypeGuid("{26E9EA20-C60C-48e2-911D-9D80F5490348}")]
  public class InitializeAssignmentsCollector : IInitializeAssignmentsCollector
  {
    #region fields
    private TypeNodeCollector _collector;
    private ITypeNodeTree _treeToCheck;    
    private IAssignment[] _assignments;
    #endregion


    #region IInitializeAssignmentsCollector
    public void Initialize(IVisualisationFactoryCreateArguments createArguments, ITypeNodeTree typeNodes)
    {
      if (createArguments == null)
        throw new ArgumentNullException("createArguments");

      if (typeNodes == null)
        throw new ArgumentNullException("typeNodes");
      
      _collector = new TypeNodeCollectorInitOnly(createArguments);
      _treeToCheck = typeNodes;
    }

    public IAssignment[] InitializeAssignments
    {
      get
      {
        if (_assignments == null)
        {
          IUpdateAssignment[] updateAssignments;
          // The update assignments produced alongside are discarded; only the initialization
          // assignments are kept.
          _collector.CollectAssignments(_treeToCheck, 0, out _assignments, out updateAssignments);
          Debug.Assert(_assignments != null);
        }

        return _assignments;
      }
    }
    #endregion
  }
}
