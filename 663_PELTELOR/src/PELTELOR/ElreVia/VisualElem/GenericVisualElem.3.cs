using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem
{
    public partial class GenericVisualElem : GenericObject2,
        IVisualElem26, IVisualElemMemberProvider, IVisualElemSpecialPainting,
        IVisualElemUndoRedo, IVisualClientObject2,
        IComparable, ICloneable
	{
		#region Helper methods
				
        /// <summary>
        /// Only acts when both the element name and the type name match this element; otherwise it
        /// returns false and changes nothing. The packet is named
        /// "&lt;visu&gt;_&lt;element&gt;&lt;n&gt;", where n is one more than the number of
        /// same-type elements in the owning visualization. Example: 2 existing trends in "Main"
        /// gives "Main_Trend3".
        /// </summary>
        private bool SetTraceMgrPacketName(IVisualElemInitData2 initData, string stElementName, string stTypeName)
        {
            bool bRes = false;

            if ( (stElementName.Equals(_stName))
                && (stTypeName.Equals(initData.TypeName, StringComparison.OrdinalIgnoreCase)))
            {
                bRes = true;
                IMetaObject metaVisu = null;
                try
                {
                    metaVisu = APEnvironment.ObjectMgr.GetObjectToRead(
                        APEnvironment.Engine.Projects.PrimaryProject.Handle,
                        this._guidOwningObject);
                }
                catch (InvalidObjectGuidException)
                {
                    // ignore
                }
                // When the owning object cannot be read, the result is still true, but no packet
                // name is set.
                if (metaVisu != null)
                {
                    IVisualElemList visuElementList = (metaVisu.Object as IVisualObject).VisualElemList;
                    int numElementIndex = 0;

                    if (visuElementList != null)
                    {
                        foreach (IVisualElem visuElement in visuElementList)
                        {
                            if (stTypeName.Equals(
                                        visuElement.TypeName, StringComparison.OrdinalIgnoreCase))
                            {
                                ++numElementIndex;
                            }
                        }
                    }
                    IVisualElemMember mbrTraceMgrPacket = GetVisualElemMember("Trace");
                    if (mbrTraceMgrPacket == null)
                    {
                        RendererEditor.Trace.ElementPacketBundle bundle =
                                                    new RendererEditor.Trace.ElementPacketBundle(
                                                        Trace.Objects.TraceMgrPacket.CreateInstance());
                        mbrTraceMgrPacket = GetVisualElemMember("Trace", true, bundle);
                    }

                    ITraceMgrPacketContainer container = null;
                    if ((mbrTraceMgrPacket != null) && (mbrTraceMgrPacket.Value != null))
                    {
                        container = mbrTraceMgrPacket.Value as ITraceMgrPacketContainer;
                    }
                    if (container != null)
                    {
                        container.Packet.PacketName = string.Format(
                            "{0}_{1}{2}",
                            metaVisu.Name, stElementName, numElementIndex + 1);
                        // For trends, the packet name is also stored as the trend recording name,
                        // so the two stay equal.
                        if (stElementName == "Trend")
                        {
                            IVisualElemMember m_TrendRecMbr = GetVisualElemMember("m_sTrendRecording", true,
                                container.Packet.PacketName);
                        }
                    }
                }
            }
            return bRes;
        }

        /// <summary>
        /// Defaults from the given style are applied only when the XYChart member is first created.
        /// An existing packet keeps its settings.
        /// </summary>
        private void SetXYChartMgrPacket(IVisualizationStyle currentStyle)
        {
            // XYChart TraceMgr
            IVisualElemMember mbrTraceMgrPacket = GetVisualElemMember("XYChart");
            if (mbrTraceMgrPacket == null)
            {
                RendererEditor.XYChart.XYElementPacketBundle bundle =
                    new RendererEditor.XYChart.XYElementPacketBundle(
                        XYChart.Packet.XYChartPropertiesPacket.CreateInstance());
                mbrTraceMgrPacket = GetVisualElemMember("XYChart", true, bundle);
                if ((mbrTraceMgrPacket != null) && (mbrTraceMgrPacket.Value != null))
                {
                    IXYChartPropertiesPacketContainer container = mbrTraceMgrPacket.Value as IXYChartPropertiesPacketContainer;
                    if (container != null)
                    {
                        APEnvironment.XYChartConfigurator.SetDefaultPackageValues(container.Packet, currentStyle);
                        // The packet is marked as new.
                        container.Packet.NewPacket = true; // indicate new packet
                    }
                }
            }
        }

        private IVisualizationStyleEntry VisualizationStyleFont(object p)
        {
            // Not supported yet
            throw new Exception("The method or operation is not implemented.");
        }
                
        #region 'CreateMemberEntriesForInializedValues'
        private void CreateMemberEntriesForInializedValues(int iProjectHandle, Guid owningObjectGuid)
        {
            foreach (ITypeNode tn in this.DescriptionTree.TypeNodes)
            {
                CreateMemberEntriesForInializedValues(tn, iProjectHandle, owningObjectGuid);
            }
        }
        /// <summary>
        /// Leaf (basic) nodes get member entries. Other nodes are walked recursively down to their
        /// leaves.
        /// </summary>
        private void CreateMemberEntriesForInializedValues(ITypeNode tn , int iProjectHandle, Guid owningObjectGuid)
        {
            Debug.Assert(tn != null);

            IBasicTypeNode tnStd = tn as IBasicTypeNode;
            if (tnStd != null)
            {
                if (tnStd.Value != null)
                {
                    _ = GetVisualElemMember(
                        tnStd.CRCIdNumber, (tnStd).CompletePath,
                        true, tnStd.Value);
                }

                if (tn.Attributes.HasAttribute("UseDefaultToggleTapVariable"))
                {
                    if (OptionHelper.UseToggleTapVariable)
                    {
                        bool bUseDefaultToggleTapVariable = true;
                        bool bProcessParentNode = false;

                        ITypeNode tmpNode = tn;

                        // The search runs from this node up through its parents. Any ancestor with
                        // NoDefaultToggleTapVariable turns the default off.
                        while (!bProcessParentNode && tmpNode != null)
                        {
                            if (tmpNode.Attributes.HasAttribute("NoDefaultToggleTapVariable"))
                            {
                                bProcessParentNode = true;
                                bUseDefaultToggleTapVariable = false;
                            }
                            else
                            {
                                tmpNode = tmpNode.Parent;
                            }
                        }
                        if (bUseDefaultToggleTapVariable)
                        {
                            // The storage format is updated only for a non-negative project
                            // handle.
                            if (iProjectHandle >= 0)
                            {
                                ToogleTapLinkStorageFormatUpdater.UpdateStorageFormatIfNeccesario(
                                    iProjectHandle, owningObjectGuid);
                            }

                            _ = GetVisualElemMember(tnStd.CRCIdNumber, (tnStd).CompletePath, 
                                true, "<toggle/tap variable>");
                        }
                    }
                }

                if (tn.Attributes.HasAttribute("UseInitValueNewInstances"))
                {
                    string type = tn.Attributes.GetAttributeValue("UseInitValueNewInstances");
                    // An init value is skipped when the attribute is empty or when the target
                    // visualization support check fails for the node or any ancestor.
                    if (!String.IsNullOrEmpty(type) &&
                        IsTargetvisuSupportMissing(tn)==false)
                    {
                        object initValue = 
                            TypeTreeGenerator.GetInitialValue(type, tn.Type.Class);
                        if (initValue != null)
                        {
                            IVisualElemMember member = GetVisualElemMember(
                                tnStd.CRCIdNumber, 
                                (tnStd).CompletePath, true, initValue);
                            Debug.Assert(member != null, "member != null");
                            member.Value = initValue;
                        }
                    }
                }
            }
            else
            {
                foreach (ITypeNode tni in tn)
                {
                    this.CreateMemberEntriesForInializedValues(tni, iProjectHandle, owningObjectGuid);
                }
            }
        }

        private bool IsTargetvisuSupportMissing(ITypeNode node)
        {
            // delay checker
            Lazy<TargetvisuSupportChecker> checker = new Lazy<TargetvisuSupportChecker>(
                () => new TargetvisuSupportChecker(_EditorContext));

            return IsTargetvisuSupportMissingRecursiveHelp(node, checker);
        }
        private bool IsTargetvisuSupportMissingRecursiveHelp(ITypeNode node, Lazy<TargetvisuSupportChecker> checker)
        {
            Debug.Assert(node != null, "node != null");

            // The first node on the path to the root that carries CheckTVSupport and fails the
            // check marks support as missing. Reaching the root without a failure returns false.
            if ((node.Attributes.HasAttribute("CheckTVSupport"))
                && (checker.Value.CheckTargetvisuSupportByAttribute(node, "CheckTVSupport") == false))
            {
                return true;
            }
            // there are cases
            // like the composite string/ wchar pointers where the parent is not of Visuelemposition 
            // but maybe a typewrapper as with the vari image mapping wherea vemBitmap -> datasources-> typerwaper<pointer>image
            else if (node.Parent == null)
            {
                return false;
            }

            return IsTargetvisuSupportMissingRecursiveHelp(node.Parent, checker);
        }
        #endregion

        /// <summary>
        /// An existing member keeps its value. The given value applies only when the member is
        /// created.
        /// </summary>
        private void AddDefaultMemberIfNeeded(string stPath, bool bCreate, object objValue)
        {
            IVisualElemMember member = GetVisualElemMember(stPath, false, null);

            if (member == null)
            {
                member = GetVisualElemMember(stPath, bCreate, objValue);
            }
        }

        private void CreateVisualElemDelegate(IVisualElementIdentification elem)
        {
            if (elem is IVisualElementIdentification4)
            {
                string s = ((IVisualElementIdentification4)elem).GetVisualElemDelegateGuid();
                if (!String.IsNullOrEmpty(s))
                {
                    this.CreateVisualElemDelegate(s);
                    GetVisualElemMember("@@IVisualElemDelegate", true, s);
                }
            }
        }

        private void CreateVisualElemDelegate(string stGuid)
        {
            // A GUID string in the wrong format makes this throw a FormatException. A GUID that
            // yields no delegate only shows an error and leaves the delegate null.
            Guid guid = new Guid(stGuid);
            _visualElemDelegate = APEnvironment.TryCreateVisualElemDelegate(guid);
            if (_visualElemDelegate == null)
            {
                string msg = String.Format(Strings.NoIVisualElemDelegate_Message, stGuid);
                APEnvironment.MessageService.Error(msg, "VisualElem_NoIVisualElemDelegate_Message");
            }
        }

        private void SetDefaultValue(string stPath, object initValue)
        {
            IVisualElemMember member = GetVisualElemMember(stPath, true, initValue);
            if (member != null)
            {
                member.Value = initValue;
            }
        } 

        /// <summary>
        /// String defaults are converted to the member's current numeric type; non-string values
        /// for numeric members are ignored. Any other member type takes the value as given. The
        /// member must already hold a value, and conversion throws on a bad or out-of-range string,
        /// e.g. "300" for a byte.
        /// </summary>
        private void SetDefaultValueUsingElemMemberDatatype(string stPath, object initValue)
        {
            IVisualElemMember member = GetVisualElemMember(stPath, true, null);

            if (member != null)
            {
                Type elemMemberType = member.Value.GetType();
                if (elemMemberType == typeof(int))
                {
                    if (initValue.GetType() == typeof(string))
                    {
                        int iValue = Convert.ToInt32((string)(initValue));
                        member.Value = iValue;
                    }
                }
                else if (elemMemberType == typeof(short))
                {
                    if (initValue.GetType() == typeof(string))
                    {
                        short iValue = Convert.ToInt16((string)(initValue));
                        member.Value = iValue;
                    }
                }
                else if (elemMemberType == typeof(byte))
                {
                    if (initValue.GetType() == typeof(string))
                    {
                        byte iValue = Convert.ToByte((string)(initValue));
                        member.Value = iValue;
                    }
                }
                else if (elemMemberType == typeof(sbyte))
                {
                    if (initValue.GetType() == typeof(string))
                    {
                        sbyte iValue = Convert.ToSByte((string)(initValue));
                        member.Value = iValue;
                    }
                }
                else if (elemMemberType == typeof(ushort))
                {
                    if (initValue.GetType() == typeof(string))
                    {
                        ushort iValue = Convert.ToUInt16((string)(initValue));
                        member.Value = iValue;
                    }
                }
                else if (elemMemberType == typeof(uint))
                {
                    if (initValue.GetType() == typeof(string))
                    {
                        uint iValue = Convert.ToUInt32((string)(initValue));
                        member.Value = iValue;
                    }
                }
                else if (elemMemberType == typeof(ulong))
                {
                    if (initValue.GetType() == typeof(string))
                    {
                        ulong iValue = Convert.ToUInt64((string)(initValue));
                        member.Value = iValue;
                    }
                }
                else if (elemMemberType == typeof(long))
                {
                    if (initValue.GetType() == typeof(string))
                    {
                        long iValue = Convert.ToInt64((string)(initValue));
                        member.Value = iValue;
                    }
                }
                else if (elemMemberType == typeof(float))
                {
                    if (initValue.GetType() == typeof(string))
                    {
                        float fValue = Convert.ToSingle((string)(initValue));
                        member.Value = fValue;
                    }
                }
                else if (elemMemberType == typeof(double))
                {
                    if (initValue.GetType() == typeof(string))
                    {
                        double fValue = Convert.ToDouble((string)(initValue));
                        member.Value = fValue;
                    }
                }
                else
                {
                    member.Value = initValue;
                }
            }
        }
        #endregion

        #region IVisualClientObject2 Members

        /// <summary>
        /// NoUpdate asks for work only when a deprecated tree is pending or a repaint is flagged.
        /// Language, Properties and SystemColors always update. Anything else defers to the
        /// delegate.
        /// </summary>
        public bool IsToUpdate(VisualUpdateFlags updateFlags)
        {
            bool bUpdate = false;
            
            if (updateFlags == VisualUpdateFlags.NoUpdate)
            {
                bUpdate |= (_DescriptionTreeDeprecated != null);
                bUpdate |= this.Repaint;
            }
            else if ((updateFlags == VisualUpdateFlags.Language)
                     || (updateFlags == VisualUpdateFlags.Properties)
                     || (updateFlags == VisualUpdateFlags.SystemColors))
            {
                bUpdate = true;
            }
            
            if (!bUpdate)
            {
                bUpdate = _veVisualElem.IsToUpdate(updateFlags);
            }
            return bUpdate;
        }

        public void Update(VisualUpdateFlags updateFlags)
        {
            switch (updateFlags)
            {
                case VisualUpdateFlags.NoUpdate:
                    if (_DescriptionTreeDeprecated != null)
                    {
                        this.CreateMemberListFromDescriptionTree();
                    }
                    if (Repaint)
                    {
                        OnElementChanged(false, false);
                    }
                    break;
                case VisualUpdateFlags.Language:
                    // An empty or null text resets the ID to empty rather than adding an empty
                    // entry to the global text list.
                    if ((_vemText.Value != null) && _vemText.Value.ToString().Length>0)
                    {
                        TextId
                            = Utilities.AddTextToGlobalTextList(
                            _guidOwningObject, _vemText.Value.ToString(), null, null);
                    }
                    else
                    {
                        TextId = string.Empty;
                    }
                    if ((_vemTooltip.Value != null) && (_vemTooltip.Value.ToString().Length>0))
                    {
                        TooltipId
                            = Utilities.AddTextToGlobalTextList(
                            this._guidOwningObject, _vemTooltip.Value.ToString(), null, null);
                    }
                    else
                    {
                        TooltipId = string.Empty;
                    }
                    break;

                case VisualUpdateFlags.Properties:
                    // Invalidate description tree to update Property view
                    // invalidate original decription tree to make sure to have original design
                    _sentinel = null;
                    _originalDescriptionTree = null;
                    _cachedDescriptionTree = null;
                    break;

                case VisualUpdateFlags.TargetSelection:
                    // Clear property tree, to force a new update
                    // invalidate original decription tree to make sure to have original design
                    _sentinel = null;
                    _originalDescriptionTree = null;
                    _cachedDescriptionTree = null;
                    // A target change also clears the property-view maps and the cached views of
                    // the complex inputs.
                    m_htObject2PropertyViewNode.Clear();
                    m_htPropertyViewItem2TypeNodeId.Clear();
                    foreach (var item in _htConfiguredComplexInputs.Values)
                    {
                        // get for each complex input the according propertyviews DisplayValue...
                        // only valid for propertyview lazy binding case
                        ComplexInput ci = (ComplexInput)item;
                        ci.InvalidatePropertyView();
                    }
                    break;

                case VisualUpdateFlags.SystemColors:
                    // Clear cached description tree for new color system!
                    _cachedDescriptionTree = null;
                    break;
            }
            _veVisualElem.Update(updateFlags);
        }
                
        #endregion

        #region IVisualClientObject Members

        /// <summary>
        /// Table-like elements are given the paths of their row header and row height members. Null
        /// means the element has no such member.
        /// </summary>
        private void AssignRectElemDelegate(bool bInitByDefault)
        {
            switch (this._stName)
            {
                case "Table":
                    this._veVisualElem
                        = new VisualTableElem(
                            this, this._memberList, bInitByDefault,
                            "RowHeaderWidth", "ShowRowHeader", "RowHeight");
                    break;

                case "ComboBoxTable":
                    _veVisualElem
                        = new VisualTableElem(
                            this, _memberList, bInitByDefault,
                            null, null, "RowHeight");
                    break;

                case "AlarmTable":
                    _veVisualElem
                        = new VisualTableElem(
                            this, _memberList, bInitByDefault,
                            "GeneralTableConfiguration.RowHeaderWidth", 
                            "GeneralTableConfiguration.ShowRowHeader", 
                            "GeneralTableConfiguration.RowHeight");
                    break;

                case "AlarmBanner":
                    _veVisualElem
                        = new VisualTableElem(
                            this, _memberList, bInitByDefault,
                            null, null, "m_StaticPosition.iHeight");
                    break;

                case "Group":
                case "GroupBox":
                    _veVisualElem
                        = new VisualGroupElem(this, this._memberList, bInitByDefault);
                    break;

                default:
                    _veVisualElem
                        = new VisualRectElem(this, this._memberList, bInitByDefault);
                    break;
            }
        }

        // Used by Clone
        public override void AfterClone()
        {
            base.AfterClone();
            this.AfterDuplication();
        }

        // Used by Deserialize
        public override void AfterDeserialize()
        {
            base.AfterDeserialize();
            _ObsoletePaintCommands = null;
            this.AfterDuplication();
            // The toggle input is re-keyed from its upper-case name to the mixed-case name, and
            // its implementation name is updated to match, so lookups by "Visu_ToggleInput" find
            // it after loading.
            if (_htConfiguredComplexInputs.Count > 0 && _htConfiguredComplexInputs.ContainsKey("VISU_TOGGLEINPUT"))
            {
                ComplexInput ci = (ComplexInput)_htConfiguredComplexInputs["VISU_TOGGLEINPUT"];
                _htConfiguredComplexInputs["Visu_ToggleInput"] = ci;
                ci.ImplementationNameInternal = "Visu_ToggleInput";
                _htConfiguredComplexInputs.Remove("VISU_TOGGLEINPUT");
            }
        }

        /// <summary>
        /// This is shared by clone and deserialize. The member list owner is reset first, so
        /// lookups below resolve against this element.
        /// </summary>
        void AfterDuplication()
        {
            _memberList.SetOwner(this);

            // The old Bitmap element is renamed to Image before the type tree is looked up by type
            // name.
            if (_stName == "Bitmap" && _stTypeName == "VISUFBELEMBITMAP")
            {
                _stName = "Image";
                _stTypeName = "VISUFBELEMIMAGE";
            }

            // An element carrying the fixed identification GUID gets a fresh one, so copies never
            // share an ID.
            if (_guidIdentification == GUID_FIX_ELEM_GUID_FROM23)
            {
                // After duplicating an element from v2.3 with new technology, new IDs are required
                this._guidIdentification = Guid.NewGuid();
            }

            if (_DescriptionTreeDeprecated != null)
            {
                CreateMemberListFromDescriptionTree();
            }

            // A delegate GUID saved with the element comes first. Table and Histogram fall back to
            // the built-in table delegate only when none was saved.
            IVisualElemMember ivemDelegate = GetVisualElemMember("@@IVisualElemDelegate");
            if ((ivemDelegate != null) && (ivemDelegate.Value != null) && (ivemDelegate.Value is string))
            {
                this.CreateVisualElemDelegate((string)ivemDelegate.Value);
            }
            else if ("Table".Equals(this._stName) || "Histogram".Equals(this._stName))
            {
                this.CreateVisualElemDelegate(GUID_VISUAL_TABLE_DELEGATE);
            }

            // Frames are linked to their reference arrays only for rectangle elements.
            if (m_bRectElement)
            {
                AssignRectElemDelegate(false);

                if (this.IsFrame)
                {
                    this.AttachToFrameInfo();
                    this.DoFrameIsotropicConversionIfNeeded();
                }
            }
            else 
			{
                if ("Pie".Equals(this._stName))
                {
                    _veVisualElem = new VisualPie(this, this._memberList, false, true);
                }
                else
                {
                    _veVisualElem = new VisualPolygon(this, this._memberList, false, true);
                }
            }
            // When no type tree exists for this type name, everything below is skipped, including
            // text setup, per-type migration, event wiring and the final refresh.
            _originalDescriptionTree = OptimizedTypeNodeTree.TreeForElement(_stTypeName);
            if (_originalDescriptionTree == null)
            {
                return;
            }
            InitStaticTextAndTooltip();

            _veVisualElem.DetermineHasStaticCenter(this, false);

            if (_visualElemDelegate != null)
            {
                // The extended delegate interface gets the element itself. Older delegates get the
                // description tree instead.
                IVisualElemDelegate3 delegate3 = _visualElemDelegate as IVisualElemDelegate3;
                if (delegate3 != null)
                {
                    delegate3.AfterDeserialize2(this, this);
                }
                else
                {
                    _visualElemDelegate.AfterDeserialize(this.DescriptionTree, this);
                }
            }

            if ("Line".Equals(this._stName)) 
            {                
                bool bHasStaticPositionPolygon = false;
                // Check if the element contains a static position polygon
                foreach (ITypeNode childNode in _originalDescriptionTree.TypeNodes)
                {
                    if (childNode.Name.Equals("m_StaticPositionPolygon"))
                    {
                        bHasStaticPositionPolygon = true;
                    }
                }

                IVisualElemMember mStaticPositionX = GetVisualElemMember("m_StaticPosition.iX", false, 0);
                IVisualElemMember mStaticPositionY = GetVisualElemMember("m_StaticPosition.iY", false, 0);
                IVisualElemMember mStaticPositionWidth = GetVisualElemMember("m_StaticPosition.iWidth", false, 0);
                IVisualElemMember mStaticPositionHeight = GetVisualElemMember("m_StaticPosition.iHeight", false, 0);
                IVisualElemMember bLineFromTopLeft =
                    GetVisualElemMember("m_StaticElementLook._bLineFromTopLeft", false, 0);

                var staticX = new TypeSafeInteger(mStaticPositionX);
                var staticY = new TypeSafeInteger(mStaticPositionY);
                var staticWidth = new TypeSafeInteger(mStaticPositionWidth);
                var staticHeight = new TypeSafeInteger(mStaticPositionHeight);

                // A line whose type description has a static position polygon is rebuilt as a
                // two-point polygon. A line without one, but still held as a polygon, is rebuilt
                // as a rectangle.
                if (bHasStaticPositionPolygon == true)
                {
                    // Update static position in a polygon element
                    if (_veVisualElem is VisualRectElem)
                    {
                        bool bConvertLine = false;
                        
                        // Update static position
                        if ((bLineFromTopLeft != null) && ((bool)bLineFromTopLeft.Value))
                        {
                            mStaticPositionY.Value = staticY.AsInt + staticHeight.AsInt;
                            mStaticPositionHeight.Value = -staticHeight.AsInt;
                            // Old line elements stored with the top-left flag are flipped here: Y
                            // moves to the bottom edge and height turns negative. Example: Y=10,
                            // height=40 becomes Y=50, height=-40. The point math below reads the
                            // values captured before this change.
                            bConvertLine = true;
                        }
                        
                        _veVisualElem = new VisualPolygon(this, this._memberList, true, false);
                        var poly = (VisualPolygon) _veVisualElem;
                        // For an unconverted line the points run bottom-left to top-right.
                        // Example: X=0, Y=10, W=30, H=40 gives (0,50) and (30,10). A converted
                        // line keeps the flipped values captured earlier and runs from (0,10) to
                        // (30,50).
                        poly.ModifyPoint(0, new Point(staticX.AsInt, bConvertLine ? staticY.AsInt : staticY.AsInt + staticHeight.AsInt));
                        poly.ModifyPoint(1, new Point(staticX.AsInt + staticWidth.AsInt, bConvertLine ? staticY.AsInt + staticHeight.AsInt : staticY.AsInt));
                        this.m_bRectElement = false;
                    }
                }
                else
                {
                    if (_veVisualElem is VisualPolygon)
                    {
                        VisualPolygon poly = (VisualPolygon)_veVisualElem;
                        Point point0 = poly.GetPoint(0);
                        Point point1 = poly.GetPoint(1);
                        
                        // Set bLineFromTopLeft if necessary
                        if ((point0.X > point1.X && point0.Y > point1.Y) || (point0.X < point1.X && point0.Y < point1.Y))
                        {
                            bLineFromTopLeft = 
                                GetVisualElemMember("m_StaticElementLook._bLineFromTopLeft", true, 0);
                            bLineFromTopLeft.Value = true;
                        }
                        else
                        {
                            if (bLineFromTopLeft != null)
                            {
                                bLineFromTopLeft.Value = false;
                            }
                        }
                        
                        // Only update static element look in case of negative width or height
                        // Positive values are updated in moving operations
                        if (staticWidth.AsInt < 0)
                        {
                            mStaticPositionWidth.Value = -staticWidth.AsInt;
                            mStaticPositionX.Value = staticX.AsInt - staticWidth.AsInt;
                        }
                        if (staticHeight.AsInt < 0)
                        {
                            mStaticPositionHeight.Value = -staticHeight.AsInt;
                            mStaticPositionY.Value = staticY.AsInt - staticHeight.AsInt;
                        }
                        
                        // The element switches back to a rectangle only after the static position
                        // has been normalized, so the rectangle delegate sees a positive size.
                        _veVisualElem = new VisualRectElem(this, this._memberList, false);
                        this.m_bRectElement = true;
                    }
                }
            }
            else if ("Meter".Equals(this._stName))
            {
                // Ensure to have the new members..
                GetVisualElemMember("m_Colors.m_ColorAreasConf.ColorAreas", true, null);
            }
            else if ("Bar Display".Equals(this._stName) || "BarDisplayImage".Equals(this._stName))
            {
                // Ensure to have the new members..
                GetVisualElemMember("m_Colors.ColorAreas", true, null);
            }
            else if ("Scrollbar".Equals(this._stName))
            {
                // Each row maps an old member path (column 0) to its new path (column 1). A new
                // member is created only when the old one exists and has a value.
                string[,] valuePointerMigrationMapping =  
                    new string[,] {
                        {"m_pValue..pValue", "m_pCurrentValue..pVarNumber"},
                        {"MinVal", "m_rMinVal"},
                        {"MaxVal", "m_rMaxVal"}
                    };
                int iOldKey = 0;
                int iNewValue = 1;

                IVisualElemMember member;
                for (int i = 0; i < valuePointerMigrationMapping.GetLength(0); i++)
                {
                    member = GetVisualElemMember(
                        valuePointerMigrationMapping[i, iOldKey], false, null);
                    if ((member != null) && (member.Value != null))
                    {
                        _ = GetVisualElemMember(
                            valuePointerMigrationMapping[i, iNewValue],
                            true, member.Value);
                    }
                }

                // This runs after the first table, so the m_rMinVal and m_rMaxVal values copied
                // there are also carried into the pointer members here, as strings.
                string[,] valueMigrationMapping =
                    new string[,] {
                        {"m_rMinVal", "m_prMinVal..pVarNumber"},
                        {"m_rMaxVal", "m_prMaxVal..pVarNumber"},
                    };

                for (int i = 0; i < valueMigrationMapping.GetLength(0); i++)
                {
                    member = GetVisualElemMember(valueMigrationMapping[i, iOldKey], false, null);
                    if ((member != null) && (member.Value != null))
                    {
                        _ = GetVisualElemMember(valueMigrationMapping[i, iNewValue], true,
                            member.Value.ToString());
                    }
                }

                // The orientation and running direction are only derived when the project has no
                // orientation member yet, so an orientation already saved is never overwritten.
                if( GetVisualElemMember("m_Bar.BarOrientation", false, null) == null)
                {
                    // determine the orientation and the running direction form height and width
                    int height = 0;
                    int width = 0;
                    member = GetVisualElemMember("m_StaticPosition.iWidth", false, null);
                    if( (member != null) && (member.Value != null) )
                    {
                        if( member.Value is short )
                        {
                            width = (short)member.Value;
                        }
                        else if( member.Value is int )
                        {
                            width = (int)member.Value;
                        }
                    }

                    member = GetVisualElemMember("m_StaticPosition.iHeight", false, null);
                    if( (member != null) && (member.Value != null) )
                    {
                        if( member.Value is short )
                        {
                            height = (short)member.Value;
                        }
                        else if( member.Value is int )
                        {
                            height = (int)member.Value;
                        }
                    }
                    // A square element (height equal to width) is treated as horizontal.
                    if( height > width )
                    {
                        _ = GetVisualElemMember("m_Bar.BarOrientation", true, "VERTICAL");
                    }
                    else
                    {
                        _ = GetVisualElemMember("m_Bar.BarOrientation", true, "HORIZONTAL");
                    }

                    _ = GetVisualElemMember("mBar.RunningDirectionHorizontal", true, "LEFT_RIGHT");
                    _ = GetVisualElemMember("mBar.RunningDirectionVertical", true, "TOP_DOWN");
                }
            }
            else if ("Pie".Equals(this._stName))
            {
                //Note: convert old pie elements according to the updated geomety model. Older pie elements.
                // are ellpise and not circles, whereas the pie element should be always a circle using
                // the created boundary rect only for moving operations

                // 1. final pie with rect position / size
                IVisualElemMember member = GetVisualElemMember("m_StaticPosition.iX", false, 0);
                IVisualElemMember memberY = GetVisualElemMember("m_StaticPosition.iY", false, 0);
                var wMember = GetVisualElemMember("m_StaticPosition.iWidth", false, 150);
                var hMember = GetVisualElemMember("m_StaticPosition.iHeight", false, 150);

                var posX = new TypeSafeInteger(member);
                var posY = new TypeSafeInteger(memberY);
                var width = new TypeSafeInteger(wMember);
                var height = new TypeSafeInteger(hMember);

                // The pie is given its stored rectangle so that an older elliptical pie fits the
                // circle geometry. When a position member is missing, width and height default to
                // 150 and X and Y to 0.
                VisualPie pie = new VisualPie(this, this._memberList, true, false);
                pie.SetRectAfterDuplication(posX.AsInt, posY.AsInt, width.AsInt, height.AsInt);
                m_bRectElement = false;
                this._veVisualElem = pie;
            }
            else if ("ComboBoxInteger".Equals(this._stName))
            {
                IVisualElemMember member = GetVisualElemMember("m_stImagePool", false, null);
                if ((member != null) && (member.Value != null))
                {
                    string val = member.Value.ToString();
                    member = GetVisualElemMember(
                        "m_pDynamicImagePool..m_stImagePool", false, null);
                    if (member == null)
                    {
                        // The old pool name is wrapped in single quotes before it is stored in the
                        // dynamic pool member, and only when that member does not exist yet.
                        String value = String.Format("'{0}'", val);
                        _ = GetVisualElemMember(
                            "m_pDynamicImagePool..m_stImagePool", true,
                            value);
                    }
                }
            }

            // Event handlers are attached to the final delegate. Delegates replaced during the
            // migration above never receive them.
            _veVisualElem.ElementDescriptionChanged += new VisualElementDescriptionChangedHandler(OnElementDescriptionChanged);

            VisualRectElem rect = this._veVisualElem as VisualRectElem;
            if (rect != null)
            {
                rect.RectangleChanged += new VisualElementRectangleChangedHandler(OnRectangleChanged);
            }
            this._memberList.SetOwner(this);

			if(this._stName == "Group" || this._stName == "GroupBox")
			{
				foreach(IVisualElem elem in this.NestedElements)
				{
					if(elem is IVisualElem13)
						((IVisualElem13)elem).NestedElementParent = this;
				}
			}
			// This refresh drops the cached trees and property-view maps built before the element
			// was migrated.
			this.Update(VisualUpdateFlags.TargetSelection);
        }

		void AttachToFrameInfo()
		{
			Debug.Assert(_FrameInfo != null);
			ITypeNode refMemberType = null;

			IVisualElemMember refMember = GetVisualElemMember("m_References", true, null);

			IVisualElemMember refMemberTab = null;
			if(this.ElementName.Equals("TabControl") && this.DescriptionTree != null)
			{
				foreach(ITypeNode tn in this.DescriptionTree.TypeNodes)
				{
					if(tn.CompletePath.Equals("Tabs"))
					{
						refMemberType = tn;
						break;
					}
				}
				refMemberTab = GetVisualElemMember("Tabs", true, refMemberType);
			}
			
			// For each dynamic array in the references member, the frame info is overwritten, so
			// the last one found wins.
			foreach(ITypeNode obj in (ITypeNode)refMember.Value)
			{
				if(obj is IDynamicArrayNode) 
				{
					_FrameInfo.FrameElementInfo = new KeyValuePair<DynamicArrayNode,GenericVisualElem>((DynamicArrayNode)obj, this);
				}
			}
			if(refMemberTab != null)
			{
				foreach(ITypeNode obj in (ITypeNode)refMemberTab.Value)
				{
					if(obj is IDynamicArrayNode) 
					{
						_FrameInfo.FrameElementInfoTab = new KeyValuePair<DynamicArrayNode,GenericVisualElem>((DynamicArrayNode)obj, this);
					}
				}
			}

			_FrameInfo.FrameReferenceChanged += new FrameReferenceChangeHandler(OnFrameReferenceChanged);
		}

        public override void BeforeSerialize()
        {
            if (_visualElemDelegate != null)
            {
                _bDelayedAfterSerialize = _visualElemDelegate.NeedsAfterSerialize();
            }
        }

        /// <summary>
        /// Runs only when BeforeSerialize asked for it. The flag is cleared after one run.
        /// </summary>
        void AfterSerialize()
        {
            if (_bDelayedAfterSerialize)
            {
                if (_visualElemDelegate != null)
                {
                    IVisualElemDelegate3 delegate3 = _visualElemDelegate as IVisualElemDelegate3;
                    if (delegate3 != null)
                    {
                        delegate3.AfterSerialize2(this, this);
                    }
                    else
                    {
                        _visualElemDelegate.AfterSerialize(this.DescriptionTree, this);
                    }
                    _bDelayedAfterSerialize = false;
                }
            }
        }

        /// <summary>
        /// This replaces the member list with one built from the deprecated tree, then drops that
        /// tree so the conversion runs once.
        /// </summary>
        public void CreateMemberListFromDescriptionTree()
        {
            _memberList = new VisualElemMemberList();
            _memberList.SetOwner(this);
            VisualElemMemberListGeneratorVisitor visitor = new VisualElemMemberListGeneratorVisitor(_memberList);
            _DescriptionTreeDeprecated.Accept(visitor);
            _DescriptionTreeDeprecated = null;
        }
        #endregion

        #region IVisualClientObject2 Members

        /// <summary>
        /// A copy goes through the same upgrade steps as a loaded element.
        /// </summary>
        public IVisualElem Duplicate()
        {
            GenericVisualElem dup = (GenericVisualElem)this.Clone();
            dup.AfterDeserialize();
            return dup;
        }
        #endregion

        #region IDescriptionTreeProvider Members
        public object GetPropertyRootNode()
        {
            return GetPropertyRootNode(false);
        }
        #endregion

        #region Helper

        /// <summary>
        /// Builds a dotted path from the root. Example: Root &gt; Colors &gt; Fill gives
        /// "Root.Colors.Fill".
        /// </summary>
        public string GetCompletePath(PELTELOR.ElreVia.PropertyView.IPropertyViewNode node)
        {
            string sPath = node.Item.Name;
            PELTELOR.ElreVia.PropertyView.IPropertyViewNode parentNode;
            parentNode = node.ParentNode;
            while (parentNode != null)
            {
                sPath = parentNode.Item.Name + "." + sPath;
                parentNode = parentNode.ParentNode;
            }
            return sPath;
        }
        #endregion

        #region Specials

        private IComplexPropertyChangeListener GetComplexPropertyChangeListener(ITypeNode typeNode)
        {
            IComplexPropertyChangeListener listener = null;
            if (typeNode.Attributes.HasAttribute("ComplexPropertyChangeListener"))
            {
                string type = typeNode.Attributes.GetAttributeValue("ComplexPropertyChangeListener");
                // The attribute value must be a GUID string; any other format makes this throw.
                listener = APEnvironment.TryCreateComplexPropertyChangeListener(new Guid(type));
                if (listener == null)
                {
                    string msg = String.Format(Strings.NoIComplexPropertyChangeListener_Message, type);
                    APEnvironment.MessageService.Error(msg, "VisualElem_NoIComplexPropertyChangeListener_Message");
                }
            }
            return listener;
        }
        #endregion

        #region given

        private bool IsTextChange(ITypeNode typeNode)
        {
            bool res = false;
            if (typeNode != null)
            {
                res = typeNode.CompletePath.EndsWith("m_StaticTexts.pstText")
                || typeNode.CompletePath.EndsWith("m_StaticTexts.pstToolTip")
                || VisuUtilities.TextParameterStructure.IsTextFrameInterfaceParameter(typeNode);
            }
            return res;
        }

        private bool AcceptsTextListEnum(ITypeNode typeNode)
        {
            return (typeNode != null) && typeNode.Attributes.HasAttribute("AcceptsTextListEnum");
        }

        private bool IsImageChange(long id, ITypeNode node)
        {

            // With several image ID nodes, only the node being changed is bound, and it is created
            // if missing. With a single one, that node is bound without creating it.
            ITypeNode[] idNodes = Utilities.FindTypeNodesByAttribute(this._originalDescriptionTree, "ImageIdNode");
            if ( (idNodes != null) && (idNodes.Length>0) && (idNodes[0] != null) )
            {
                if (idNodes.Length > 1)
                {
                    foreach (ITypeNode tn in idNodes)
                    {
                        if (node.CompletePath == tn.CompletePath)
                        {
                            _vemImageId = GetVisualElemMember(node.CRCIdNumber, node.Name, true, null);
                        }
                    }
                }
                else 
                {
                    _vemImageId = GetVisualElemMember(idNodes[0].CRCIdNumber, idNodes[0].Name, false, null /* don't use default */);
                }
            }
            else if (node != null && node.Attributes.HasAttribute("ImageIdNode"))
            {
                _vemImageId = GetVisualElemMember(node.CRCIdNumber, node.Name, true, null /* don't use default */);
            }
            // The cached image member from an earlier call stays in use when no node matched this
            // time.
            return (_vemImageId != null) && (_vemImageId.Id == id);
        }

        private bool IsObjectWrapperChange(PELTELOR.ElreVia.PropertyView.IPropertyViewNode pn, ArrayList values)
        {
            // A constant with an optional expression is never handled as a wrapper change. Only
            // the first value is examined, so the list must not be empty.
            if (values[0] is IConstantWithOptionalExpression)
            {
                return false;
            }
            return pn.Item.ObjectWrapper != null;
        }

        private bool IsPropertyViewItemTagChange(PELTELOR.ElreVia.PropertyView.IPropertyViewNode pn)
        {
            return (pn.Item.Tag is PropertyViewItemTag);
        }
        #endregion

	}
}
