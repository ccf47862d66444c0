/*
 * Warns when a type node whose EditorType is one of three image editor types refers to a static
 * image that cannot be resolved. Check filters by compiler version, EditorType attribute and node
 * kind, then asks StaticImageCheckUtils whether a warning is due in the context of the visual
 * object itself. For a value that starts with "__VisualizationStyle.", it checks a second time
 * against the visu manager and warns only if that check also asks for it. Check relies on the
 * eight-argument Init having run first, because only that overload stores the meta object, project
 * handle and visu manager.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualObject
{
    internal class UnresolvedStaticImageIDConstraintChecker : BaseConstraintChecker, IVisualConstraintChecker3, IVisualConstraintChecker2, IVisualConstraintChecker
    {
        private IVisualErrorHandler _errorHandler;
        private Guid _gdVisuManager;
        private int _nProjectHandle;
        private IMetaObject _metaObject;

        public override void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler)
        {
            _errorHandler = errorHandler;
        }

        public override bool CheckOnlyElement()
        {
            // Returning false means Check is called for each type node.
            return false;
        }

        public override void Check(ITypeNode node, IVisualElem elem, int iElemIndexOrID)
        {
            if (CompilerVersions.LT_V35_8)
            {
                return;
            }
            if (!node.Attributes.HasAttribute("EditorType"))
            {
                return;
            }
            // Only the "Image", "ImageWithDefaultValue" and "ImageConstantOrVariable" editor types
            // go on to be checked. Any other value returns.
            if (node.Attributes.GetAttributeValue("EditorType") != "Image" && //ELREVIA makes difference between these two editor types
                node.Attributes.GetAttributeValue("EditorType") != "ImageWithDefaultValue" && 
                node.Attributes.GetAttributeValue("EditorType") != "ImageConstantOrVariable")
            {
                return;
            }
            // Only a basic type node carries the Value read below; any other node kind is skipped.
            IBasicTypeNode cvUsed = node as IBasicTypeNode;
            if(cvUsed == null)
            {
                return;
            }

            IImagePoolSearcher2 imagePoolSearcher = APEnvironment.CreateImagePoolSearcher();
            // The cast requires Value to be a string; any other boxed type throws
            // InvalidCastException.
            string sRes = (string) cvUsed.Value;

            //check if it is a static image reference, 
            //if that is the case, then check if the referenced resource is existing
            if (global::VisuUtilities.StaticImageCheckUtils.ShouldAddWarning(_metaObject.ProjectHandle, _metaObject.ObjectGuid, cvUsed, imagePoolSearcher))
            {
                // For a style-prefixed reference, both checks must ask for a warning. A
                // "__VisualizationStyle." name that fails in the object's context but resolves
                // under the visu manager produces no warning.
                bool bDefaultStyle = sRes.StartsWith("__VisualizationStyle.");
                if(bDefaultStyle && global::VisuUtilities.StaticImageCheckUtils.ShouldAddWarning(_nProjectHandle, _gdVisuManager, cvUsed, imagePoolSearcher))
                {
                    _errorHandler.AddError(VisualErrorSeverity.Warning,
                        Strings.Warning_ConstraintChecker_UnresolvedStaticImageId, GetSourcePosition(iElemIndexOrID, cvUsed));
                    return;
                }
                // For any other reference, the first check alone decides.
                if(!bDefaultStyle)
                {
                    _errorHandler.AddError(VisualErrorSeverity.Warning,
                        Strings.Warning_ConstraintChecker_UnresolvedStaticImageId, GetSourcePosition(iElemIndexOrID, cvUsed));
                }
            }
        }

        public void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler, IVisualConstraintCheckerCache constraintCheckerCache, IMetaObject metaObject, IVisualizationStyle activeStyle)
        {
            // This overload stores only the error handler and leaves the context fields Check
            // needs unset.
            _errorHandler = errorHandler;
        }

        public void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler, IVisualConstraintCheckerCache constraintCheckerCache, IMetaObject metaObject,
            IVisualizationStyle activeStyle, int nProjectHandle, Guid gdApplication, Guid gdVisuManager)
        {
            _errorHandler = errorHandler;
            _gdVisuManager = gdVisuManager;
            _nProjectHandle = nProjectHandle;
            _metaObject = metaObject;
        }
    }
}
