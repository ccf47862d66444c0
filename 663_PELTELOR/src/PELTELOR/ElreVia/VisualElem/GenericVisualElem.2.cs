using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Undo;
using PELTELOR.ElreVia.Documents;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.Views;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.VisualElem
{
    public partial class GenericVisualElem : GenericObject2, IVisualElem26, IVisualElemMemberProvider, IVisualElemSpecialPainting, IVisualElemUndoRedo, IVisualClientObject2
    {
        /// <summary>
        /// Builds a new element from its init data: resolves the installed type, creates members
        /// and the property tree, applies per-type and style defaults, registers change handlers
        /// and finally drops members the target device cannot show. Throws
        /// InvalidOperationException when the type is not installed and ArgumentException for an
        /// unknown element type.
        /// </summary>
        internal void Init(IVisualElemInitData2 initData)
        {
            bool addReferencedResourceToControl = false;
            String idResource = string.Empty;
            String resource = string.Empty;

            InstanceName = initData.Identifier;

            // Clears children left from an earlier Init, so a repeated call starts from an empty
            // sentinel tree.
            _sentinel.RemoveAllChilds();

            IVisualElementIdentification vei = APEnvironment.VisualElementRepository.FindInstalledElement(initData.TypeName);
            if (vei == null)
            {
                throw new InvalidOperationException(string.Format(Strings.ElementNotInstalled_Pattern, initData.TypeName));
            }

            // The repository may return a different type name than the one requested, so later
            // lookups keep using the name it returns.
            _stTypeName = vei.TypeName;  // falls aus Konvertierung ein anderer Name kommt
            _stName = vei.Name;
            _sentinel.Item.Name = _stName;


            // Language Model
            if (vei is IVisualElementIdentification3)
            {
                // One fresh Guid is made per language model slot, so every element instance gets
                // its own ids, even when two share a type.
                _guidsLanguageModel = new Guid[((IVisualElementIdentification3)vei).NumberOfLanguageModelGuids];
                for (int i = 0; i < _guidsLanguageModel.Length; i++)
                    _guidsLanguageModel[i] = Guid.NewGuid();
            }

            if (initData is IVisualElemInitData3)
            {
                _Id = ((IVisualElemInitData3)initData).Id;
            }

            IVisualElemInitData4 initData4 = initData as IVisualElemInitData4;
            if (initData4 != null)
            {
                _editorContext.SetHoteysInfo(
                    initData4.AvailableHotkeysProvider as IAvailableHotkeysProvider,
                    initData4.HotkeysConfiguration as IHotkeysConfiguration);
            }

            _memberList = new VisualElemMemberList();
            _memberList.SetOwner(this);

            _originalDescriptionTree = OptimizedTypeNodeTree.TreeForElement(_stTypeName);
            // With no description tree for the type, Init stops here: no owner, property tree,
            // defaults or handlers are set, and _veVisualElem stays unassigned.
            if (_originalDescriptionTree == null)
                return;
            OwningObjectGuid = initData.OwningObjectGuid;

            CreatePropertyTree();

            string applicationName;
            IVisualizationStyle editorStyle = null;
            if (initData is IVisualElemInitData5)
            {
                applicationName = string.Empty;

                // A project handle of -1 means no project, so no style is derived and editorStyle
                // stays null; every style lookup below then falls back to its hard-coded default.
                if (((IVisualElemInitData5)initData).ProjectHandle != -1)
                {
                    editorStyle = APEnvironment.StyleUtilities.DeriveStyle(((IVisualElemInitData5)initData).ProjectHandle, OwningObjectGuid, out applicationName);
                }                
            }
            // This one entry variable is reused by every style lookup below; each lookup resets it
            // to null first so a stale hit from an earlier key is never read.
            IVisualizationStyleEntry entry = null;


            // erzeuge die Darstellung des TypCodes
            CreateVisualElemDelegate(vei);

            int projectHandle = 0;
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
                projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            IVisualElemInitData5 idInit5 = initData as IVisualElemInitData5;
            if (idInit5 != null)
            {
                // When the init data has its own project handle, it wins over the primary
                // project's handle, even when it is -1.
                projectHandle = idInit5.ProjectHandle;
            }
            Guid owningObjectGuid = initData.OwningObjectGuid;
            // Member entries are created before the type switch because AddDefaultMemberIfNeeded
            // and SetDefaultValue below work on this member list.
            CreateMemberEntriesForInializedValues(projectHandle, owningObjectGuid);

            VisualElementType vet = vei.ElementType;
            switch (vet)
            {
                case VisualElementType.Rect:
                    if ("Calendar".Equals(_stName))
                    {
                        _veVisualElem = new VisualRectElem(this, _memberList, initData.InitByDefault, 200, 200);
                    }
                    else if ("DateTimePicker".Equals(_stName))
                    {
                        _veVisualElem = new VisualRectElem(this, _memberList, initData.InitByDefault, 200, 30);
                    }
                    else
                    {
                        // Image, Button, Line and Group get extra defaults after the delegate is
                        // assigned; the property tree is rebuilt after them so the new members
                        // appear.
                        AssignRectElemDelegate(initData.InitByDefault);

                        if (_stName == "Image" || _stName == "Button" || _stName == "Line" || _stName == "Group")
                        {
                            if (_stName == "Image")
                            {
                                bool showFrameValue = false;
                                entry = null;
                                if (editorStyle != null)
                                {
                                    editorStyle.TryGetEntry("Image-Default-Show-Frame", out entry);
                                }
                                // A style integer above zero turns the frame on; a missing entry
                                // or one of another type leaves it off.
                                if (entry != null && entry.Type == VisualizationStyleEntryType.Integer)
                                    showFrameValue = (int)entry.Value > 0;

                                AddDefaultMemberIfNeeded("m_bShowFrame", true, showFrameValue);

                                string isotropicValue = "ANISOTROPIC";
                                entry = null;
                                if (editorStyle != null)
                                {
                                    editorStyle.TryGetEntry("Image-Default-Scale-Type", out entry);
                                }
                                if (entry != null && entry.Type == VisualizationStyleEntryType.Enumeration)
                                    isotropicValue = (string)entry.Value;

                                AddDefaultMemberIfNeeded("m_nIsotropicType", true, isotropicValue);
                            }
                            else
                            {
                                AddDefaultMemberIfNeeded("m_bShowFrame", true, true);
                            }

                            if (_stName == "Button")
                            {
                                // For Button this is an opaque ARGB grey; the other types get
                                // opaque black. The cast to UInt32 keeps the sign bit of ToArgb,
                                // so black becomes 0xFF000000.
                                AddDefaultMemberIfNeeded("m_StaticColors.dwNormalColor", true, 0xFFD4D0C8);
                            }
                            else
                            {
                                AddDefaultMemberIfNeeded("m_StaticColors.dwNormalColor", true, (UInt32)Color.Black.ToArgb());
                            }
                            AddDefaultMemberIfNeeded("m_StaticColors.dwAlarmColor", true, (UInt32)Color.Black.ToArgb());

                            CreatePropertyTree();
                        }
                    }
                    // Calendar and DateTimePicker also count as rect elements; they get fixed
                    // starting sizes of 200x200 and 200x30.
                    m_bRectElement = true;
                    break;
                case VisualElementType.Polygon:
                    AssignRectElemDelegate(initData.InitByDefault);
                    // Polygon and Pie assign the rect delegate first and then replace
                    // _veVisualElem with their own shape object.
                    _veVisualElem = new VisualPolygon(this, _memberList, initData.InitByDefault, true);
                    m_bRectElement = false;
                    break;
                case VisualElementType.Pie:
                    AssignRectElemDelegate(initData.InitByDefault);
                    _veVisualElem = new VisualPie(this, _memberList, initData.InitByDefault, true);
                    m_bRectElement = false;
                    break;
                case VisualElementType.Nested:
                    _veVisualElem = new VisualRectElem(this, _memberList, initData.InitByDefault);
                    if (_stName == "Frame" || _stName == "Reference")
                    {
                        bool showFrameValue = false;
                        entry = null;
                        if (editorStyle != null)
                        {
                            editorStyle.TryGetEntry("Frame-Default-Show-Frame", out entry);
                        }
                        if (entry != null && entry.Type == VisualizationStyleEntryType.Integer)
                        {
                            showFrameValue = (int)entry.Value > 0;
                        }

                        string isotropicValue = "ANISOTROPIC";
                        entry = null;
                        if (editorStyle != null)
                        {
                            editorStyle.TryGetEntry("Frame-Default-Scale-Type", out entry);
                        }
                        if (entry != null && entry.Type == VisualizationStyleEntryType.Enumeration)
                        {
                            isotropicValue = (string)entry.Value;
                        }

                        AddDefaultMemberIfNeeded("m_bDrawFrame", true, showFrameValue);
                        // The frame type follows the same style value as m_bDrawFrame, so the two
                        // members never disagree at creation.
                        AddDefaultMemberIfNeeded("m_nShowFrameType", true, showFrameValue ? "FRAME" : "NO_FRAME");
                        AddDefaultMemberIfNeeded("m_nIsotropicType", true, isotropicValue);

                        // _stName is Frame or Reference inside this block, so the Button branch
                        // never runs here and the normal colour is always black.
                        if (_stName == "Button")
                        {
                            AddDefaultMemberIfNeeded("m_StaticColors.dwNormalColor", true, 0xFFD4D0C8);
                        }
                        else
                        {
                            AddDefaultMemberIfNeeded("m_StaticColors.dwNormalColor", true, (UInt32)Color.Black.ToArgb());
                        }
                        AddDefaultMemberIfNeeded("m_StaticColors.dwAlarmColor", true, (UInt32)Color.Black.ToArgb());

                        // -1 is written again after the lookup because the third argument only
                        // applies when the member is newly created; an existing member would keep
                        // its old value.
                        IVisualElemMember slMember = GetVisualElemMember("m_pScrollPosition.ScrollbarSize", true, (Int16)(-1));
                        if (slMember != null)
                            slMember.Value = (Int16)(-1);

                        CreatePropertyTree();
                    }
                    m_bRectElement = true;
                    if (Utilities.IsOverlayVisuActive)
                    {
                        // Swipe preview is turned on only while the overlay visualization is
                        // active.
                        SetDefaultValue("m_bSwipingPreview", true);
                    }
                    _FrameInfo = new VisualFrameInfo();
                    // Nested elements get a fresh frame info each time Init runs, and it is
                    // attached before AfterCreate below runs.
                    AttachToFrameInfo();
                    break;
                default:
                    throw new ArgumentException("Unknown VisualElementType");
            }

            if (_visualElemDelegate != null)
                _visualElemDelegate.AfterCreate(this);


            // Set to false only for meters and potentiometers; when it stays true, ImageId is
            // cleared near the end of Init.
            bool initDone = true;
            if ("Image".Equals(_stName))
            {
                SetDefaultValue("m_StaticPosition.iWidth", 150);
                SetDefaultValue("m_StaticPosition.iHeight", 150);
            }
            else if ("Scrollbar".Equals(_stName))
            {
                SetDefaultValue("m_StaticColors.dwNormalColor", 0xFFD4D0C8);
                GetVisualElemMember("m_Bar.BarOrientation", true, "HORIZONTAL");
                GetVisualElemMember("m_prMinVal..pVarNumber", true, "0");
                GetVisualElemMember("m_prMaxVal..pVarNumber", true, "100");
            }
            else if ("Meter".Equals(_stName) || "Meter90".Equals(_stName) ||
                "Meter180".Equals(_stName) || "Meter360".Equals(_stName))
            {
                SetDefaultValue("m_stBitmapID", "Zeigerinstrument");
                SetDefaultValue("m_Scale.rScaleStart", 0.0f);
                SetDefaultValue("m_Scale.rScaleEnd", 100.0f);
                SetDefaultValue("m_Scale.rMainScale", 20.0f);
                SetDefaultValue("m_Scale.rSubScale", 5.0f);
                SetDefaultValue("m_Labels.LabelPosition", "INSIDE");
                SetDefaultValue("m_Labels.unitLabelFormat.pstUnitLabelFormat", "%.1f");

                SetDefaultValue("m_StaticPosition.iWidth", 250);
                SetDefaultValue("m_StaticPosition.iHeight", 250);
                SetDefaultValue("m_Colors.m_ColorAreasConf.bDurableColorAreas", true);

                SetDefaultValue("m_nIsotropicType", "FIXED");

                SetDefaultValue("m_Arrow.ArrowType", "THIN_3D_ARROW");
                SetDefaultValue("m_SecondArrow.ArrowType", "THIN_3D_ARROW");

                if ("Meter".Equals(_stName))
                {
                    SetDefaultValue("m_Arrow.iArrowStart", 220);
                    SetDefaultValue("m_Arrow.iArrowEnd", -40);
                }
                else
                {
                    if ("Meter90".Equals(_stName))
                    {
                        SetDefaultValue("m_Arrow.AngleRange", "TOPRIGHT");
                    }
                    else if ("Meter180".Equals(_stName))
                    {
                        SetDefaultValue("m_Arrow.AngleRange", "TOP");
                    }
                    // Meter90, Meter180 and Meter360 get a gray background image resource; plain
                    // Meter does not. For Meter180 the resource is "Element-Meter-Meter180-Gray".
                    addReferencedResourceToControl = true;
                    idResource = "m_Background.m_stBitmapID";
                    resource = string.Format("Element-Meter-{0}-Gray", _stName);
                    SetDefaultValue(idResource, resource);
                }
                // UInt32.MaxValue sets every ARGB byte to 0xFF, which is opaque white.
                SetDefaultValue("m_Scale.dwColor", UInt32.MaxValue);
                SetDefaultValue("m_Scale.b3Deffect", true);
                SetDefaultValue("m_Scale.SubScalePosition", "OUTSIDE");
                SetDefaultValue("m_Labels.unitLabel.pstUnit", "");
                SetDefaultValue("m_Background.m_bOptimizedBackgroundDrawing", true);
                initDone = false;
            }
            else if ("Potentiometer".Equals(_stName) || "Potentiometer360".Equals(_stName))
            {
                SetDefaultValue("m_stBitmapID", "Zeigerinstrument");
                SetDefaultValue("m_Scale.rScaleStart", 0.0f);
                SetDefaultValue("m_Scale.rScaleEnd", 100.0f);
                SetDefaultValue("m_Scale.rMainScale", 20.0f);
                SetDefaultValue("m_Scale.rSubScale", 5.0f);
                // Potentiometers use "Outside" in mixed case, while meters use "INSIDE" in upper
                // case.
                SetDefaultValue("m_Labels.LabelPosition", "Outside");
                SetDefaultValue("m_Labels.unitLabelFormat.pstUnitLabelFormat", "%.1f");
                SetDefaultValue("m_StaticPosition.iWidth", 250);
                SetDefaultValue("m_StaticPosition.iHeight", 250);
                SetDefaultValue("m_Colors.m_ColorAreasConf.bDurableColorAreas", true);
                SetDefaultValue("m_nIsotropicType", "FIXED");
                SetDefaultValue("m_Arrow.ArrowType", "CIRCLE");
                SetDefaultValue("m_Arrow.iArrowStart", 220);
                SetDefaultValue("m_Arrow.iArrowEnd", -40);
                SetDefaultValue("m_Labels.unitLabel.pstUnit", "");
                if ("Potentiometer360".Equals(_stName))
                {
                    addReferencedResourceToControl = true;
                    idResource = "m_Background.m_stBitmapID";
                    resource = string.Format("Element-Potentiometer-{0}-Gray", _stName);
                    SetDefaultValue(idResource, resource);
                    SetDefaultValue("m_Positioning.iNeedleMovement", 85);
                }
                SetDefaultValue("m_Scale.b3Deffect", true);
                SetDefaultValue("m_Scale.dwColor", UInt32.MaxValue);
                SetDefaultValue("m_Background.m_bOptimizedBackgroundDrawing", true);
                initDone = false;
            }
            else if ("DipSwitch".Equals(_stName) || "PowerSwitch".Equals(_stName) ||
                "PushSwitch".Equals(_stName) || "PushSwitchLed".Equals(_stName) ||
                "RockerSwitch".Equals(_stName))
            {
                SetDefaultValue("m_StaticPosition.iWidth", 70);
                SetDefaultValue("m_StaticPosition.iHeight", 70);
                addReferencedResourceToControl = true;
                idResource = "m_Background.m_stBitmapID";
                resource = string.Format("Element-Switch-{0}-Gray", _stName);
                SetDefaultValue(idResource, resource);
            }
            else if ("RotarySwitch".Equals(_stName))
            {
                SetDefaultValue("m_StaticPosition.iWidth", 70);
                SetDefaultValue("m_StaticPosition.iHeight", 70);
                SetDefaultValue("m_bColorChange", false);
                addReferencedResourceToControl = true;
                idResource = "m_Background.m_stBitmapID";
                // The format string has no placeholder, so _stName is ignored and the resource
                // name is fixed.
                resource = string.Format("Element-Switch-RotarySwitch-Gray", _stName);
                SetDefaultValue(idResource, resource);
            }
            else if ("Lamp1".Equals(_stName))
            {
                SetDefaultValue("m_StaticPosition.iWidth", 70);
                SetDefaultValue("m_StaticPosition.iHeight", 70);
                addReferencedResourceToControl = true;
                idResource = "m_Background.m_stBitmapID";
                resource = string.Format("Element-Lamp-Lamp1-Yellow", _stName);
                SetDefaultValue(idResource, resource);
            }
            else if ("WaitingSymbolCube".Equals(_stName) || "WaitingSymbolFlower".Equals(_stName))
            {
                SetDefaultValue("m_StaticPosition.iWidth", 70);
                SetDefaultValue("m_StaticPosition.iHeight", 70);
            }
            else if ("Bar Display".Equals(_stName) || "BarDisplayImage".Equals(_stName))
            {
                SetDefaultValue("m_Scale.rScaleStart", 0.0f);
                SetDefaultValue("m_Scale.rScaleEnd", 100.0f);
                SetDefaultValue("m_Scale.rMainScale", 20.0f);
                SetDefaultValue("m_Scale.rSubScale", 5.0f);
                SetDefaultValue("m_Bar.BarOrientation", "HORIZONTAL");
                SetDefaultValue("m_Labels.unitLabelFormat.pstUnitLabelFormat", "%.1f");
                SetDefaultValue("m_StaticPosition.iWidth", 300);
                // Called only to make sure the m_Bar member exists; the returned member is not
                // used.
                GetVisualElemMember("m_Bar", true, null);
                SetDefaultValue("m_nIsotropicType", "FIXED");
                SetDefaultValue("m_Labels.unitLabel.pstUnit", "");
                if ("BarDisplayImage".Equals(_stName))
                {
                    addReferencedResourceToControl = true;
                    idResource = "m_Background.m_stBitmapID";
                    resource = "Element-BarDisplayImage-Gray";
                    SetDefaultValue(idResource, resource);
                    SetDefaultValue("m_StaticPosition.iHeight", 50);
                }
                else
                {
                    SetDefaultValue("m_StaticPosition.iHeight", 30);
                }
                SetDefaultValue("m_Scale.dwColor", UInt32.MaxValue);
                SetDefaultValue("m_Scale.b3Deffect", true);
                SetDefaultValue("m_Background.m_bOptimizedBackgroundDrawing", true);
            }
            else if ("Histogram".Equals(_stName))
            {
                SetDefaultValue("m_Scale.rScaleStart", 0.0f);
                SetDefaultValue("m_Scale.rScaleEnd", 100.0f);
                SetDefaultValue("m_Scale.rMainScale", 20.0f);
                SetDefaultValue("m_Scale.rSubScale", 5.0f);
                SetDefaultValue("m_Labels.unitLabelFormat.pstUnitLabelFormat", "%.1f");
                SetDefaultValue("m_StaticPosition.iWidth", 250);
                SetDefaultValue("m_StaticPosition.iHeight", 150);
                SetDefaultValue("m_Colors.bUseColorAreas", true);
                SetDefaultValue("m_Labels.unitLabel.pstUnit", "");
                SetDefaultValue("m_rRelBarWidth", 60); ;
            }
            else if ("Label".Equals(_stName))
            {
                SetDefaultValue("m_StaticTexts.pstText", Strings.LabelDefaultName);
            }
            else if ("Checkbox".Equals(_stName))
            {
                SetDefaultValue("m_StaticTexts.pstText", Strings.CheckboxDefaultName);
            }
            else if (_stName == "RadioButton")
            {
                ITypeNode answer = null;
                IVisualElemMember member = GetVisualElemMember("m_Elements.RadioButtonArea", true, null);
                if (member != null && member.Value != null && member.Value is ITypeNode)
                {
                    answer = (ITypeNode)member.Value;
                }
                // The areas array gets two entries, so both [0] and [1] exist before their default
                // texts are set on the next lines.
                if (answer != null && answer.ChildCount > 1)
                {
                    IDynamicArrayNode darr = answer.GetChild(0) as IDynamicArrayNode;
                    if (darr != null)
                        darr.AddChildren((2));
                }
                SetDefaultValue("m_Elements.RadioButtonArea.Areas.[0].Texts.pstText", Strings.RadioButtonDefaultName);
                SetDefaultValue("m_Elements.RadioButtonArea.Areas.[1].Texts.pstText", Strings.RadioButtonDefaultName);
                SetDefaultValue("m_StaticPosition.iHeight", 150);
                SetDefaultValue("m_StaticPosition.iWidth", 150);
            }
            else if ("TextEditor".Equals(_stName))
            {
                SetDefaultValue("m_StaticPosition.iWidth", 250);
                SetDefaultValue("m_StaticPosition.iHeight", 150);
            }
            else if ("TabControl".Equals(_stName))
            {
                SetDefaultValue("m_StaticPosition.iWidth", 250);
                SetDefaultValue("m_StaticPosition.iHeight", 150);

                IVisualElemMember slMember = GetVisualElemMember("m_pScrollPosition.ScrollbarSize", true, (Int16)(-1));
                if (slMember != null)
                    slMember.Value = (Int16)(-1);
            }
            else if ("GroupBox".Equals(_stName))
            {
                SetDefaultValue("m_StaticPosition.iWidth", 250);
                SetDefaultValue("m_StaticPosition.iHeight", 150);

                SetDefaultValue("m_bClip", true);
                // m_bClipGroupBox is set only when the compiler version check passes.
                if (CompilerVersions.GE_V35_8)
                    SetDefaultValue("m_bClipGroupBox", true);
                SetDefaultValue("m_bDrawFrame", true);
                SetDefaultValue("m_bHeadline", true);
                SetDefaultValue("m_nIsotropicType", "FIXED");
                SetDefaultValue("m_StaticTexts.pstText", Strings.GroupBoxDefaultName);

                // Drops the child elements the dynamic arrays created, so a new GroupBox starts
                // empty.
                NestedElements = new IVisualElem[0]; //DynamicArrays Children entfernen

            }
            else if ("SpinControl".Equals(_stName))
            {
                const string defaultStepWidth = "1";
                SetDefaultValue("m_pInterval..pVarNumber", defaultStepWidth);
            }
            else if ("Slider".Equals(_stName))
            {
                SetDefaultValue("m_Scale.unitLabelFormat.pstUnitLabelFormat", "%i");
            }

            // These checks are separate ifs, not part of the chain above, so they also run for
            // types that already matched there.
            if ("DateRangeSelector".Equals(_stName))
            {
                SetDefaultValue("m_StaticPosition.iWidth", 680);
                SetDefaultValue("m_StaticPosition.iHeight", 50);
            }

            if ("LegendDisplayer".Equals(_stName))
            {
                SetDefaultValue("m_StaticPosition.iWidth", 250);
                SetDefaultValue("m_StaticPosition.iHeight", 30);
                if (Utilities.GetCurrentVisuElemsVersion() >= new Version(3, 5, 17, 0))
                {
                    SetDefaultValue("m_Layout.m_eLineType", "NONE");
                    SetDefaultValue("m_Layout.m_xShowVarCol", true);
                    SetDefaultValue("m_Layout.m_xShowCheckBox", true);
                }
            }
            else {
                //Try setting Trace Packet Name, if trace is selected in TargetSetting
                if (!SetTraceMgrPacketName(initData, "Trace", "VisuFbElemRuntimeTrace"))
                    SetTraceMgrPacketName(initData, "Trend", "VisuFbElemTrend");
            }

            if ("Clock".Equals(_stName))
            {
                SetDefaultValue("m_StaticPosition.iWidth", 100);
                SetDefaultValue("m_StaticPosition.iHeight", 100);
                addReferencedResourceToControl = true;
                idResource = "m_AnalogClockStyleExplicit.m_Background.m_stBitmapID";
                resource = "Element-Clock-Blue";
                SetDefaultValue(idResource, resource);
            }

            if ("Calendar".Equals(_stName))
            {
                SetDefaultValue("m_StaticPosition.iWidth", 200);
                SetDefaultValue("m_StaticPosition.iHeight", 200);
            }
            if ("XYChart".Equals(_stName))
            {
                string chartApplicationName = string.Empty;
                // The style is derived again from the resolved handle and not from editorStyle, so
                // XYChart gets a style even when the init data has no project handle.
                IVisualizationStyle editorStylePlaceHolder = APEnvironment.StyleUtilities.DeriveStyle(projectHandle, owningObjectGuid, out chartApplicationName);
                SetXYChartMgrPacket(editorStylePlaceHolder);
                SetDefaultValue("m_StaticPosition.iWidth", 500);
                SetDefaultValue("m_StaticPosition.iHeight", 300);
            }

            // The lookup uses TypeName, which holds the repository's name and not the one
            // requested.
            IVisualElementIdentification5 ve5 = APEnvironment.VisualElementRepository.FindInstalledElement(this.TypeName) as IVisualElementIdentification5;

            if (ve5 != null)
                if (ve5.HasAttribute("RefStandardInputDialogs"))
                    if( (initData is IVisualElemInitData5) && ( ((IVisualElemInitData5)initData).ProjectHandle != -1))
                        InputUtilities.AddVisuDialogsLibrary(((IVisualElemInitData5)initData).ProjectHandle, this.OwningObjectGuid);

            if (Utilities.GetCurrentVisuElemsVersion() >= new Version(3, 5, 5, 0))
            {
                if ("Checkbox".Equals(_stName) ||
                                    "RadioButton".Equals(_stName) ||
                                    "ComboBoxTable".Equals(_stName) ||
                                    "ComboBoxInteger".Equals(_stName))
                {
                    SetDefaultValue("m_xUseNewLook", true);
                }
            }

            // When the style supplies extra type info for the chosen image resource, its default
            // init value replaces the plain resource name set earlier.
            if (addReferencedResourceToControl)
            {
                IStyleElementImageUtilities util = APEnvironment.CreateStyleElemImageUtil();

                if (initData is IVisualElemInitData5 && util.AdditionalTypeInfosExist(resource, ((IVisualElemInitData5)initData).ProjectHandle, OwningObjectGuid))
                {
                    string defaultInitValue = util.GetDefaultInitValue(resource);
                    SetDefaultValue(idResource, defaultInitValue);
                }
            }

            // clock animation
            AnimationInitHelper helper = new AnimationInitHelper(initData.TypeName);

            // Clock animation defaults are applied after the per-type defaults, so they override
            // any of the same member paths set above.
            foreach (PathAndValue pv in helper.GetInitValues())
            {
                SetDefaultValueUsingElemMemberDatatype(pv.MemberPath, pv.Value);
            }

            // member animation              
            IStyleEntriesVisualElementAttributesEvaluator helperStyle = APEnvironment.CreateStyleEntriesVisualElementAttributesEvaluator();
            helperStyle.Intialize(initData.TypeName);

            foreach (IInitializationFromStyle item in helperStyle.GetStyleInitializations())
            {
                if (item.Type == VisualizationStyleEntryType.Color)
                {
                    ArrayList listColors = new ArrayList();
                    Color defaultStyleColor = (Color)item.DefaultValue;

                    // "empty" means the item has no style entry. In that case, or when the style
                    // lacks the entry or has it with another type, a plain ARGB value is stored
                    // instead of a named style colour.
                    if (item.StyleEntryName != "empty")
                    {
                        bool colorFound = false;
                        if (editorStyle != null)
                        {
                            editorStyle.TryGetEntry(item.StyleEntryName, out entry);
                            if (entry != null && entry.Type == VisualizationStyleEntryType.Color)
                            {
                                // The named colour keeps the style entry name, so the element can
                                // follow later changes to the style.
                                defaultStyleColor = (Color)entry.Value;
                                NamedStyleColor namedColor = new NamedStyleColor(defaultStyleColor, item.StyleEntryName);
                                listColors.Add(namedColor);
                                colorFound = true;
                            }
                        }
                        if (!colorFound)
                        {
                            listColors.Add((UInt32)defaultStyleColor.ToArgb());
                        }
                    }
                    else
                    {
                        listColors.Add((UInt32)defaultStyleColor.ToArgb());
                    }

                    SetDefaultValue(item.MemberPath, listColors);
                }
                else if (item.Type == VisualizationStyleEntryType.Font)
                {
                    ArrayList listFonts = new ArrayList();
                    IVisualizationStyleFont styleFont = (IVisualizationStyleFont)item.DefaultValue;
                    // Color.Empty marks that no Font-Default-Color was found; the font colour then
                    // falls back to black.
                    Color defaultTextColor = Color.Empty;

                    entry = null;
                    if (editorStyle != null)
                    {
                        editorStyle.TryGetEntry("Font-Default-Color", out entry);
                    }
                    if (entry != null && entry.Type == VisualizationStyleEntryType.Color)
                    {
                        defaultTextColor = (Color)entry.Value;
                    }

                    if (item.StyleEntryName != "empty")
                    {
                        NamedStyleFont fontDesc = new NamedStyleFont(item.StyleEntryName, styleFont.Name, styleFont.Size, styleFont.Style,
                            defaultTextColor != Color.Empty ? defaultTextColor : Color.Black);
                        listFonts.Add(fontDesc);
                    }
                    else
                    {
                        FontDescription fontDesc = new FontDescription(styleFont.Name, styleFont.Size, styleFont.Style,
                            defaultTextColor != Color.Empty ? defaultTextColor : Color.Black, FontStyleFlags.None, 0);
                        listFonts.Add(fontDesc);
                    }
                    SetDefaultValue(item.MemberPath, listFonts);
                }
                else if (item.Type == VisualizationStyleEntryType.ColoredFont)
                {
                    ArrayList listFonts = new ArrayList();
                    object[] fontAndColor = (object[])item.DefaultValue;
                    // The entry name is expected as "font;color". Any other number of parts, or a
                    // DefaultValue that is not two items, skips this item without setting a value.
                    String[] fontAndColorEntityName = item.StyleEntryName.Split(';');

                    if (fontAndColor.Length == 2 && fontAndColorEntityName.Length == 2)
                    {
                        IVisualizationStyleFont styleFont = (IVisualizationStyleFont)fontAndColor[0];
                        Color defaultStyleColor = (Color)fontAndColor[1];
                        NamedStyleColor namedColor = null;
                        Color defaultColor = Color.Black;

                        if (fontAndColorEntityName[1] != "empty")
                        {
                            bool colorFound = false;
                            if (editorStyle != null)
                            {
                                editorStyle.TryGetEntry(fontAndColorEntityName[1], out entry);
                                // Unlike the plain colour case, the entry's type is not checked
                                // here, and the named colour wraps the item's own default colour,
                                // not the style's value.
                                if (entry != null)
                                {
                                    namedColor = new NamedStyleColor(defaultStyleColor, fontAndColorEntityName[1]);
                                    colorFound = true;
                                }
                            }
                            if (!colorFound)
                            {
                                defaultColor = defaultStyleColor;
                            }
                        }
                        else
                        {
                            defaultColor = defaultStyleColor;
                        }
                        if (fontAndColorEntityName[0] != "empty")
                        {
                            object defaultColorObj = namedColor != null ? (object)namedColor : (object)defaultColor;
                            NamedStyleFont fontDesc = new NamedStyleFont(fontAndColorEntityName[0], styleFont.Name, styleFont.Size, styleFont.Style, defaultColorObj);
                            listFonts.Add(fontDesc);
                        }
                        else
                        {
                            FontDescription fontDesc = new FontDescription(styleFont.Name, styleFont.Size, styleFont.Style,
                                namedColor != null ? namedColor.OriginalColor : defaultColor, FontStyleFlags.None, 0);
                            listFonts.Add(fontDesc);
                        }
                        SetDefaultValue(item.MemberPath, listFonts);
                    }

                }
                else if (item.Type == VisualizationStyleEntryType.Enumeration)
                {
                    SetDefaultValue(item.MemberPath, item.DefaultValue);
                }
            }

            // This requires _veVisualElem to be set; every path that reaches here assigns it in
            // the switch above.
            _veVisualElem.DetermineHasStaticCenter(this, true);
            // These calls create the members only when missing, with the given value; values
            // already present are not touched.
            GetVisualElemMember("m_StaticColors.AlarmColors.dwFillColor", true, (UInt32)Color.White.ToArgb());
            GetVisualElemMember("m_StaticColors.AlarmColors.dwFrameColor", true, (UInt32)Color.Black.ToArgb());
            GetVisualElemMember("m_StaticElementLook.iLineWidth", true, (UInt32)1);

            String horizontalAlignment = "HCENTER";
            String verticalAlignment = "VCENTER";

            entry = null;
            if (editorStyle != null)
            {
                editorStyle.TryGetEntry("Default-Text-Properties_Horizontal-Alignment", out entry);
            }
            if (entry != null && entry.Type == VisualizationStyleEntryType.Enumeration)
            {
                horizontalAlignment = (string)entry.Value;
            }
            entry = null;
            if (editorStyle != null)
            {
                editorStyle.TryGetEntry("Default-Text-Properties_Vertical-Alignment", out entry);
            }
            if (entry != null && entry.Type == VisualizationStyleEntryType.Enumeration)
            {
                verticalAlignment = (string)entry.Value;
            }

            GetVisualElemMember("m_pStaticTextProperties..HorizontalAlignment", true, horizontalAlignment);
            GetVisualElemMember("m_pStaticTextProperties..VerticalAlignment", true, verticalAlignment);

            if (initData.SubElementType != null)
                GetVisualElemMember(initData.SubElementType.EnumMemberName, true, initData.SubElementType.EnumValue);         //set initial dynamic structure (dynamic color ranges) correctly

            OwningObjectGuid = initData.OwningObjectGuid;
            // Rebuilt after all defaults, because the delegate and the calls above may have added
            // members the tree does not show yet.
            CreatePropertyTree();      // da _VisuElemDelegate auch Member hinzufügt -> Liste neu generieren       


            if ("Meter".Equals(_stName))
            {
                // Touching ColorAreas after the rebuild makes sure the member exists for meters
                // and bar displays.
                GetVisualElemMember("m_Colors.m_ColorAreasConf.ColorAreas", true, null);
            }
            else if ("Bar Display".Equals(_stName) || "BarDisplayImage".Equals(_stName))
            {
                GetVisualElemMember("m_Colors.ColorAreas", true, null);
            }

            if (initDone) { this.ImageId = string.Empty; }

            InitStaticTextAndTooltip();

            // Handlers are added only now, so the default settings above do not raise change
            // events.
            _veVisualElem.ElementDescriptionChanged += new VisualElementDescriptionChangedHandler(OnElementDescriptionChanged);
            VisualRectElem vre = _veVisualElem as VisualRectElem;
            if (vre != null)
            {
                vre.RectangleChanged += new VisualElementRectangleChangedHandler(OnRectangleChanged);
            }

            ITargetVisuLight targetVisu = null;
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                int projectHandle2 = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                targetVisu = APEnvironment.TryCreateTargetVisuLight();
                if (targetVisu != null)
                {
                    targetVisu.Initialize(projectHandle2, _guidOwningObject);
                    if (targetVisu.IsTargetVisuLight())
                    {
                        IVisualElemMemberList memberList = this.MemberList;
                        List<IVisualElemMember> toRemove = new List<IVisualElemMember>();
                        // Unsupported members are collected first and removed afterwards, because
                        // removing them inside the index loop would skip the entry that moves into
                        // the freed slot.
                        for (int memberindex = 0; memberindex < memberList.Count; memberindex++)
                        {
                            IVisualElemMember visuElemMember = memberList[memberindex];
                            if (!targetVisu.IsSupportedElementMember(this, visuElemMember.Id, false))
                            {
                                toRemove.Add(visuElemMember);
                            }
                        }
                        foreach (IVisualElemMember member in toRemove)
                        {
                            memberList.Remove(member);
                        }
                    }
                }
            }
            // A new element is stamped with the latest version, so version updaters do not treat
            // it as an old element.
            this._btElementVersion = ElementVersion.ElementVersionUpdaterService.LatestValue;
        }
    }
}
