namespace AlleTro.Visu_Adaption
{
    using PELTELOR.ElreVia.VisualElem;
    using PELTELOR.ElreVia.VisualObject;
    using System.Collections.Generic;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using System;
    using System.Linq;

    /// <summary>
    /// Pairs a visualization name with the module FB reference written into its frame slot.
    /// </summary>
    class VisualFrameReference
    {
        #region Fields

        private string _ref;
        private string _stVisuName;

        #endregion

        #region Constructors

        internal VisualFrameReference(string stVisuName, string stRef)
        {
            _stVisuName = stVisuName;
            _ref = stRef;
        }

        #endregion

        #region Properties

        public string ReferencedVisualization { get { return _ref; } }
        public string Visualization { get { return _stVisuName; } }


        #endregion

        #region Methods

        /// <summary>
        /// Equality compares only ReferencedVisualization, and the comparison is case-sensitive.
        /// </summary>
#if ALLETRO_VISU // IVisualFrameReference's members are the element model's (662), being joined with 164
        public bool Equals(IVisualFrameReference other)
        {
            if (other == null)
            {
                return false;
            }

            // Always true for a non-null argument, because other is already typed as the
            // interface.
            if (typeof(IVisualFrameReference).IsAssignableFrom(other.GetType()))
            {
                if (other.ReferencedVisualization.Equals(ReferencedVisualization))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
#endif

        #endregion

    }


#if ALLETRO_VISU // the visual object (IVisualObject, 164) and the element model it holds are in no built project yet
    static class VisuHandler
    {
        #region Methods

        /// <summary>
        /// Add a visu element to main visu
        /// </summary>
        internal static void AddElementToVisu(IVisualObject vo, List<VisualFrameReference> visualizations)
        {
            if (vo == null)
            {
                throw new ArgumentNullException("vo == null");
            }

            if (visualizations == null)
            {
                // A null list is treated as empty. The frame then gets an empty
                // contained-visualization set.
                visualizations = new List<VisualFrameReference>();
            }

            int projectHandle = vo.MetaObject.ProjectHandle;
            var application = AlleTroHelper.GetApplication(projectHandle, vo.MetaObject.ObjectGuid);
            foreach (IVisualElem visuElement in vo.VisualElemList)
            {
                if (visuElement.IsFrame)
                {
                    if (visuElement.InstanceName == "fraModuleFrames")
                    {
                        var arrayVal = visualizations.Select(x => x.Visualization).ToList();
                        int iCount = 0;
                        foreach (var visu in visualizations)
                        {
                            // Slots are indexed by list position, e.g. the third entry goes to
                            // "m_References.pReferences.[2]". A slot that does not exist is
                            // skipped silently.
                            string stRef = "m_References.pReferences.[" + iCount.ToString() + "]";
                            var refElement = ((IVisualElem8)visuElement).GetVisualElemMember(stRef);
                            if (refElement != null)
                            {
                                IVisualizationNode vn = (IVisualizationNode)refElement.Value;
                                vn.ReferencedVisualization = visu.Visualization;
                            }
                            iCount++;
                        }
                        var info5 = (IVisualFrameInfo5)((IVisualFrameInfo3)visuElement.FrameInformation);
                        // Setting the contained visualizations after the slots is expected to
                        // create or refresh the ModuleFB members read in the second pass.
                        info5.SetContainedVisualizations(arrayVal.ToArray(), projectHandle, application.ObjectGuid);

                        iCount = 0;
                        foreach (var visu in visualizations)
                        {
                            string stRefModule = "m_References.pReferences.[" + iCount.ToString() + "].ModuleFB";
                            var refModule = ((IVisualElem8)visuElement).GetVisualElemMember(stRefModule, true, visu.ReferencedVisualization);
                            if (refModule != null)
                            {
                                refModule.Value = visu.ReferencedVisualization;
                            }
                            iCount++;
                        }
                    }
                }
            }

            // Open editors are reloaded so that they show the modified frame instead of stale
            // content.
            ReloadVisualEditors(vo.MetaObject);
        }

        internal static void ReloadVisualEditors(IMetaObject metaObject)
        {
            IEditor[] editors = APEnvironment.Engine.EditorManager.GetEditors(metaObject.ProjectHandle, metaObject.ObjectGuid);
            if (editors != null && editors.Length > 0)
            {
                foreach (IEditor editor in editors)
                {
                    editor.Reload();
                }
            }
        }

        #endregion
    }
#endif
}
