/*
 * Checks each visual element against the target device's lists of available, additionally
 * available, not available and inverse element types, and against several layout rules, reporting
 * through the error handler. Init reads pipe-separated type lists from the target constraint
 * provider into hashtables used as sets. The eight-argument Init first records the project,
 * application and visu manager context and whether target visu light applies. Check resolves a
 * type name, decides whether that type is unsupported, and checks fixed-scale images and text on
 * degenerate rectangles. It applies the target visu light rules, and reports an unsupported type
 * only when the checked object lies in the call tree of the target start visu. Without a provider
 * all lists are null and Check reports nothing.
 */
namespace PELTELOR.ElreVia.VisualObject
{
    using System;
    using System.Collections;
    using System.Drawing;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.VisualElem;
    using PELTELOR.ElreVia.VisualStyles;
    using PELTELOR.ElreVia.VisualObject.CodeGeneration;

    /// <summary>
    /// IVisualConstraintChecker implementation for checking the abilities of targets.
    /// </summary>
    internal class VisualElementTypeChecker : BaseConstraintChecker, IVisualConstraintChecker3
    {
        #region fields

        /// <summary>
        /// The available elements.
        /// </summary>
        /// <c>htAvailableElements</c>.
        private Hashtable _htAvailableElements;

        /// <summary>
        /// The additional available elements.
        /// </summary>
        /// <c>htAdditionalAvailableElements</c>.
        private Hashtable _htAdditionalAvailableElements;

        /// <summary>
        /// The not available elements.
        /// </summary>
        /// <c>htNotAvailableElements</c>.
        private Hashtable _htNotAvailableElements;

        /// <summary>
        /// The inverse available elements.
        /// </summary>
        /// <c>htInverseAvailableElements</c>.
        private Hashtable _htInverseAvailableElements;

        /// <summary>
        /// The error handler.
        /// </summary>
        /// <c>errorHandler</c>.
        private IVisualErrorHandler _errorHandler;

        /// <summary>
        /// The meta object.
        /// </summary>
        /// <c>metaObject</c>.
        private IMetaObject _metaObject;

        /// <summary>
        /// Attribute gets the information if the Visu is a TargetVisuLightApplication.
        /// </summary>
        /// <c>bTargetVisuLight</c>.
        private bool _bTargetVisuLight;

        /// <summary>
        /// Set only by the eight-argument Init. With the five-argument defaults, the
        /// unsupported-type error is never raised, because that gate in Check needs non-empty
        /// application and visu manager guids.
        /// </summary>
        private int _nProjectHandle;
        private System.Guid _gdApplication;
        private System.Guid _gdVisuManager;

        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="VisualElementTypeChecker"/> class.
        /// </summary>
        public VisualElementTypeChecker()
        {
        }

        #endregion

        #region interface implementations: BaseConstraintChecker

        /// <summary>
        /// Each list is split on '|', for example "Button|Lamp" gives the keys Button and Lamp. A
        /// name repeated in one list makes Hashtable.Add throw, and an empty segment such as "A||B"
        /// adds an empty key.
        /// </summary>
        public override void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler)
        {
            IAvailableTargetConstraintsProvider2 provider = FindTargetConstraintProvider(targetProviders);
            if (provider != null)
            {
                string sNotAvailableElements = provider.NotAvailableTargetVisualElements;
                string sAvailableElements = provider.AvailableTargetVisualElements;
                string sInverseAvailableElements = string.Empty;
                // The inverse list comes only from an IAvailableTargetConstraintsProvider3;
                // otherwise it stays empty.
                if (provider is IAvailableTargetConstraintsProvider3)
                {
                    sInverseAvailableElements = ((IAvailableTargetConstraintsProvider3)provider).InverseAvailableTargetVisualElements;
                }

                _htAvailableElements = new Hashtable();
                _htAdditionalAvailableElements = new Hashtable();
                _htNotAvailableElements = new Hashtable();
                _htInverseAvailableElements = new Hashtable();

                if (!string.IsNullOrEmpty(sNotAvailableElements))
                {
                    string[] arrNotAvailSplit = sNotAvailableElements.Split('|');
                    foreach (string sElement in arrNotAvailSplit)
                    {
                        _htNotAvailableElements.Add(sElement, null);
                    }
                }
                if (!string.IsNullOrEmpty(sAvailableElements))
                {
                    string[] arrAvailSplit = sAvailableElements.Split('|');
                    foreach (string sElement in arrAvailSplit)
                    {
                        _htAvailableElements.Add(sElement, null);
                    }
                }

                // The additional list comes only from an IAvailableTargetConstraintsProvider7;
                // otherwise that set stays empty.
                IAvailableTargetConstraintsProvider7 provider7 = provider as IAvailableTargetConstraintsProvider7;
                if (provider7 != null)
                {
                    string sAdditionalAvailableElements = provider7.AdditionalAvailableTargetVisualElements;
                    if (!string.IsNullOrEmpty(sAdditionalAvailableElements))
                    {
                        string[] arrAdditionalAvailSplit = sAdditionalAvailableElements.Split('|');
                        foreach (string sElement in arrAdditionalAvailSplit)
                        {
                            _htAdditionalAvailableElements.Add(sElement, null);
                        }
                    }
                }

                if (!string.IsNullOrEmpty(sInverseAvailableElements))
                {
                    string[] arrInverseAvailSplit = sInverseAvailableElements.Split('|');
                    foreach (string sElement in arrInverseAvailSplit)
                    {
                        _htInverseAvailableElements.Add(sElement, null);
                    }
                }
            }
            else
            {
                // Null tables make Check skip every rule, including the image and text rules.
                _htAvailableElements = null;
                _htAdditionalAvailableElements = null;
                _htNotAvailableElements = null;
                _htInverseAvailableElements = null;
            }

            // Stored even without a provider, although Check then reports nothing.
            _errorHandler = errorHandler;
        }

        public override bool CheckOnlyElement()
        {
            return true;
        }

        /// <summary>
        /// Check if every element of the AvailableElements Hashtable
        /// is also contained in the InverseAvailableElements Hashtable.
        /// </summary>
        /// <returns>True if every available element is also an inverse available element,
        /// otherwise false.</returns>
        private bool HasOnlyInverseElements()
        {
            // Example: with available {A, B} and inverse {A, B, C} the result is true; with
            // available {A, D} it is false at D. An empty available set gives true, but Check only
            // calls this when the set is non-empty.
            foreach (string sInverseAvailableElement in _htAvailableElements.Keys)
            {
                if (!_htInverseAvailableElements.ContainsKey(sInverseAvailableElement))
                {
                    return false;
                }
            }
            return true;
        }

        public override void Check(ITypeNode node, IVisualElem elem, int iElemIndexOrID)
        {
            // The inverse set is not tested for null, since Init creates or clears it together
            // with these three.
            if (_htAvailableElements != null && _htAdditionalAvailableElements != null && _htNotAvailableElements != null)
            {
                bool bMalus = false;
                bool bVisuLight = false;
                string sType = string.Empty;

                // String name of visual element to be checked
                IVisualElemMember typeMember = (IVisualElemMember)elem.GetVisualElemMember("m_StaticType");
                // A present m_StaticType value maps only the listed codes to a display name; any
                // other code leaves sType empty. The element name is used only when the member or
                // its value is missing.
                if (typeMember != null && typeMember.Value != null)
                {
                    string sNumberType = typeMember.Value.ToString();
                    if (sNumberType == "VISU_ST_RECTANGLE")
                    {
                        sType = "Rectangle";
                    }
                    if (sNumberType == "VISU_ST_ROUNDRECT")
                    {
                        sType = "Rounded Rectangle";
                    }
                    else if (sNumberType == "VISU_ST_CIRCLE")
                    {
                        sType = "Ellipse";
                    }
                    else if (sNumberType == "VISU_ST_LINE")
                    {
                        sType = "Line";
                    }
                    else if (sNumberType == "VISU_PT_POLYGON")
                    {
                        sType = "Polygon";
                    }
                    else if (sNumberType == "VISU_PT_POLYLINE")
                    {
                        sType = "Polyline";
                    }
                    else if (sNumberType == "VISU_PT_POLYBEZIERS")
                    {
                        sType = "Curve";
                    }
                }
                else
                {
                    sType = elem.ElementName;
                }

                // A type in the inverse set is unsupported unless it is also in the available or
                // additional set. Example: inverse {Ellipse} with available {Rectangle} flags an
                // Ellipse.
                if (_htInverseAvailableElements.ContainsKey(sType))
                {
                    if (!_htAdditionalAvailableElements.ContainsKey(sType)
                        && !_htAvailableElements.ContainsKey(sType))
                    {
                        bMalus = true;
                    }
                }

                // When the available list is made up only of inverse entries, this rule is
                // skipped. Otherwise, any element whose ElementName is not in the available set is
                // flagged.
                if (_htAvailableElements.Count > 0)
                {
                    if (!HasOnlyInverseElements())
                    {
                        if (!_htAvailableElements.ContainsKey(elem.ElementName))
                        {
                            bMalus = true;
                        }
                    }
                }

                // Matches the forbidden list against ElementName, not against the mapped sType.
                if (_htNotAvailableElements.Count > 0)
                {
                    if (_htNotAvailableElements.ContainsKey(elem.ElementName))
                    {
                        bMalus = true;
                    }
                }

                // sType is "Image" only through the element-name branch, which means m_StaticType
                // was missing or null.
                if (sType == "Image")
                {
                    IVisualElemMember scPar = elem.GetVisualElemMember("m_nIsotropicType");
                    IVisualElemMember clPar = elem.GetVisualElemMember("m_bClipFrame");
                    // The image rules apply only to the FIXED scale type, and only when clipping
                    // is off or the clip member is absent.
                    if (scPar != null && scPar.Value != null && scPar.Value.ToString() == "FIXED")
                    {
                        if (clPar == null || (bool)clPar.Value == false)
                        {
                            Rectangle rRect = new Rectangle();
                            elem.GetRect(ref rRect, true, true);
                            IVisualElemMember imgPath = elem.GetVisualElemMember("m_stStaticID");
                            if (imgPath != null && imgPath.Value != null && !string.IsNullOrEmpty(imgPath.Value.ToString()))
                            {
                                // Checks ImageSize of ImaPool Images
                                string sImagePath = imgPath.Value.ToString();
                                PELTELOR.ElreVia.VisualElem.IImagePoolSearcher2 imagePoolSearcher = APEnvironment.CreateImagePoolSearcher();
                                imagePoolSearcher.Initialize(_metaObject.ProjectHandle, elem.OwningObjectGuid, false);
                                PELTELOR.ElreVia.ImagePool.IImagePoolObject imagePool = imagePoolSearcher.SearchForImagePool(sImagePath);
                                if (imagePool != null)
                                {
                                    // The pool item id is the last dot-separated part of the path;
                                    // for example "Pool.Logo" gives "Logo".
                                    string[] arrPath = sImagePath.Split('.');
                                    PELTELOR.ElreVia.ImagePool.IImagePoolItem3 item = imagePool.GetImagePoolItemFromID(arrPath[arrPath.Length - 1]) as PELTELOR.ElreVia.ImagePool.IImagePoolItem3;
                                    if (item != null && item.ImageInfo != null && item.ImageInfo.Image != null)
                                    {
                                        Size imageSize = item.ImageInfo.Image.Size;
                                        // Example: a 120x40 image in a 100x50 element exceeds the
                                        // width, so an error is added.
                                        if (imageSize.Width > rRect.Width || imageSize.Height > rRect.Height)
                                        {
                                            string sErrorMessage = Strings.ImageScaleTypeFixedImageSize_Error;
                                            _errorHandler.AddError(VisualErrorSeverity.Error, sErrorMessage, GetSourcePosition(iElemIndexOrID, node));
                                        }
                                    }
                                }
                            }
                            // Animations
                            IVisualElemMember imageScaleAnimation = elem.GetVisualElemMember("m_pAbsoluteAnimation..Data.ScaleBy");
                            IVisualElemMember imageRotationAnimation = elem.GetVisualElemMember("m_pAbsoluteAnimation..Data.RotateBy");
                            IVisualElemMember imageRotationTransAnimation = elem.GetVisualElemMember("m_pAbsoluteAnimation..Data.RotateInteriorBy");
                            IVisualElemMember imageMoveXTopLeftAnimation = elem.GetVisualElemMember("m_pRelativeAnimation..MoveTopLeftBy.iX");
                            IVisualElemMember imageMoveYTopLeftAnimation = elem.GetVisualElemMember("m_pRelativeAnimation..MoveTopLeftBy.iY");
                            IVisualElemMember imageMoveXBottomRightAnimation = elem.GetVisualElemMember("m_pRelativeAnimation..MoveBottomRightBy.iX");
                            IVisualElemMember imageMoveYBottomRightAnimation = elem.GetVisualElemMember("m_pRelativeAnimation..MoveBottomRightBy.iY");
                            // Any one of the seven animation members with a non-empty value raises
                            // the error.
                            if (imageScaleAnimation != null && !string.IsNullOrEmpty(imageScaleAnimation.Value.ToString())
                                || (imageRotationAnimation != null && !string.IsNullOrEmpty(imageRotationAnimation.Value.ToString())
                                || (imageRotationTransAnimation != null && !string.IsNullOrEmpty(imageRotationTransAnimation.Value.ToString())
                                || (imageMoveXTopLeftAnimation != null && !string.IsNullOrEmpty(imageMoveXTopLeftAnimation.Value.ToString())
                                || (imageMoveYTopLeftAnimation != null && !string.IsNullOrEmpty(imageMoveYTopLeftAnimation.Value.ToString())
                                || (imageMoveXBottomRightAnimation != null && !string.IsNullOrEmpty(imageMoveXBottomRightAnimation.Value.ToString())
                                || imageMoveYBottomRightAnimation != null && !string.IsNullOrEmpty(imageMoveYBottomRightAnimation.Value.ToString())))))))
                            {
                                string sErrorMessage = Strings.ImageScaleTypeFixedAnimation_Error;
                                _errorHandler.AddError(VisualErrorSeverity.Error, sErrorMessage, GetSourcePosition(iElemIndexOrID, node));
                            }
                        }
                    }
                }

                // A Button, Textfield or Line with text is flagged when its width or height is
                // exactly 1; any other type only when its width or height is 0. A 1-pixel-high
                // Button with text is flagged, while a 1-pixel-high Rectangle is not.
                IVisualElemMember strPar = elem.GetVisualElemMember("m_StaticTexts.pstText");
                if (strPar != null && strPar.Value != null && !string.IsNullOrEmpty(strPar.Value.ToString()))
                {
                    Rectangle rRect = new Rectangle();
                    elem.GetRect(ref rRect, true, true);
                    if (sType == "Button" || sType == "Textfield" || sType == "Line")
                    {
                        if (rRect.Width == 1 || rRect.Height == 1)
                        {
                            string sErrorMessage = Strings.NoTextOnePixHeightOrWidth_Error;
                            _errorHandler.AddError(VisualErrorSeverity.Error, sErrorMessage, GetSourcePosition(iElemIndexOrID, node));
                        }
                    }
                    else
                    {
                        if (rRect.Width == 0 || rRect.Height == 0)
                        {
                            string sErrorMessage = Strings.NoTextOnZeroHeightOrWidth_Error;
                            _errorHandler.AddError(VisualErrorSeverity.Error, sErrorMessage, GetSourcePosition(iElemIndexOrID, node));
                        }
                    }
                }
                // Target visu light rules apply only to elements not already flagged. An
                // unsupported type name flags the element as unsupported, while any unsupported
                // member of a supported type only raises the information message below.
                if (!bMalus && _bTargetVisuLight)
                {
                    if (!TargetVisuLightHelper.IsSupportedTargetVisuLightElement(sType))
                    {
                        bMalus = true;
                    }
                    else if (elem is IVisualElem5)
                    {
                        IVisualElemMemberList membertList = ((IVisualElem5)elem).MemberList;
                        bool bNoTargetVisuLightSetting = false;
                        TargetVisuLight targetVisuLight = TargetVisuLightHelper.GetTargetVisuLight(_metaObject, ref bNoTargetVisuLightSetting);
                        if (targetVisuLight != null && targetVisuLight.IsTargetVisuLight())
                        {
                            for (int iMemberIndex = 0; iMemberIndex < membertList.Count; iMemberIndex++)
                            {
                                IVisualElemMember member = membertList[iMemberIndex];
                                if (!targetVisuLight.IsSupportedElementMember(elem, member.Id, false))
                                {
                                    bVisuLight = true;
                                }
                            }
                        }
                    }
                }
                // Resets the flag and sets it again only when the application and visu manager
                // guids are non-empty, the application has the Target variant, and exactly one
                // target visualization exists under the visu manager. The checked object must also
                // lie in the call tree of that visualization's start visu.
                if (bMalus)
                {
                    bMalus = false;
                    System.Guid gdApplicationOfCallingChecker = System.Guid.Empty;
                    if (!gdApplicationOfCallingChecker.Equals(_gdApplication))
                    {
                        gdApplicationOfCallingChecker = System.Guid.Empty;
                        if (!gdApplicationOfCallingChecker.Equals(_gdVisuManager))
                        {
                            EDisplayVariant eDisplayVariantOfCallingChecker = VisualModeUtilities.GetDisplayVariants(_nProjectHandle, _gdApplication);
                            if (0 != (eDisplayVariantOfCallingChecker & EDisplayVariant.Target))
                            {
                                // With zero or several target visualizations, bMalus stays false
                                // and no unsupported-type error is added.
                                var lStarVisus = APEnvironment.ObjectManagerUtilities.GetAllObjects(_nProjectHandle, typeof(ITargetVisualizationObject), _gdVisuManager); //Suchte TargetVisu
                                if (lStarVisus != null && 1 == lStarVisus.Count)
                                { 
                                    string sNameStartVisu = ((ITargetVisualizationObject)lStarVisus[0].MetaObject.Object).ViewSettings.StartVisu;
                                    bMalus = APEnvironment.VisuUsageChecker.IsInCallTreeOfStartVisu(APEnvironment.SharedCachingVisualizationAlgorithmHelper,
                                        sNameStartVisu, _nProjectHandle, _gdApplication, _metaObject.ObjectGuid, _metaObject.ProjectHandle, false);
                                }
                            }
                        }
                    }
                }
                if (bMalus)
                {
                    // sType can be empty here for an m_StaticType code not in the mapping above.
                    string sErrorMessage = string.Format(Strings.UnsupportedElementType_Error, sType);
                    _errorHandler.AddError(VisualErrorSeverity.Error, sErrorMessage, GetSourcePosition(iElemIndexOrID, node));
                }
                // Unlike the unsupported-type error, this message has no call-tree gate and uses
                // information severity.
                if (bVisuLight)
                {
                    string sErrorMessage = Strings.VisuLightNotSupportedProperty_Error;
                    _errorHandler.AddError(VisualErrorSeverity.Information, sErrorMessage, GetSourcePosition(iElemIndexOrID, node));
                }
            }
        }

        #endregion

        #region interface implementations: IVisualConstraintChecker3

        public void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler,
            IVisualConstraintCheckerCache constraintCheckerCache, IMetaObject metaObject, IVisualizationStyle activeStyle)
        {
            // The default context turns off the unsupported-type report, as described at the
            // context fields.
            Init(targetProviders, errorHandler, constraintCheckerCache, metaObject, activeStyle, 0, Guid.Empty, Guid.Empty);
        }

        public void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler,
            IVisualConstraintCheckerCache constraintCheckerCache, IMetaObject metaObject, IVisualizationStyle activeStyle, int nProjectHandle,
            Guid gdApplication, Guid gdVisuManager)
        {
            _metaObject = metaObject;
            _nProjectHandle = nProjectHandle;
            _gdApplication = gdApplication;
            _gdVisuManager = gdVisuManager;
            // Reset on every Init, so a previous object's setting does not carry over.
            _bTargetVisuLight = false;
            bool bNoTargetVisuLightSetting = false;
            TargetVisuLight targetVisuLight = TargetVisuLightHelper.GetTargetVisuLight(_metaObject, ref bNoTargetVisuLightSetting);
            if (targetVisuLight != null && targetVisuLight.IsTargetVisuLight())
            {
                _bTargetVisuLight = targetVisuLight.IsTargetVisuLight();
            }
            // Reads the type lists last, after the context fields are set.
            Init(targetProviders, errorHandler);
        }

        #endregion
    }
}
