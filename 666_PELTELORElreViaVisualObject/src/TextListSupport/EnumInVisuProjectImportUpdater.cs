using System.Collections.Generic;

using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.VisualObject.TextListSupport
{
  /// <summary>
  /// Helpr class to update visualizations after projects were imported to add tls references, if the variable used
  /// in a visu element has an textlist enum type.
  /// </summary>
  class EnumInVisuProjectImportUpdater
  {
    // our list of visus to check
    List<Guid> _lstVisusToCheck = new List<Guid>();
    // id of the project, we import to
    int _nImportingProjectHandle;

    public EnumInVisuProjectImportUpdater(int nImportingProjectHandle)
    {
      _nImportingProjectHandle = nImportingProjectHandle;
    }

    /// <summary>
    /// Adds a visu, which needs to be checked, if we can updat the textlist reference to tl enum, if the type of the visu
    /// element is of an tl enum type or the corresponding visu element has the attribute "AcceptsTextListEnum"
    /// </summary>
    /// <param name="gdVisualization">Guid of the visu</param>
    public void AddVisualization(Guid gdVisualization)
    {
      _lstVisusToCheck.Add(gdVisualization);
    }

    /// <summary>
    /// Exceutes the update for all added visualizations via AddVisualization();
    /// </summary>
    public void ExecuteUpdates()
    {
      // Counts the types converted; the visus are refreshed only when at least one conversion
      // succeeded.
      var iUpdatesMade = 0;

      var textListService = APEnvironment.CreateTextListService();

      foreach (var visuGuid in _lstVisusToCheck)
      {
        IMetaObject meta;
        if ((meta = APEnvironment.ObjectMgr.GetObjectToRead(_nImportingProjectHandle, visuGuid)) != null)
        {
          IVisualObject visu;
          if ((visu = meta.Object as IVisualObject) != null)
          {
            // Without a precompile context no expressions can be resolved, so that visu is
            // skipped.
            var context = APEnvironment.LanguageModelMgr.GetPrecompileContext(visu.ApplicationGuid);
            if (context != null)
            {
              var flatList = new FlatVisualElementWrapper();
              flatList.Initialize(visu.VisualElemList);
              foreach (var visuElem in flatList)
              {
                // visuElem.DescriptionTree vs. visuElem.GetVisualElemDescription().DescriptionTree hint: you need the second when the visu element was copied, but you are interressted in the initial type, not the current state
                var tNodes = visuElem.DescriptionTree?.TypeNodes;
                if (tNodes != null)
                {
                  foreach (var tnode in tNodes)
                  {
                    // Only these three element kinds are checked; their first child node holds the
                    // property nodes that are read.
                    if (tnode.Attributes.HasAttribute("VisuElemsVisuFbElemSimpleTextChanges") ||
                        tnode.Attributes.HasAttribute("ComboBoxIntegerAnalyzeNumVar") ||
                        tnode.Attributes.HasAttribute("VisuElemsWinControlsVisuFbElemTextFieldTextChanges"))
                    {
                      var propertyNode = tnode.GetChild(0);
                      for (int i = 0; i < propertyNode.ChildCount; i++)
                      {
                        var basenode = propertyNode.GetChild(i) as IBasicTypeNode;
                        var bn = basenode;
                        // A property counts only if it is a basic type node with a value and the
                        // AcceptsTextListEnum attribute.
                        if (basenode != null && bn.Value != null && bn.Attributes.HasAttribute("AcceptsTextListEnum"))
                        {
                          // The property value is evaluated as an expression in the visu's
                          // language model context to find its declared type.
                          var info = context.GetExpressionInfo(Utilities.GetLanguageModelContextGuid(context, visu.MetaObject.ObjectGuid), bn.Value.ToString());
                          if (info != null && info.Type != null && info.Type.Class == TypeClass.TlEnum)
                          {
                            // Only types of class TlEnum are offered for conversion, and a
                            // conversion that fails adds nothing to the count.
                            if (textListService.TryConvertToTextListEnumeration(_nImportingProjectHandle, info.Type.ToString()))
                            {
                              iUpdatesMade++;
                            }
                          }
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }

      if (iUpdatesMade > 0)
      {
        // Runs once after all visus, not once per conversion.
        TextListEnumerationHelper.UpdateVisus(TextlistUpdateType.AddTextList, null);
      }
    }
  }
}
