/*
 * Determines what a visualization editor may offer for one object: which elements and element
 * members are supported, polygon and polyline point limits, colors, display size and fonts.
 * Initialize must run before any query, either through the two-argument constructor or by a direct
 * call. If the environment supplies editor restriction providers, Initialize only initializes them
 * and returns, so later queries are answered mainly by the active providers. Otherwise the object
 * may be redirected to a visualization manager of the primary project, and settings are built from
 * the identification of the parent device. The Remove methods prune element lists and nested
 * element trees using the two IsSupported checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Collections;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messaging;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.DeviceObject;


namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    [TypeGuid("{53494E0C-D7F0-4C55-98DF-D4005C12C4D8}")]
    public class TargetVisuLight : ITargetVisuLight2
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public TargetVisuLight()
        {
        }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nProjectHandle">Project handle</param>
        /// <param name="objectGuid">object guid</param>
        public TargetVisuLight(int nProjectHandle, System.Guid objectGuid)
        {
            // The parameterless constructor skips this step, so its callers must call Initialize
            // themselves.
            Initialize(nProjectHandle, objectGuid);
        }


        #region ITargetVisuLight2 members

        /// <summary>
        /// This field and the next start as the given object but may be replaced by a visualization
        /// manager found in Initialize.
        /// </summary>
        private int             _nProjectHandle;
        private System.Guid     _objectGuid = System.Guid.Empty;
        /// <summary>
        /// Null until Initialize finds a parent device object, and never built when restriction
        /// providers exist; every query null-checks it.
        /// </summary>
        private VisualizationTargetsettings _vts;
        /// <summary>
        /// Set only on the temporary instances Initialize creates to probe visualization managers,
        /// so those instances skip the manager search instead of recursing into it.
        /// </summary>
        private bool            _bNested;




        /// <summary>
        /// Initializes the restriction providers or the target settings for the given object.
        /// </summary>
        /// <param name="nProjectHandle">Project handle</param>
        /// <param name="objectGuid">object guid</param>
        public void Initialize(int nProjectHandle, System.Guid objectGuid)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid     = objectGuid;
            // Providers are fetched again on each Initialize call and replace any earlier set.
            _allEditorRestrictionProvider = APEnvironment.CreateVisualEditorRestriction();
            if (_allEditorRestrictionProvider != null && _allEditorRestrictionProvider.Count() > 0 )
            {
                foreach (IVisualEditorRestrictionProvider prov in _allEditorRestrictionProvider)
                {                        
                    prov.Initialize(nProjectHandle, objectGuid);
                }
                // With providers present the device settings are not built, so queries that read
                // only the settings return their defaults.
                return;
            }

            
            // If the object is a top level visualization manager -> search all visualization managers of the primary project
            if (!_bNested && objectGuid != System.Guid.Empty &&
                APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid) &&
                APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid).ParentObjectGuid == System.Guid.Empty &&
                (APEnvironment.Engine.Projects.PrimaryProject != null) )
            {
                // The search runs in the primary project, which may differ from the project handle
                // passed in.
                ICollection<IMetaObjectStub> visuMgrList        = Utilities.FindAllVisualizationManagers(APEnvironment.Engine.Projects.PrimaryProject.Handle);
                int                          iNumberVisuMgr     = visuMgrList.Count;
                // With exactly one manager the object is redirected to it; with zero managers the
                // given object is kept.
                if ( iNumberVisuMgr==1 ) 
                {
                    foreach (IMetaObjectStub visuMgr in visuMgrList)
                    {
                        _nProjectHandle = visuMgr.ProjectHandle;
                        _objectGuid     = visuMgr.ObjectGuid;
                    }
                }
                else if (iNumberVisuMgr>1 )
                {
                    // more than one visu manager: take the last one if all of them are TargetVisuLight
                    bool                    isAllTargetVisuLight = true;
                    TargetVisuLight         targetVisu = null;
                    IMetaObjectStub         targetVisuManager = null;
                    // Each manager is probed by a nested instance, and targetVisuManager ends as
                    // the last one enumerated. Example: three managers that are all
                    // TargetVisuLight redirect to the third; if any one is not, the given object
                    // is kept.
                    foreach (IMetaObjectStub visuMgr in visuMgrList)
                    {
                        targetVisuManager   = visuMgr;
                        targetVisu          = new TargetVisuLight();
                        targetVisu._bNested = true;
                        targetVisu.Initialize(visuMgr.ProjectHandle, visuMgr.ObjectGuid);
                        isAllTargetVisuLight = isAllTargetVisuLight && targetVisu.IsTargetVisuLight();
                    }
                    if (isAllTargetVisuLight && targetVisuManager != null)
                    {
                        _nProjectHandle = targetVisuManager.ProjectHandle;
                        _objectGuid = targetVisuManager.ObjectGuid;
                    }
                }
            }

            // get device identification from the device object the visu manager belongs to
            IDeviceObject   devObj  = null;
            // Any exception while resolving the parent device is swallowed and leaves devObj null.
            try
            {
                if (APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, _objectGuid))
                {
                    devObj = Utilities.GetParentDeviceObject(_nProjectHandle, _objectGuid);
                }
            }
            catch(System.Exception)
            {}
            
            // Without a device object the settings keep their previous value, which is null on
            // first initialization.
            if (devObj == null)
                return;
            IDeviceIdentification deviceIdentification = devObj.DeviceIdentification;
            // The non-simulation identification is preferred when the device exposes it, so
            // settings reflect the real target and not a simulation device.
            IDeviceObject5 dev5 = devObj as IDeviceObject5; // use the identification without simulation device
            if (dev5 != null)
                deviceIdentification = dev5.DeviceIdentificationNoSimulation;
            
            _vts = new VisualizationTargetsettings(deviceIdentification);
        }



        /// <summary>
        /// Is the target a TargetVisuLight device
        /// </summary>
        public bool IsTargetVisuLight()
        {
            // The providers are combined with OR: one active provider is enough to return true,
            // and the device settings are not consulted.
            if (HasRestrictionProvider)
            {
                bool targetVisuLight = false;
                foreach (IVisualEditorRestrictionProvider prov in _allEditorRestrictionProvider)
                {                        
                    targetVisuLight = targetVisuLight || prov.Active;
                }
                return targetVisuLight;
            }




            // No device settings were built, so the target is treated as not restricted.
            if (_vts == null) 
            {
                return false;
            }

            return _vts.TargetVisuLight;
        }



        /// <summary>
        /// Uses the same OR over provider activity as IsTargetVisuLight, but returns false when
        /// there are no providers instead of reading the device settings.
        /// </summary>
        public bool ActiveRestrictionProvider
        {
            get
            {
                if (HasRestrictionProvider)
                {
                    bool targetVisuLight = false;
                    foreach (IVisualEditorRestrictionProvider prov in _allEditorRestrictionProvider)
                    {
                        targetVisuLight = targetVisuLight || prov.Active;
                    }
                    return targetVisuLight;
                }

                return false;
            }
        }

        /// <summary>
        /// Removes the nested visuLight limitations.
        /// </summary>
        /// <param name="elem">The element.</param>
        public void RemoveNestedVisuLightLimitations(IVisualElem5 elem)
        {
            // Callers check NestedElements for null before calling.
            if (elem.NestedElements.Length > 0)
            {
                // A new array is built instead of removing in place; an unsupported nested element
                // is dropped together with its whole subtree.
                List<IVisualElem> newNested = new List<IVisualElem>();
                foreach (IVisualElem nested in elem.NestedElements)
                {
                    string elemName = TargetVisuLightHelper.GetElementNameHelp(nested);
                    if (IsSupportedElement(elemName))
                    {
                        newNested.Add(nested);
                        if (nested is IVisualElem5)
                        {
                            IVisualElemMemberList foundList = ((IVisualElem5)nested).MemberList;

                            // Iterating backwards means a removal only shifts entries that were
                            // already visited.
                            for (int j = foundList.Count - 1; j >= 0; j--)
                            {
                                IVisualElemMember mem = foundList[j];
                                if (!IsSupportedElementMember(nested, mem.Id, false))
                                {
                                    foundList.Remove(mem);
                                }
                            }

                            // Recursion continues down the tree, one level for each nesting depth.
                            if (((IVisualElem5)nested).NestedElements != null && ((IVisualElem5)nested).NestedElements.Length > 0)
                            {
                                RemoveNestedVisuLightLimitations((IVisualElem5)nested);
                            }
                        }
                    }
                }
                // Written back so the element keeps only the supported children.
                elem.NestedElements = newNested.ToArray();
            }
        }


        /// <summary>
        /// Removes the unsupported elements and element members.
        /// </summary>
        /// <param name="velToModify">The element list.</param>
        public void RemoveTargetVisuLightLimitations(IVisualElemList velToModify)
        {
            // The list is modified while it is indexed, so the count is re-read on each pass.
            for (int i = 0; i < velToModify.Count; i++)
            {
                IVisualElem foundElement = velToModify[i];
                string elemName = TargetVisuLightHelper.GetElementNameHelp(foundElement);

                if (!IsSupportedElement(elemName))
                {
                    velToModify.Remove(foundElement);
                    // Stepping back keeps the next element from being skipped. Example: removing
                    // index 2 moves the former index 3 into slot 2, and i-- followed by i++ visits
                    // slot 2 again.
                    i--;
                }
                else if (foundElement is IVisualElem5)
                {
                    IVisualElemMemberList foundList = ((IVisualElem5)foundElement).MemberList;

                    // Backwards for the same reason as in RemoveNestedVisuLightLimitations.
                    for (int j = foundList.Count - 1; j >= 0; j--)
                    {
                        IVisualElemMember mem = foundList[j];
                        if (!IsSupportedElementMember(foundElement, mem.Id, false))
                        {
                            foundList.Remove(mem);
                        }
                    }

                    if (((IVisualElem5)foundElement).NestedElements != null && ((IVisualElem5)foundElement).NestedElements.Length > 0)
                    {
                        RemoveNestedVisuLightLimitations((IVisualElem5)foundElement);
                    }
                }
            }
        }


        /// <summary>
        /// Is the element member supported?
        /// </summary>
        public bool IsSupportedElementMember(IVisualElem elem, long Id, bool bForPropertyView)
        {
            // Active providers are combined with AND and inactive ones are ignored; if none is
            // active the member counts as supported. The device settings are used only when no
            // providers exist at all.
            if (HasRestrictionProvider)
            {
                bool isSupportedElement = true;
                foreach (IVisualEditorRestrictionProvider prov in _allEditorRestrictionProvider)
                {
                    if (prov.Active)
                    {
                        isSupportedElement = isSupportedElement && prov.IsSupportedElementMember( elem,  Id,  bForPropertyView);
                    }
                }
                return isSupportedElement;
            }
            // Stays null when no settings were built, and the helper receives that null.
            Hashtable notSupportedProps = null;
            if (_vts != null)
            {
                notSupportedProps = _vts.NotSupportedElementProperties;
            }
            return TargetVisuLightHelper.IsSupportedTargetVisuLightElementMember(elem, Id, bForPropertyView, notSupportedProps);
        }
        
        /// <summary>
        /// Is the element supported?
        /// </summary>
        /// <param name="stElementName">Name of the element</param>
        public bool IsSupportedElement(string stElementName)
        {
            // Same AND rule as IsSupportedElementMember: if no provider is active, every element
            // name is accepted.
            if (HasRestrictionProvider)
            {
                bool isSupportedElement = true;
                foreach (IVisualEditorRestrictionProvider prov in _allEditorRestrictionProvider)
                {
                    if (prov.Active)
                    {
                        isSupportedElement = isSupportedElement && prov.IsSupportedElement(stElementName);
                    }
                }
                return isSupportedElement;
            }
            // Without providers the decision rests on the element name alone and does not use the
            // device settings.
            return TargetVisuLightHelper.IsSupportedTargetVisuLightElement(stElementName);
        }


        /// <summary>
        /// Returns the the maximum number of polygon and polyline points.
        /// </summary>
        /// <param name="iMaxNumOfPolygonPoints">Max. number of polygon points</param>
        /// <param name="iMaxNumOfPolylinePoints">Max. number of polyline points</param>
        public void MaxNumOfPolygonPolylinePoints(ref int iMaxNumOfPolygonPoints, ref int iMaxNumOfPolylinePoints)
        {
            // -1 is the result when no settings exist, which includes the case where restriction
            // providers are present.
            iMaxNumOfPolygonPoints   = -1;
            iMaxNumOfPolylinePoints  = -1;
            if (_vts == null)
            {
                return;
            }
            iMaxNumOfPolygonPoints  = _vts.MaxNumOfPolygonPoints;
            iMaxNumOfPolylinePoints = _vts.MaxNumOfPolylinePoints;
        }



        /// <summary>
        /// Returns the Colors for editor according to target
        /// </summary>
        public IVisualTargetColors GetTargetColors()
        {
            // The first active provider with non-null colors wins; if none has colors, the device
            // settings are used.
            if (HasRestrictionProvider)
            {
                foreach (IVisualEditorRestrictionProvider prov in _allEditorRestrictionProvider)
                {
                    if (prov.Active)
                    {
                        IVisualTargetColors tgtColors = prov.TargetColors;

                        if (tgtColors != null)
                        {
                            return tgtColors;
                        }
                    }
                }
            }

            if (_vts == null)
            {
                return null;
            }

            return _vts.TargetColors;
        }


        /// <summary>
        /// Returns screen dimensions for the target system
        /// </summary>
        internal Size GetDisplaySize()
        {
            // The first active provider decides even if its size is empty; later providers and the
            // device settings are not consulted.
            if (HasRestrictionProvider)
            {
                foreach (IVisualEditorRestrictionProvider prov in _allEditorRestrictionProvider)
                {
                    if (prov.Active)
                    {
                        return prov.DisplaySize;
                    }
                }
            }

            if (_vts == null)
            {
                // Size.Empty is 0 by 0.
                return Size.Empty;
            }

            return _vts.TargetDisplaySize;
        }


        /// <summary>
        /// Property form of GetDisplaySize with the same provider-then-settings order.
        /// </summary>
        public System.Drawing.Size DisplaySize
        {
            get
            {
                return GetDisplaySize();
            }
        }


        /// <summary>
        /// Returns TargetFonts Object
        /// </summary>
        public IVisualTargetFonts TargetFonts
        {
            get
            {

                // Fonts come only from active providers, first non-null wins; the device settings
                // are never consulted here.
                if (HasRestrictionProvider)
                {
                    foreach (IVisualEditorRestrictionProvider prov in _allEditorRestrictionProvider)
                    {
                        if (prov.Active)
                        {
                            IVisualTargetFonts tgtFonts = prov.TargetFonts;

                            if (tgtFonts != null)
                            {
                                return tgtFonts;
                            }
                        }
                    }
                }

               
                // Null whenever no active provider supplies fonts, including when there are no
                // providers.
                return null;
            }
        }
        #endregion

        #region IVisualEditorRestrictionProvider
        /// <summary>
        /// All VisualEditorRestrictionProviders
        /// </summary>
        IEnumerable<IVisualEditorRestrictionProvider> _allEditorRestrictionProvider;


        /// <summary>
        /// Count() enumerates the sequence on each access, and callers then enumerate it again.
        /// </summary>
        private bool HasRestrictionProvider 
        {
            get { return _allEditorRestrictionProvider != null && _allEditorRestrictionProvider.Count() > 0; }
        }

        #endregion


    }
}
