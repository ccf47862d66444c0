/*
 * Handles the flow-control switch of an online application and finds which variable a force entry
 * targets. The lookup walks a variable's compiled type and builds the access path: array indices
 * are computed from the byte offset, and struct members are visited by recursion. Forces are
 * collected in ForceList. Its keys are AbsoluteAddressInfo or PropertyAddressInfo values, compared
 * by a byte-order-aware comparer so that two bit addresses naming the same physical bit match.
 * DataLocation and CallStackEntry are small value holders whose equality looks only at area and
 * offset. Area reads are passed on to a new AreaDataLoader for each call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.NavigatorControl;
using _3S.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.OnlineManager.ApplicationDataLoader;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
    public partial class OnlineApplication : IOnlineApplication24, ISupportRecycledDataTags
    {
        #region Flow-Control-Members
        /// <summary>
        /// Geht zur Zeit nur ein und aus.
        /// </summary>
        public bool FlowControlEnabled
        {
            get { return _bFlowControlEnabled; }
            set
            {
                // The guid is captured first because disabling resets FlowControlTaskObjectGuid to
                // Empty below, and UpdateNavigator still has to refresh the task that was under
                // flow control.
                Guid guidTaskObject = FlowControlTaskObjectGuid;

                // Both events fire only on a real change. Setting the same value again still runs
                // the reset and the navigator refresh below.
                if (value != _bFlowControlEnabled)
                {
                    _bFlowControlEnabled = value;
                    OnFlowControlEnabledChanged(EventArgs.Empty);
                    // Local subscribers are notified first, then the global online manager.
                    APEnvironment.OnlineMgr.RaiseFlowControlEnabledChanged(this);
                }

                //nur bei vollständigem Abschalten zurücksetzen. 
                //Beim Einschalten müssen die Werte extra geholt werden.
                if (!_bFlowControlEnabled)
                {
                    // This runs on every assignment of false, not only on the change from true.
                    // Cached flow data is cleared against the monitoring instance before
                    // DefineFlowValues is called.
                    _flowHelper.Clear(APEnvironment.OnlineMgr.MonitoringInstance);
                    DefineFlowValues();
                    FlowControlTaskObjectGuid = Guid.Empty;
                }

                UpdateNavigator(guidTaskObject);
            }
        }

        public event EventHandler FlowControlEnabledChanged;
        /// <summary>
        /// If there are no subscribers, nothing happens.
        /// </summary>
        protected virtual void OnFlowControlEnabledChanged(EventArgs e)
        {
            if (FlowControlEnabledChanged != null)
                FlowControlEnabledChanged(this, e);
        }
		
		/// <summary>
		/// The task shown in flow control. The setter above resets it to Guid.Empty when flow
		/// control is switched off, and UpdateNavigator ignores Empty.
		/// </summary>
		public Guid FlowControlTaskObjectGuid { get; set; }
        public bool FlowControlAutoSelectTask { get; set; }
        #endregion

        public BreakpointSorter BreakpointSorter
        {
            get { return _breakpointSorter; }
        }

        #region Helper methods of flow-control
        /// <summary>
        /// Returns the index into comcon.AllTasks of the first non-implicit cyclic task. For
        /// example, with [implicit cyclic, event, cyclic] it returns 2. When no task qualifies, or
        /// the list is empty, it returns 0, the same as when the first task matches.
        /// </summary>
        static int GetFirstCyclicTask(ICompileContext comcon)
        {
            ITaskInfo[] infos = comcon.AllTasks;
            for (int i = 0; i < infos.Length; i++)
            {
                // Entries whose object is not an ITaskObject2 come back as null and are skipped.
                ITaskObject2 task = GetTask(infos[i]);
                if (task != null && task.Implicit == false && task.KindOf == KindOfTask.Cycle && task.Implicit == false)
                    return i;
            }
            return 0;
        }

        static ITaskObject2 GetTask(ITaskInfo taskInfo)
        {
            // The object is read from the primary project, and the "as" cast yields null for
            // objects of any other type.
            return APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, taskInfo.TaskGuid).Object as ITaskObject2;
        }
        #endregion
        /// <summary>
        /// Each open view that is a navigator control gets all sub-objects of the task's parent
        /// object refreshed, so the task and its siblings redraw with the new flow state. An Empty
        /// guid or a null view array makes the call a no-op.
        /// </summary>
        internal static void UpdateNavigator(Guid taskObjectGuid)
        {
            if (taskObjectGuid == Guid.Empty)
                return;

            IView[] views = APEnvironment.Engine.Frame.GetViews();
            if (views == null)
                return;
            foreach (IView v in views)
            {
                INavigatorControl nav = v as INavigatorControl;
                if (nav == null) continue;
                
                int nHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                // The stubs are looked up inside the loop, once per navigator, and give the same
                // result each time.
                IMetaObjectStub taskObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nHandle, taskObjectGuid);
                IMetaObjectStub appObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nHandle, taskObject.ParentObjectGuid);
                nav.UpdateNodes(appObject.SubObjectGuids);
            }
        }

        /// <summary>
        /// A mutable pair of an external function name and its offset into the function pointer
        /// table.
        /// </summary>
        internal class ExtFunctionReferenceTableEntry
        {
            public ExtFunctionReferenceTableEntry(string stFuncName, int iOffsetFuncPointerTable)
            {
                _stFuncName = stFuncName;
                _iOffsetFuncPointer = iOffsetFuncPointerTable;
            }
            public string FuncName
            {
                get { return _stFuncName; }
                set { _stFuncName = value; }
            }
            public int OffsetFuncPointer
            {
                get { return _iOffsetFuncPointer; }
                set { _iOffsetFuncPointer = value; }
            }
            string _stFuncName;
            int _iOffsetFuncPointer; //Offset im Imagepointerteil
        }

        /// <summary>Guckt nach, ob die Variable Ziel des Forces ist.
        /// <para>Bei Array wird rekursiv der Index berechnet und bei Strukt wird rekursiv der
        /// Variablenname angefügt. Sobald Area und Offset passen, ist die Variable gefunden.</para></summary>
        /// <returns>AccessName für diesen Force falls gefunden, andernfalls null</returns>
        static string FindVariable(ForceItem forceItem, ICompileContext comcon, IScope scope, IVariable variable, string stInstancePath, int nBaseArea, int nAbsoluteBaseOffset)
        {
            // Without a location or a compiled type no address can be computed, so the variable
            // cannot match. A recursive caller then goes on to the next member.
            if (variable.DataLocation == null || variable.CompiledType == null)
                return null;

            // iBitOffset stays -1 for non-bit locations. A forced bit offset is a byte, so it can
            // never equal -1 in the default branch.
            int iArea, iOffset, iBitOffset = -1;
            // Relative locations are members inside an enclosing struct. They take the area passed
            // down and add their offset to the absolute base, for example base 100 plus member
            // offset 4 gives 104.
            if (variable.DataLocation.IsRelativ == true)
            {   // relative DataLocation
                iArea = nBaseArea;
                iOffset = nAbsoluteBaseOffset + variable.DataLocation.Offset;
                if (variable.DataLocation.IsBitLocation == true)
                    iBitOffset = variable.DataLocation.BitNr;
            }
            else
            {   // absolute DataLocation
                iArea = variable.DataLocation.Area;
                iOffset = variable.DataLocation.Offset;
                if (variable.DataLocation.IsBitLocation == true)
                    iBitOffset = variable.DataLocation.BitNr;
            }

            // This is the full byte size of the variable, used below to check that the force lies
            // inside it.
            int size = variable.CompiledType.Size(scope);

            switch (variable.CompiledType.Class)
            {
                case TypeClass.Array:
                {
                    // The force must lie entirely within the array's bytes. For an array at 100 of
                    // size 20, a force at 116 of size 4 passes (120 ≤ 120), but one of size 8 does
                    // not.
                    if (forceItem.AddressInfo.Area != iArea
                        || forceItem.AddressInfo.Offset < iOffset
                        || forceItem.AddressInfo.Offset + forceItem.AddressInfo.Size > iOffset + size)
                        break;

                    //Dimensionieren für mehrdimensionale Arrays
                    LList<IArrayDimension[]> aDimensions = new LList<IArrayDimension[]>();
                    // dimensions is the flat list used for the index arithmetic. aDimensions keeps
                    // one group per nested array level, so the path reads "[i][j]" for an array of
                    // arrays and "[i,j]" for a two-dimensional array.
                    LList<IArrayDimension> dimensions = new LList<IArrayDimension>();
                    ICompiledType currentType = variable.CompiledType;
                    // Each nested array level is peeled off until the element type is reached,
                    // which ends as currentType.
                    while (currentType != null && currentType.Class == TypeClass.Array)
                    {
                        aDimensions.Add(((IArrayType) currentType).Dimensions);
                        dimensions.AddRange(((IArrayType) currentType).Dimensions);
                        currentType = ((IArrayType) currentType).Base as ICompiledType;
                    }

                    int nSizeBase = (currentType != null) ? currentType.Size(scope) : 0; //ArrayBasistyp

                    // This is the linear element index. For example, force offset 116, array
                    // offset 100 and element size 4 give 16/4 = 4. A force starting inside an
                    // element rounds down to that element.
                    int index = (forceItem.AddressInfo.Offset - iOffset)/nSizeBase;
                    LList<int> indexValues = new LList<int>();

                    int iTempIndex = index;
                    // The linear index is split into one index per dimension in row-major order.
                    // The stride is the product of the ranges of all later dimensions. With ranges
                    // 3 and 4 and index 7: stride 4 gives 1, remainder 3; stride 1 then gives 3,
                    // so the indices are (1,3).
                    for (int i = 0; i < dimensions.Count; i++)
                    {
                        int iSizeTemp = 1;
                        for (int j = i + 1; j < dimensions.Count; j++)
                        {
                            bool undefined;
                            iSizeTemp *= dimensions[j].Range(out undefined, scope);
                        }

                        int iIndexValue = iTempIndex/iSizeTemp;
                        indexValues.Add(iIndexValue);
                        iTempIndex %= iSizeTemp;
                    }

                    {
                        int iIndexValue = 0;
                        // Zero-based indices are consumed in order across all groups. For example,
                        // ARRAY[1..3, 0..3] with indices (1,3) yields "[2,3]".
                        for (int i = 0; i < aDimensions.Count; i++)
                        {
                            stInstancePath += "[";
                            for (int j = 0; j < aDimensions[i].Length; j++)
                            {
                                if (j != 0) stInstancePath += ",";
                                IArrayDimension dimension = aDimensions[i][j];
                                
                                int iValue = indexValues[iIndexValue++];
                                bool undefined;
                                iValue += dimension.LowerBorderInt(out undefined, scope);
                                // get actual value for that dimension (add start because this counts up from 0, not from
                                // lower bound of array).

                                stInstancePath += iValue.ToString(CultureInfo.InvariantCulture);
                            }
                            stInstancePath += "]";
                        }
                    }

                    //Bitzugriff einer Array-Basis-Struktur?
                    if (currentType != null && currentType.Class == TypeClass.Userdef)
                    {
                        // The element is a struct, so the search recurses into its members. The
                        // base is the start of the computed element (iOffset + index*nSizeBase),
                        // which lets relative member offsets resolve to absolute ones.
                        IUserdefType udBase = (IUserdefType) currentType;
                        ISignature sig = comcon.GetSignatureById(udBase.SignatureId);
                        if (sig != null)
                        {
                            IScope structScope = comcon.CreateIScope(sig.Id);
                            foreach (IVariable structVar in sig.All)
                            {
                                string stAccessNameVar = FindVariable(forceItem, comcon, structScope, structVar, stInstancePath + "." + structVar.OrgName, 
                                    iArea, iOffset + index*nSizeBase);
                                if (stAccessNameVar != null)
                                    return stAccessNameVar;
                            }
                        }
                    }
                    else if (forceItem.AddressInfo.Area == iArea
                        && forceItem.AddressInfo.Offset == iOffset + index*nSizeBase
                        && forceItem.AddressInfo.Size == nSizeBase)
                    {
                        // A non-struct element matches only when the force covers exactly one
                        // whole element in the same area. Otherwise the search falls through to
                        // null.
                        return stInstancePath;
                    }
                    break;
                }
                case TypeClass.Userdef:
                    {
                        // This is the same containment check as for arrays, using the struct's
                        // total size.
                        if (forceItem.AddressInfo.Area != iArea
                            || forceItem.AddressInfo.Offset < iOffset
                            || forceItem.AddressInfo.Offset + forceItem.AddressInfo.Size > iOffset + size)
                            break;
                        IUserdefType udBase = (IUserdefType)variable.CompiledType;
                        ISignature sig = comcon.GetSignatureById(udBase.SignatureId);
                        if (sig == null)
                            break;

                        if (forceItem.PropertyInfo == null)
                        {
                            // For a plain force, each member is tried recursively with the
                            // struct's own start as base. The first member in sig.All that yields
                            // a path wins.
                            IScope structScope = comcon.CreateIScope(sig.Id);
                            foreach (IVariable structVar in sig.All)
                            {
                                string stAccessNameVar = FindVariable(forceItem, comcon, structScope, structVar, stInstancePath + "." + structVar.OrgName,
                                    iArea, iOffset);
                                if (stAccessNameVar != null)
                                    return stAccessNameVar;
                            }
                        }
                        else
                        {
                            //Array von Struct mit Eigenschaft?
                            foreach (ISignature subSig in sig.SubSignatures)
                            {
                                // For a property force, the sub-signature is matched by the area
                                // and offset of its getter against AreaProperty and OffsetGet of
                                // the force. The property name then becomes the last path segment.
                                IDataLocation loc = subSig.FPDataLocation;
                                if (loc.Area == forceItem.PropertyInfo.AreaProperty && loc.Offset == forceItem.PropertyInfo.OffsetGet)
                                {
                                    //get__ abschneiden:
                                    string propName = subSig.OrgName.Replace("__get", "");
                                    return stInstancePath + "." + propName;
                                }
                            }
                        }
                        break;
                    }
                default:
                {
                    // A scalar matches on area and start offset only, and the force size is not
                    // compared.
                    if (forceItem.AddressInfo.Area == iArea && forceItem.AddressInfo.Offset == iOffset)
                    {
                        if (forceItem.AddressInfo.BitOffset != 0xFF) //Force explizit auf eine Variable (ohne Bit-Byte-Verschiebung)
                        {
                            // A bit force matches only a variable located at that same bit.
                            // Byte-aligned variables carry -1 and never match here.
                            if (iBitOffset == forceItem.AddressInfo.BitOffset)
                                return stInstancePath;
                        }
                        else
                        {
                            // A force without a bit offset matches the variable whatever the
                            // variable's own bit number.
                            return stInstancePath;
                        }
                    }
                    break;
                }
            }
            // Null means no match in this subtree, and a recursive caller then tries its next
            // member.
            return null;
        }

        #region IOnlineApplication20 Members

        public event EventHandler<OnlineCancelEventArgs2> BeforeWriteVariables;
        public event EventHandler<OnlineCancelEventArgs2> BeforeForceVariables;

        #endregion

        #region IOnlineInstrumentationProvider Members

        /// <summary>
        /// Returns the stored state-change value or the time of the last status callback. Any other
        /// instrumentation type yields null.
        /// </summary>
        public object GetInstrumentedValue(OnlineInstrumentationType type, object data)
        {
            switch (type)
            {
                case OnlineInstrumentationType.LastChangeOfApplicationState:
                    return _uiLastChangeOfAppState;
                case OnlineInstrumentationType.LastAppStatusCallback:
                    return _dtLastStatusCallback;
                default:
                    return null;
            } 
        }
        /// <summary>
        /// Ermittelt die Adresse des Datenbereichs <paramref name="areaIndex"/>.
        /// </summary>
        public ulong GetAreaStartAddress(int pointerSize, int areaIndex)
        {
            // A new loader is built for each call, so nothing is cached between address reads.
            AreaDataLoader loader = new AreaDataLoader(this, pointerSize, areaIndex);
            return loader.ReadAreaAddress(areaIndex);
        }

        /// <summary>
        /// Liest Daten aus dem angegebenen Bereich.
        /// </summary>
        /// <param name="pointerSize">Die Zeigergröße.</param>
        /// <param name="areaIndex">Index des Bereichs, aus dem gelesen werden soll.</param>
        /// <param name="offset">Offset der zu lesenden daten im angegebenen Bereich</param>
        /// <param name="size">Anzahl zu lesender Bytes.</param>
        /// <param name="sizeRead">Anzahl gelesener Bytes.</param>
        /// <returns>Die gelesenen Bytes.</returns>
        public byte[] ReadFromArea(int pointerSize, int areaIndex, int offset, int size, out int sizeRead)
        {
            AreaDataLoader loader = new AreaDataLoader(this, pointerSize, areaIndex);
            // The read is passed on to a new loader for that area, and the number of bytes
            // actually read comes back through sizeRead.
            return loader.ReadArea(offset, size, out sizeRead);
        }
        #endregion
    }

    /// <summary>
    /// A set of active forces keyed by address. Counter counts accepted additions. Reset empties
    /// the list, marks it unknown, and replaces State with a new object, so anyone holding the old
    /// State reference can tell by comparison that a reset happened.
    /// </summary>
    public class ForceList
    {
        readonly LDictionary<object, ForceItem> _ldictForceItems;

        bool _bUnknown;
        int _nCounter;
        object _state = new object();

        public ForceList(TargetByteOrder bo)
        {
            // This dictionary ensures that forces are applied to pointer areas, too!
            _ldictForceItems = new LDictionary<object, ForceItem>(4, new AbsoluteAddressInfoComparer<object>(bo));
        }

        public void AddForceItem(ForceItem item)
        {
            // Property forces are keyed by their PropertyAddressInfo, all others by
            // AbsoluteAddressInfo. For a duplicate key the first item stays and the counter is not
            // incremented.
            object key = item.PropertyInfo != null ? (object)item.PropertyInfo : item.AddressInfo;
            if (_ldictForceItems.ContainsKey(key))
                return;
            _ldictForceItems.Add(key, item);
            ++_nCounter;
        }

        /// <summary>
        /// The lookup rebuilds a concrete key from the interface, because the comparer applies its
        /// bit logic only to AbsoluteAddressInfo instances and property keys compare through
        /// PropertyAddressInfo.Equals.
        /// </summary>
        public ForceItem GetForceItem(IAddressInfo addressInfo)
        {
            //Bit-Force?
            IBitAddressInfo bitAddressInfo = addressInfo as IBitAddressInfo;
            if (bitAddressInfo != null)
            {
                IAbsoluteAddressInfo baseInfo = bitAddressInfo.Base as IAbsoluteAddressInfo;
                if (baseInfo != null)
                {
                    // The bit address is flattened onto its base area, offset and size with the
                    // bit number as BitOffset. Any stored key naming the same physical bit then
                    // matches, even one written with a different offset. If it is not found, the
                    // result is null without trying the other branches.
                    AbsoluteAddressInfo aiTemp = new AbsoluteAddressInfo(baseInfo.Area, baseInfo.Offset, (byte)bitAddressInfo.BitOffset, baseInfo.Size);
                    ForceItem item;
                    _ldictForceItems.TryGetValue(aiTemp, out item);
                    if (item != null)
                        return item;
                }
            }       
            //Normaler Force?
            else if (addressInfo is IAbsoluteAddressInfo)
            {
                IAbsoluteAddressInfo absoluteAddressInfo = addressInfo as IAbsoluteAddressInfo;
                if (absoluteAddressInfo == null)
                    return null;
                AbsoluteAddressInfo aiTemp = new AbsoluteAddressInfo(absoluteAddressInfo.Area, absoluteAddressInfo.Offset, absoluteAddressInfo.BitOffset, absoluteAddressInfo.Size);
                ForceItem item;
                _ldictForceItems.TryGetValue(aiTemp, out item);
                if (item != null)
                    return item;
            }
            //Property-Force?
            else if (addressInfo is IPropertyAddressInfo)
            {
                IPropertyAddressInfo propertyAddressInfo = addressInfo as IPropertyAddressInfo;
                if (propertyAddressInfo == null)
                    return null;
                // All six fields are copied, because PropertyAddressInfo equality compares every
                // one of them.
                PropertyAddressInfo aiTemp = new PropertyAddressInfo(propertyAddressInfo.Size, propertyAddressInfo.AreaProperty, propertyAddressInfo.OffsetGet, propertyAddressInfo.OffsetSet, propertyAddressInfo.AreaInstance, propertyAddressInfo.OffsetInstance);
                ForceItem item;
                if (_ldictForceItems.TryGetValue(aiTemp, out item) == true)
                    return item;
            }
            return null;
        }

        public void Reset()
        {
            // Besides clearing, the list is marked unknown and gets a new State object.
            _ldictForceItems.Clear();
            IsUnknown = true;
            _nCounter = 0;
            _state = new object();
        }

        #region Properties

        public bool IsUnknown
        {
            get { return _bUnknown; }
            set { _bUnknown = value; }
        }

        public object State
        {
            get { return _state; }
        }

        public int Counter
        {
            get { return _nCounter; }
        }

        #endregion

        public LList<ForceItem> GetAllForceItems()
        {
            // A new list is returned, so later additions or a Reset do not change it. Its order
            // follows the dictionary's enumeration.
            LList<ForceItem> llftmAll = new LList<ForceItem>();
            foreach (System.Collections.Generic.KeyValuePair<object, ForceItem> ftmTemp in _ldictForceItems)
            {
                llftmAll.Add(ftmTemp.Value);
            }
            return llftmAll;
        }
    }

    /// <summary>
    /// Two AbsoluteAddressInfo values that are both bit accesses are equal when area and absolute
    /// bit position agree. Otherwise area, bit offset and offset must agree. Size is never compared
    /// here, unlike AbsoluteAddressInfo.Equals. Other objects fall back to object.Equals.
    /// </summary>
    class AbsoluteAddressInfoComparer<T> : IEqualityComparer<object>
    {
        readonly TargetByteOrder _byteOrder;

        public AbsoluteAddressInfoComparer(TargetByteOrder bo)
        {
            _byteOrder = bo;
        }

        #region IEqualityComparer<object> Members

        public bool Equals(object x, object y)
        {
            bool equal = false;

            AbsoluteAddressInfo aiX = x as AbsoluteAddressInfo;
            if (aiX != null)
            {
                AbsoluteAddressInfo aiY = y as AbsoluteAddressInfo;
                if (aiY != null)
                {
                    if (IsBitAccess(aiX) && IsBitAccess(aiY))
                    {
                        equal = aiX.Area == aiY.Area && 
                                GetTotalBitOffset(aiX, _byteOrder) == GetTotalBitOffset(aiY, _byteOrder);
                    }
                    else
                    {
                        equal = aiX.Area == aiY.Area && aiX.BitOffset == aiY.BitOffset && aiX.Offset == aiY.Offset;
                    }
                    return equal;
                }
            }

            if (x != null && y != null)
                equal = object.Equals(x, y);

            return equal;
        }
        private static bool IsBitAccess(AbsoluteAddressInfo aiAbs)
        {
            // A BitOffset of 0xFF marks an access without a bit, matching the check in
            // FindVariable.
            return aiAbs.BitOffset != 0xFF;
        }

        /// <summary>
        /// Converts a bit number within a value of nSizeBytes into a byte index and a bit within
        /// that byte. For offset 100, size 2 and bit 10: little-endian gives byte 101, bit 2;
        /// most-significant-byte-first gives byte 100, bit 2.
        /// </summary>
        private static void GetByteAndBitOffset(int nOffset, int nBitOffsetOrig, int nSizeBytes, out int nByteIdx, out int nBitOffset, TargetByteOrder byteOrder)
        {
            Debug.Assert(nSizeBytes > 0);
            Debug.Assert(nBitOffsetOrig >= 0 && nBitOffsetOrig < nSizeBytes * 8);

            int nTemp;
            if (byteOrder == TargetByteOrder.MostSignificantByteFirst)
            {
                nTemp = (nSizeBytes - 1) - (nBitOffsetOrig / 8);
            }
            else
            {
                nTemp = nBitOffsetOrig / 8;
            }
            nByteIdx = nOffset + nTemp;
            nBitOffset = nBitOffsetOrig % 8;
        }

        private static int GetTotalBitOffset(AbsoluteAddressInfo aiAbs, TargetByteOrder byteOrder)
        {
            int nByteIdx, nBitOffset;
            // Math.Max(1, Size) treats a zero-size address as one byte, so bit numbers 0 to 7
            // still pass the assertion.
            GetByteAndBitOffset(aiAbs.Offset, aiAbs.BitOffset, Math.Max(1, aiAbs.Size), out nByteIdx, out nBitOffset, byteOrder);
            // For offset 100, size 2 and bit 10 in little-endian order this gives 101*8 + 2 = 810.
            return nByteIdx * 8 + nBitOffset;
        }

        /// <summary>
        /// The hash uses exactly the fields Equals compares, so keys naming the same physical bit
        /// hash alike. Non-bit keys hash area ^ bit offset ^ offset without Size. Other objects use
        /// their own hash.
        /// </summary>
        public int GetHashCode(object obj)
        {
            int nHash = obj != null ? obj.GetHashCode() : 0;

            AbsoluteAddressInfo aiAbs = obj as AbsoluteAddressInfo;
            if (aiAbs != null)
            {
                if (IsBitAccess(aiAbs))
                {
                    nHash = aiAbs.Area ^ GetTotalBitOffset(aiAbs, _byteOrder);
                }
                else
                {
                    nHash = aiAbs.Area ^ aiAbs.BitOffset ^ aiAbs.Offset;
                }
            }

            return nHash;
        }

        #endregion
    }

    public class ForceItem
    {

        /// <summary>
        /// Address, property info and raw value are fixed at construction. The two "before" buffers
        /// stay settable.
        /// </summary>
        public ForceItem(AbsoluteAddressInfo addressInfo, PropertyAddressInfo propInfo, byte[] rawValue)
        {
            AddressInfo = addressInfo;
            PropertyInfo = propInfo;
            RawValue = rawValue;
        }

        #region Properties

        public AbsoluteAddressInfo AddressInfo { get; }

        public PropertyAddressInfo PropertyInfo { get; }

        public byte[] RawValue { get; }

        //Für das Setzen der Outputs (Project->Refresh Force Now)
        public byte[] RawValueBeforeIn
        {
            get;
            set;
        }

        public byte[] RawValueBeforeOut
        {
            get;
            set;
        }

        #endregion
    }

    /// <summary>
    /// An immutable address with value equality over all four fields, including Size. Inside
    /// ForceList the comparer above replaces this equality.
    /// </summary>
    public class AbsoluteAddressInfo : IAbsoluteAddressInfo
    {
        public AbsoluteAddressInfo(int nArea, int nOffset, byte byBitOffset, int nSize)
        {
            Area = nArea;
            Offset = nOffset;
            BitOffset = byBitOffset;
            Size = nSize;
        }

        #region IAbsoluteAddressInfo Members

        public int Size { get; }

        public int Area { get; }

        public int Offset { get; }

        public byte BitOffset { get; }

        #endregion

        public override int GetHashCode()
        {
            // Hashes all four fields, matching Equals.
            return Area.GetHashCode() ^ Offset.GetHashCode() ^ BitOffset.GetHashCode() ^ Size.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            AbsoluteAddressInfo aiAbs = obj as AbsoluteAddressInfo;
            if (aiAbs == null)
                return false;
            return aiAbs.Area == Area && aiAbs.Offset == Offset && aiAbs.BitOffset == BitOffset && aiAbs.Size == Size;
        }
    }

    /// <summary>
    /// The -1 initializers are always overwritten, because the only constructor assigns every
    /// property. Equality and hash cover all six fields.
    /// </summary>
    public class PropertyAddressInfo
    {
        // Größe des Arrays oder der Stringvariable
        public int Size { get; } = -1;
        // AddressToken
        public int AreaProperty { get; } = -1;
        public int OffsetGet { get; } = -1;
        public int OffsetSet { get; } = -1;
        // Adresse der Instanz (falls die Eigenschaft in einem Funktionsblock definiert ist):
        public int AreaInstance { get; } = -1;
        public int OffsetInstance { get; } = -1;

        public PropertyAddressInfo(int nSize, int nAreaProperty, int nOffsetGet, int nOffsetSet, int nAreaInstance, int nOffsetInstance)
        {
            Size = nSize;
            AreaProperty = nAreaProperty;
            OffsetGet = nOffsetGet;
            OffsetSet = nOffsetSet;
            AreaInstance = nAreaInstance;
            OffsetInstance = nOffsetInstance;
        }

        public override int GetHashCode()
        {
            return Size.GetHashCode() ^ AreaProperty.GetHashCode() ^ OffsetGet.GetHashCode() ^ OffsetSet.GetHashCode() ^ AreaInstance.GetHashCode() ^ OffsetInstance.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            PropertyAddressInfo pai = obj as PropertyAddressInfo;
            if (pai == null)
                return false;
            return Size == pai.Size && AreaProperty == pai.AreaProperty
                && OffsetGet == pai.OffsetGet && OffsetSet == pai.OffsetSet 
                && AreaInstance == pai.AreaInstance && OffsetInstance == pai.OffsetInstance;
        }
    }

    /// <summary>
    /// Implements the IDataLocation interface
    /// </summary>
    public class DataLocation : IDataLocation
    {
        /// <summary>
        /// An absolute, byte-aligned location: IsRelativ and IsBitLocation are false and BitNr is
        /// 0xFF.
        /// </summary>
        readonly ushort _usArea;
        readonly int _iOffset;

        public DataLocation(ushort usArea, int iOffset)
        {
            _usArea = usArea;
            _iOffset = iOffset;
        }
        #region IDataLocation Members

        public bool HasRetainLocation
        {
            get { return false; } // no RETAIN support
        }

        public int OffsetRetain
        {
            get { return 0;  }
        }

        public bool IsEqual(IDataLocation locIn)
        {
            // Only DataLocation instances can compare equal. Any other IDataLocation
            // implementation yields false even with the same area and offset.
            DataLocation locThis = locIn as DataLocation;

            if (locThis == null)
            {
                return false;
            }

            return Area == locThis.Area && Offset == locThis.Offset;
        }

        public ushort AreaRetain
        {
            get { return 0xFFFF; } // no RETAIN support
        }

        public bool IsRelativ
        {
            get { return false; }
        }

        public bool IsBitLocation
        {
            get { return false; }
        }

        public ushort Area
        {
            get { return _usArea; }
        }

        public int Offset
        {
            get { return _iOffset; }
        }

        public byte BitNr
        {
            get { return 0xFF; }
        }

        #endregion

        internal bool IsValid()
        {
            return Area != 0xFFFF && Offset != -1;
        }
    }

    public class CallStackEntry : ICallStackEntry2
    {
        /// <summary>
        /// Equality uses only the POU and instance locations. The stack pointer and location
        /// information are ignored.
        /// </summary>
        private readonly IDataLocation _dlPOU;
        private readonly IDataLocation _dlInstance;
        private IDataLocationInformation _dlLocationInfo;
        private readonly ulong _ulStackPointer;

        public CallStackEntry( DataLocation dlPOU, DataLocation dlInstance, ulong ulStackPointer, IDataLocationInformation dlInfo )
        {
            _dlPOU = dlPOU;
            _dlInstance = dlInstance;
            _ulStackPointer = ulStackPointer;
            _dlLocationInfo = dlInfo;
        }

        /// <summary>
        /// Location information starts as null here and can be filled in later through the internal
        /// setter.
        /// </summary>
        internal CallStackEntry(DataLocation dlPOU, DataLocation dlInstance, ulong ulStackPointer)
            : this( dlPOU, dlInstance, ulStackPointer, null )
        {}

        #region ICallStackEntry Members
        public IDataLocation LocationPOU
        {
            get { return _dlPOU; }
        }

        public IDataLocation LocationInstance
        {
            get { return _dlInstance; }
        }

        public IDataLocationInformation LocationInformation
        {
            get { return _dlLocationInfo; }
            internal set { _dlLocationInfo = value; }
        }

        #endregion

        #region ICallStackEntry2 Members

        public ulong StackPointer
        {
            get { return _ulStackPointer; }
        }

        #endregion

        public override bool Equals(object obj)
        {
            // The exact GetType comparison means a subclass instance never equals a base
            // CallStackEntry.
            if (obj == null || this.GetType() != obj.GetType())
                return false;

            CallStackEntry entry = (CallStackEntry)obj;

            // Two entries for the same POU and instance at different stack depths count as equal.
            return this._dlPOU.IsEqual(entry._dlPOU) && this._dlInstance.IsEqual(entry._dlInstance);
        }

        public override int GetHashCode()
        {
            // Built from area and offset of both locations, the same fields that IsEqual compares.
            return _dlPOU.Area.GetHashCode() ^ _dlPOU.Offset.GetHashCode()
                ^ (_dlInstance.Area.GetHashCode() << 16) ^ (_dlInstance.Offset.GetHashCode() * 31);
        }
    }

}
