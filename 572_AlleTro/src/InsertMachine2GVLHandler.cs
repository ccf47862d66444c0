/*
 * Builds variable lists from language-model signatures, shows global-variable and master-module
 * instances as a flat table whose only editable cell is the address, and works out which signature
 * and call kind lie behind a call box. InsertMachineHelper walks a signature; for extended
 * signatures it walks the base signatures first, so inherited variables come before the type's own
 * and each one records the base it came from. MachineModuleInstancesModel fills its rows either
 * from a GVL's variables, skipping names already present under a given parent node, or from the
 * master modules of a slave observer. SigHelper wraps language-model lookups and, when asked,
 * retries an empty lookup after forcing queued libraries to load. The remaining classes supply a
 * message category, a message with no source position and binary clipboard round-tripping.
 */
using AlleTro.Properties;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObjectView;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CertProc.File;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Xml.Schema;
using System.IO;
using MachineService;
using PELTELOR.ElreVia.DeviceObject.ObjectPropertyPages.DeviceIdent;

namespace AlleTro
{
    public static class InsertMachineHelper
    {
        /// <summary>
        /// Splits the variables of a signature into input, in-out and output lists plus one
        /// combined list. Extended signatures take the recursive base-first path; any other
        /// signature is read through its separate Inputs, InOuts, Outputs and Locals collections,
        /// with constants picked out of All. The out lists are always created fresh, so callers get
        /// empty lists rather than null when nothing matches.
        /// </summary>
        public static void GetAllVariables(ISignature signature, out IList<VariableInfo> inputList, out IList<VariableInfo> inOutList, out IList<VariableInfo> outputList, out IList<VariableInfo> allList)
        {
            if (signature == null)
            {
                throw new ArgumentNullException("signature");
            }
            // Every list is assigned before either branch, so no path can leave an out parameter
            // unassigned.
            inputList = new LList<VariableInfo>();
            inOutList = new LList<VariableInfo>();
            outputList = new LList<VariableInfo>();
            allList = new LList<VariableInfo>();

            if (signature is ISignature2)
            {
                // Collects own and inherited variables in one pass; the base-first recursion puts
                // inherited entries at the front.
                LList<VariableInfo> allInUpperCase = new LList<VariableInfo>();
                GetAllVariables((ISignature2)signature, allInUpperCase, null);
                foreach (VariableInfo varInfo in allInUpperCase)
                {
                    // The flags are tested in a fixed order and only the first match counts: a
                    // variable flagged both Input and InOut goes to the input list only. A
                    // variable with none of the five flags is left out of allList.
                    if (varInfo.Variable.GetFlag(VarFlag.Input) == true)
                    {
                        inputList.Add(varInfo);
                        allList.Add(varInfo);
                    }
                    else if (varInfo.Variable.GetFlag(VarFlag.InOut) == true)
                    {
                        inOutList.Add(varInfo);
                        allList.Add(varInfo);
                    }
                    else if (varInfo.Variable.GetFlag(VarFlag.Output) == true)
                    {
                        outputList.Add(varInfo);
                        allList.Add(varInfo);
                    }
                    else if (varInfo.Variable.GetFlag(VarFlag.Local) || varInfo.Variable.GetFlag(VarFlag.Constant) == true)
                    {
                        allList.Add(varInfo);
                    }
                }
                // Returning here keeps the extended-signature variables from being added a second
                // time by the plain collection loops below.
                return;
            }

            foreach (IVariable variableInfo in signature.Inputs)
            {
                VariableInfo variable = new VariableInfo(variableInfo, null); // InheritedFrom ist bei Funktionsbausteinen nicht gesetzt.
                inputList.Add(variable);
                allList.Add(variable);
            }

            foreach (IVariable variableInfo in signature.InOuts)
            {
                VariableInfo variable = new VariableInfo(variableInfo, null); // InheritedFrom ist bei Funktionsbausteinen nicht gesetzt.
                inOutList.Add(variable);
                allList.Add(variable);
            }

            foreach (IVariable variableInfo in signature.Outputs)
            {
                VariableInfo variable = new VariableInfo(variableInfo, null); // InheritedFrom ist bei Funktionsbausteinen nicht gesetzt.
                outputList.Add(variable);
                allList.Add(variable);
            }

            foreach (IVariable variableInfo in signature.Locals)
            {
                VariableInfo variable = new VariableInfo(variableInfo, null); // InheritedFrom ist bei Funktionsbausteinen nicht gesetzt.
                allList.Add(variable);
            }

            // Constants are not reached by the loops above, so the full variable set is scanned
            // and only entries flagged Constant are added.
            foreach (IVariable variableInfo in signature.All)
            {
                if (variableInfo.GetFlag(PELTELOR.ElreVia.Core.LanguageModel.VarFlag.Constant) == true)
                {
                    VariableInfo variable = new VariableInfo(variableInfo, null); // InheritedFrom ist bei Funktionsbausteinen nicht gesetzt.
                    allList.Add(variable);
                }
            }
        }

        /// <summary>
        /// Recurses to the root base first and only then adds this signature's variables. For A
        /// extends B extends C, C's variables come first tagged with C's OrgName, then B's tagged
        /// with B's OrgName, and last A's with the name passed by the caller, which is null at the
        /// top level.
        /// </summary>
        private static void GetAllVariables(ISignature2 signature, IList<VariableInfo> listToFill, string stInheritedFrom)
        {
            ISignature2 baseSig = GetBaseSignature(signature);
            
            if (baseSig != null)
            {
                GetAllVariables(baseSig, listToFill, baseSig.OrgName);
            }

            foreach (IVariable variable in signature.All)
            {
                listToFill.Add(new VariableInfo(variable, stInheritedFrom));
            }
        }

        /// <summary>
        /// Resolves the type named in BaseExpression to its signature. Returns null when there is
        /// no base expression or no precompile context can be found, which is what ends the
        /// recursion above.
        /// </summary>
        private static ISignature2 GetBaseSignature(ISignature2 signature)
        {
            if (signature == null || signature.BaseExpression == null)
            {
                return null;
            }

            IPreCompileContext2 precompContext = GetPrecompileContextOfSignature(signature);
            if (precompContext == null)
            {
                return null;
            }
            // The scope is created with an empty GUID and the base name is then looked up globally
            // inside it.
            IPrecompileScope2 precomScope = precompContext.CreatePrecompileScope(Guid.Empty) as IPrecompileScope2;

            return precomScope.FindSignatureGlobal(signature.BaseExpression) as ISignature2;
        }

        /// <summary>
        /// Chooses where to look up the precompile context. A library signature is matched against
        /// the loaded library contexts by path, ignoring case, and the first match wins; null means
        /// no context carries that path. Otherwise the context comes from a signature lookup by
        /// object GUID, whose returned signature is not needed here.
        /// </summary>
        private static IPreCompileContext2 GetPrecompileContextOfSignature(ISignature signature)
        {
            if (signature == null)
            {
                return null;
            }
            if (!String.IsNullOrEmpty(signature.LibraryPath)) //signature is variable in library
            {
                IPreCompileContext2 foundPrecompContext = null;
                foreach (IPreCompileContext2 precompileContext in APEnvironment.LanguageModelMgr.LibraryContexts)
                {
                    if (String.Equals(signature.LibraryPath, precompileContext.LibraryPath, StringComparison.OrdinalIgnoreCase))
                    {
                        foundPrecompContext = precompileContext;
                        break;
                    }
                }
                return foundPrecompContext;
            }
            else
            {
                IPreCompileContext precompContext;
                APEnvironment.LanguageModelMgr.FindSignature(signature.ObjectGuid, out precompContext);

                return precompContext as IPreCompileContext2;
            }
        }
    }

    /// <summary>
    /// Pairs a variable with the name of the base type it was inherited from; InheritedFrom is null
    /// for variables declared on the signature itself.
    /// </summary>
    public class VariableInfo
    {
        public readonly IVariable Variable;
        public readonly string InheritedFrom;
        /// <summary>
        /// Starts out as the variable's declared initial expression but, unlike the other two
        /// fields, can be replaced later.
        /// </summary>
        public IExpression ExpInitialValue;

        internal VariableInfo(IVariable variable, string stInheritedFrom)
        {
            Variable = variable;
            InheritedFrom = stInheritedFrom;
            ExpInitialValue = variable.Initial;
        }
    }

    /// <summary>
    /// Table model whose rows are all root nodes. Columns are name and type, plus an address column
    /// only when bMMT is true; the node's GetValue answers column index 2 with the address.
    /// </summary>
    class MachineModuleInstancesModel : AbstractTreeTableModel
    {
        public MachineModuleInstancesModel(bool bMMT)
        {
            UnderlyingModel.AddColumn(Resources.ColumnName, System.Windows.Forms.HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, true);
            UnderlyingModel.AddColumn(Resources.ColumnType, System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
            if (bMMT)
            {
                UnderlyingModel.AddColumn(Resources.ColumnAddress, System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
            }
        }

        /// <summary>
        /// Forwards to the underlying model; the index is a column position, so it must match the
        /// column layout built in the constructor.
        /// </summary>
        public void RemoveColumn(int nColumnIdx)
        {
            UnderlyingModel.RemoveColumn(nColumnIdx);
        }

        /// <summary>
        /// Adds one row per variable of a GVL. The GVL's signature is looked up by name in the
        /// precompile context of its application, and exactly one match is required, otherwise
        /// InvalidOperationException is thrown. Each row is named GVL name, dot, variable OrgName,
        /// and is skipped if a child of mmtParent already carries that name.
        /// </summary>
        public void Initialize(IGVLObject gvl, ITreeTableNode mmtParent)
        {
            if (gvl == null)
            {
                throw new ArgumentNullException("gvl == null");
            }
            // The declaration text is read here but the rows are built from the compiled
            // signature, not from this text.
            string stGVLDocument = ((ITextVarDeclObject)gvl.Interface).TextDocument.Text;

            IMetaObjectStub machine = AlleTroHelper.GetApplication(gvl.MetaObject.ProjectHandle, gvl.MetaObject.ObjectGuid);
            IPreCompileContext context = APEnvironment.LanguageModelMgr.GetPrecompileContext(machine.ObjectGuid);
            ISignature[] asig = context.FindSignature(gvl.MetaObject.Name);
            if (asig.Length != 1)
            {
                throw new InvalidOperationException();
            }

            foreach (IVariable var in asig[0].All)
            {
                // For a GVL named Machines and a variable Press1 the row name is Machines.Press1,
                // the two-part form that OrgName on the node later splits again.
                string stName = String.Format(gvl.MetaObject.Name + ".{0}", var.OrgName);
                if (!DoInstanceExistInMMT(mmtParent, stName))
                {
                    AddNode(stName, var.Type);
                }
            }
        }

        /// <summary>
        /// Rows made from a GVL variable have no address yet, so an empty address string is passed
        /// and the node stores it as -1.
        /// </summary>
        public void AddNode(string stName, IType type)
        {
            UnderlyingModel.AddRootNode(new MachineModuleInstanceTreeNode(this, stName, type, ""));
        }

        /// <summary>
        /// Takes name, type text and address straight from the slave item, so a numeric address
        /// shows up in the address column.
        /// </summary>
        public void AddNode(SlaveItem item)
        {
            UnderlyingModel.AddRootNode(new MachineModuleInstanceTreeNode(this, item.InstanceNameIEC, item.TypeNameIEC, item.Address));
        }

        /// <summary>
        /// Linear scan over the children of mmtParent, comparing names upper-cased on both sides,
        /// so Machines.Press1 and MACHINES.PRESS1 count as the same instance.
        /// </summary>
        private bool DoInstanceExistInMMT(ITreeTableNode mmtParent, string stName)
        {
            if (mmtParent == null)
            {
                throw new ArgumentNullException("mmtParent == null");
            }

            for (int i = 0; i < mmtParent.ChildCount; i++)
            {
                MachineModuleInstanceTreeNode node = mmtParent.GetChild(i) as MachineModuleInstanceTreeNode;
                if (stName.ToUpper() == node.Name.ToUpper())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds one row for the master item of each master module the observer holds, in the
        /// observer's order.
        /// </summary>
        public void Initialize(SlaveObserver observer)
        {
            foreach (MasterModule module in observer.MasterModules)
            {
                AddNode(module.Master);
            }
        }

        internal void Remove(MachineModuleInstanceTreeNode mmiNode)
        {
            UnderlyingModel.RemoveRootNode(mmiNode);
        }

        internal void AddNode(MachineModuleInstanceTreeNode mmiNode)
        {
            if (mmiNode == null)
            {
                throw new ArgumentNullException("mmiNode == null");
            }

            UnderlyingModel.AddRootNode(mmiNode);
        }
    }

    /// <summary>
    /// Leaf row of the instance table. It has no children and no parent, and it stores the address
    /// as a short where -1 marks no address.
    /// </summary>
    class MachineModuleInstanceTreeNode : ITreeTableNode
    {
        MachineModuleInstancesModel _model;
        string _stName;
        string _stType;
        /// <summary>
        /// Holds -1 when no valid address is set; any value of 0 or more is shown in the address
        /// column.
        /// </summary>
        short _nAddreess;
        /// <summary>
        /// Set by a successful address edit; nothing in this class sets it back to false.
        /// </summary>
        bool _bAddressChanged;

        /// <summary>
        /// Builds the type text from IType.ToString(). An address that does not parse as a short,
        /// including the empty string, becomes -1; for example "12" gives 12 and "" gives -1.
        /// </summary>
        public MachineModuleInstanceTreeNode(MachineModuleInstancesModel model, string stName, IType type, string stAddress)
        {
            _model = model;
            _stName = stName;
            _stType = type.ToString();
            if (!short.TryParse(stAddress, out _nAddreess))
            {
                _nAddreess = -1;
            }
        }

        public short Address
        {
            get { return _nAddreess; }
            set { _nAddreess = value; }
        }

        public MachineModuleInstancesModel Model
        {
            get { return _model; }
            set { _model = value; }
        } 
        

        /// <summary>
        /// Same as the constructor above but takes the type as ready-made text, as the slave items
        /// supply it.
        /// </summary>
        public MachineModuleInstanceTreeNode(MachineModuleInstancesModel model, string stName, string type, string stAddress)
        {
            _model = model;
            _stName = stName;
            _stType = type;
            if (!short.TryParse(stAddress, out _nAddreess))
            {
                _nAddreess = -1;
            }
        }

        public string Type
        {
            get { return _stType; }
        }

        public string Name
        {
            get { return _stName; }
        }

        /// <summary>
        /// Returns the part after the dot of a GVL.Variable name. For Machines.Press1 it returns
        /// Press1; a name with no dot or with more than one dot, such as A.B.C, throws
        /// InvalidOperationException.
        /// </summary>
        public string OrgName()
        {
            string[] values = Name.Split(new char[] { '.'}); // GVL pointing at HM
            if (values.Length != 2)
            {
                throw new InvalidOperationException();
            }
            else
            {
                return values[1];
            }
        }

        #region ITreeTableNode Members
        /// <summary>
        /// A row never has children, so ChildCount is always 0 and GetChild and GetIndex always
        /// throw.
        /// </summary>
        public int ChildCount { get { return 0; } }
        public bool HasChildren { get { return false; } }

        public ITreeTableNode Parent { get { return null; } }

        public bool AddressChanged
        {
            get { return _bAddressChanged; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new NotImplementedException("There are no children!");
        }

        public int GetIndex(ITreeTableNode node)
        {
            throw new NotImplementedException("There are no children!");
        }

        /// <summary>
        /// Column 0 shows an icon with the name, column 1 the type text, and column 2 the address
        /// or an empty string when it is negative. Any other index returns null.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    return new IconLabelTreeTableViewCellData(Resources.POUSmall.ToBitmap(), _stName);

                case 1:
                    return _stType;

                case 2:
                    if (_nAddreess >= 0)
                    {
                        return _nAddreess;
                    }
                    else
                    {
                        return string.Empty;
                    }
            }

            return null;
        }

        /// <summary>
        /// Only the address column accepts edits; this must stay in step with SetValue, which
        /// throws for columns 0 and 1.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            if (nColumnIndex == 2)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Accepts an address edit in column 2. The value's text must parse as a short and be 0 or
        /// more, so "-3", "abc" and "40000" are all rejected with InvalidCastException and the old
        /// address is kept.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                case 0:
                    throw new NotImplementedException("Value not changeable!");

                case 1:
                    throw new NotImplementedException("Value not changeable!");

                case 2:
                    short nNewAddress;
                    if (!short.TryParse(value.ToString(), out nNewAddress) || nNewAddress < 0)  
                    {
                        throw new InvalidCastException("Only positive integer are allowed values.");
                    }
                    else
                    {
                        _nAddreess = nNewAddress;
                        _model.Sentinel.GetIndex(this);
                        // Raises the change with a null parent and index -1, because rows are root
                        // nodes and have no parent node.
                        _model.RaiseChanged(new TreeTableModelEventArgs(Parent, -1, this));
                        _bAddressChanged = true;
                    }
                    break;
            }
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new NotImplementedException();
        }
        #endregion
    }

    /// <summary>
    /// The TypeGuid attribute ties this category type to a fixed identifier.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{56FC6A10-E2F0-465B-A5BD-707912180F3B}")]
    class RefactoringCategory : PELTELOR.ElreVia.Core.Messages.IMessageCategory2
    {
        #region ISessionCategory Members

        /// <summary>
        /// Messages in this category are removed when the primary project changes.
        /// </summary>
        public bool DeleteOnPrimaryProjectSwitch
        {
            get { return true; }
        }
        #endregion

        #region IMessageCategory Members

        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        public string Text
        {
            get { return "Refactoring"; }
        }

        #endregion
    }

    /// <summary>
    /// Message that points at no object and no source position: empty object GUID, position and
    /// length 0, and project handle -1.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{CA4BC163-7D8E-462B-BE0C-0C6AFD724723}")]
    class CommandDoneMessage : PELTELOR.ElreVia.Core.Messages.IMessage
    {
        private Severity _severity;
        private string _sText;

        /// <summary>
        /// Leaves severity at its default value and the text null.
        /// </summary>
        public CommandDoneMessage()
        {
        }

        public CommandDoneMessage(Severity severity, string sText)
        {
            _severity = severity;
            _sText = sText;
        }

        #region IMessage Members

        public short Length => 0;

        public Guid ObjectGuid
        {
            get { return Guid.Empty; }
        }

        public long Position
        {
            get { return 0; }
        }

        public short PositionOffset
        {
            get { return 0; }
        }

        public int ProjectHandle
        {
            get { return -1; }
        }

        public Severity Severity
        {
            get { return _severity; }
        }

        public string Text
        {
            get { return _sText; }
        }
        #endregion
    }

    /// <summary>
    /// Moves archivable objects to and from a data object as a binary archive stored under a
    /// caller-chosen format name; the same format name must be used to read the data back.
    /// </summary>
    public static class ClipboardHelper
    {
        /// <summary>
        /// Returns null when the data object is null, when it holds no data under the format, or
        /// when that data is not a byte array. Otherwise the bytes are loaded through a binary
        /// archive reader and the root object is returned.
        /// </summary>
        internal static IArchivable ExtractFromRootDataObject(System.Windows.Forms.IDataObject dataObject, string stFormat)
        {
            Byte[] streamData = ((dataObject != null) ? dataObject.GetData(stFormat) : null) as Byte[];
            if (streamData == null) return null;

            System.IO.MemoryStream ms = new System.IO.MemoryStream(streamData);
            IArchiveReader archive = APEnvironment.CreateBinaryArchiveReader();
            archive.Initialize(ms);
            IArchivable archArchivable = archive.Load();

            if (archArchivable == null)
            {
                return null;
            }

            return archArchivable;
        }

        /// <summary>
        /// Saves the object into an in-memory stream with Unicode text encoding and wraps the bytes
        /// in a new data object under the given format. ToArray still returns the bytes after the
        /// memory stream is closed.
        /// </summary>
        internal static System.Windows.Forms.IDataObject CreateDataObject(IArchivable rootObject, string stFormat)
        {
            IArchiveWriter archive = APEnvironment.CreateBinaryArchiveWriter();
            System.IO.MemoryStream dataStream = new System.IO.MemoryStream();
            archive.Initialize(dataStream, System.Text.Encoding.Unicode);
            archive.Save(rootObject);
            dataStream.Close();

            Byte[] streamData = dataStream.ToArray();
            return new System.Windows.Forms.DataObject(stFormat, streamData);
        }
    }

    /// <summary>
    /// Static helpers for looking up signatures, variables and devices through the environment's
    /// managers.
    /// </summary>
    internal abstract class SigHelper
    {
        #region Guids für Objects Networks und Boxes
        /// <summary>
        /// Fixed GUIDs are parsed once, when the class is first initialized.
        /// </summary>
        public static readonly Guid GUID_NETWORK = new Guid("{D9A99D73-B633-47db-B876-A752ACB25871}");
        public static readonly Guid GUID_BOXTREEBOX = new Guid("{ACFC6F68-8E3A-4af5-BF81-3DD512095A46}");
        public static readonly Guid GUID_BOXTREEOPERAND = new Guid("{9DE7F100-1B87-424c-A62E-45B0CFC85ED2}");
        public static readonly Guid GUID_OPERAND = new Guid("{C9B2F165-48A2-4a45-8326-3952D8A3D708}");
        #endregion

      

        /// <summary>
        /// Diese Funktion wurde auf die libGlobal überschrieben, hier FindSignature
        /// die einen String übergibt, übergibt den String jetzt anstelle von null, und ObjectGUID bleibt STandart
        /// </summary>
        /// <param name="ProjectHandle">bleibt konstant</param>
        /// <param name="ObjectGuid">ist nicht empty</param>
        /// <param name="stType">ist nicht gleich null(deswegen Überschreibung)</param>
        /// <param name="opCallType">bleibt Standart </param>
        /// <param name="opCallTypePOU">bleibt standart</param>
        /// <param name="instance">bleibt standart außer FB und State überschrieben</param>
        /// <param name="bForceLoadLibraries"></param>
        /// <returns></returns>
        public static ISignature2 FindSignatureByBoxName(int ProjectHandle, Guid ObjectGuid, string stType, out PELTELOR.ElreVia.Core.LanguageModel.Operator opCallType, out PELTELOR.ElreVia.Core.LanguageModel.Operator opCallTypePOU, out Instance instance, bool bForceLoadLibraries, bool bUseAppGuid)
        {
            // Returns null when ObjectGuid is empty or no signature matches the upper-cased name;
            // stType must not be null when ObjectGuid is set. Only the first match is classified,
            // by its POU type, into a call operator and an instance rule. In the FunctionCall case
            // the result is replaced by the signature of the match's parent object, and in the
            // StateCall case it may be replaced by the match found in the base function block, so
            // the returned signature is not always the first match.
            ISignature sig = null;
            opCallType = PELTELOR.ElreVia.Core.LanguageModel.Operator.None;
            opCallTypePOU = PELTELOR.ElreVia.Core.LanguageModel.Operator.None;
            instance = Instance.NotRequired;
            if (ObjectGuid != Guid.Empty)
            {
                string stTypeUpper = stType.ToUpperInvariant();

                ISignature[] foundSignatures = FindSignaturesByName(ProjectHandle, ObjectGuid, stTypeUpper, bForceLoadLibraries, bUseAppGuid);
                if (foundSignatures.Length > 0)
                {
                    ISignature curSig = foundSignatures[0];

                    sig = curSig;

                    // sigs[0].PouType muss auf [Opeartbox][0].Operator
                    Operator curSigPouType = curSig.POUType;
                    switch (curSigPouType)
                    {
                        //2. Funktion
                        case Operator.FunctionCall:
                            PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext precom;
                            sig = SigHelper.FindSignature(curSig.ParentObjectGuid, out precom, false);
                            // When the function's parent is the calling object itself it is a
                            // plain function call; otherwise the parent's POU type decides.
                            if (sig.ObjectGuid == ObjectGuid)
                            {
                                opCallType = Operator.FunctionCall;
                                instance = Instance.NotRequired;
                            }
                            else
                            {
                                curSigPouType = sig.POUType;
                                switch (curSigPouType)
                                {
                                    // A function under a function block needs a block instance;
                                    // one under an action does not.
                                    case Operator.FunctionBlock: // if method is already in FB
                                        opCallType = Operator.FunctionCall;
                                        opCallTypePOU = Operator.FunctionBlock;
                                        instance = Instance.Required;   // else it may be CanBeEmpty
                                        break;

                                    case Operator.CallAction:
                                        opCallType = Operator.FunctionCall;
                                        opCallTypePOU = Operator.CallAction;
                                        instance = Instance.NotRequired;
                                        break;

                                    default:
                                        opCallType = Operator.None;
                                        opCallTypePOU = Operator.None;
                                        instance = Instance.NotRequired;
                                        break;
                                }
                            }
                            break;

                            //// 3. Fall
                        case Operator.MethodCall: //bleibt so
                            opCallType = Operator.MethodCall;
                            instance = Instance.NotRequired;
                            break;

                            //// 4. Fall
                        case Operator.FunctionBlock:
                            opCallType = Operator.FunctionBlock;
                            instance = Instance.Required;
                            break;

                            //// 5. Fall
                        case Operator.StateCall: //bleibt so
                            // Builds flags that decide whether a state call needs an instance. The
                            // calling object's own signature is checked: if it is a function
                            // block, the method part of the name is looked for in that block and
                            // then in its base block, and the base block is also searched for the
                            // state instance.
                            opCallType = Operator.StateCall;
                        // StateName auch
                        bool blInstanceIsAlreadyInFB = false;
                        bool blMethodIsAlreadyInFB = false;
                        bool blInstanceCanBeEmpty = false;
                        ISignature sigInstanceInBaseFB = null;
                        ISignature sigOfParentOfState = null;
                        ISignature sigOfStateFB = null;
                        ISignature baseSignature = null;

                        PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext tempPrecom;
                        sigOfParentOfState = SigHelper.FindSignature(curSig.ParentObjectGuid, out tempPrecom, false);
                        sigOfStateFB = SigHelper.FindSignature(ObjectGuid, out tempPrecom, false);

                        // use this to check if one is already existent in innermost FB
                        if (sigOfStateFB.POUType == PELTELOR.ElreVia.Core.LanguageModel.Operator.FunctionBlock)
                        {
                            // search if method exists in current (innermost) FB
                            if (stTypeUpper.Contains(sigOfStateFB.Name + "."))
                            {
                                string stMethName = stTypeUpper.Replace(sigOfStateFB.Name + ".", "");
                                ISignature[] foundMethSignatures = SigHelper.FindSignaturesByName(ProjectHandle, ObjectGuid, stMethName, bForceLoadLibraries, bUseAppGuid);
                                if (foundMethSignatures.Length > 0)
                                {
                                    if (foundMethSignatures[0].ObjectGuid == curSig.ObjectGuid)
                                    {
                                        blMethodIsAlreadyInFB = true;
                                    }
                                }
                            }
                            baseSignature = (APEnvironment.LanguageModelMgr as ILanguageModelManager4).GetBaseSignature(sigOfStateFB as ISignature2) as ISignature;
                            if (baseSignature != null)
                            {
                                ISignature[] baseSignatures = FindSignaturesByName(ProjectHandle, baseSignature.ObjectGuid, stTypeUpper, bForceLoadLibraries, bUseAppGuid);
                                // When the base block yields any match by name, the matches found
                                // at the start of the method are scanned for one whose parent is
                                // the base block; the first such match is kept.
                                if (baseSignatures != null && baseSignatures.Length > 0)
                                    foreach (ISignature signatures in foundSignatures)
                                    {
                                        if (signatures.ParentObjectGuid == baseSignature.ObjectGuid)
                                        {
                                            blInstanceIsAlreadyInFB = true;
                                            sigInstanceInBaseFB = signatures;
                                            break;
                                        }
                                    }

                                // search if method exists in base FB
                                if (stTypeUpper.Contains(baseSignature.Name + "."))
                                {
                                    string stMethName = stTypeUpper.Replace(baseSignature.Name + ".", "");
                                    ISignature[] foundMethSignatures = FindSignaturesByName(ProjectHandle, ObjectGuid, stMethName, bForceLoadLibraries, bUseAppGuid);
                                    if (foundMethSignatures.Length > 0)
                                    {
                                        foreach (ISignature sigme in foundMethSignatures)
                                        {
                                            if (sigme.ObjectGuid == curSig.ObjectGuid)
                                            {
                                                blMethodIsAlreadyInFB = true;
                                            }
                                        }
                                    }
                                }

                            }
                        }

                        // The instance may be left empty when the state's parent is the calling
                        // object itself.
                        blInstanceCanBeEmpty = sigOfParentOfState.ObjectGuid == ObjectGuid;

                        // Order of the tests matters. A method found in the block, or an instance
                        // both in the base block and under the caller, requires an instance.
                        // Otherwise a state under the caller may go without one. A state found
                        // only in the base block switches the result to the base match and may go
                        // without an instance. Anything else requires one.
                        if (blMethodIsAlreadyInFB)
                        {
                            instance = Instance.Required;
                        }
                        else if (blInstanceIsAlreadyInFB && blInstanceCanBeEmpty)
                        {
                            instance = Instance.Required;
                        }
                        else if (blInstanceCanBeEmpty)
                        {
                            instance = Instance.CanBeEmpty;
                        }
                        else if (blInstanceIsAlreadyInFB)
                        {
                            sig = sigInstanceInBaseFB;
                            instance = Instance.CanBeEmpty;
                        }
                        else
                        {
                            instance = Instance.Required;
                        }
                        break;
                        // 6. Fall
                        case Operator.CallAction://bleibt so
                            opCallType = Operator.CallAction;
                            instance = Instance.NotRequired;
                            break;

                        default:
                            opCallType = Operator.None;
                            instance = Instance.NotRequired;
                            break;
                    }
                }
            }
            return sig as ISignature2;
        }

        /// <summary>
        /// With bUseAppGuid the lookup passes an empty GUID together with the calling object;
        /// otherwise it uses the project-and-object overload. If nothing is found and forcing is
        /// allowed, libraries are loaded and the search is repeated, always with the
        /// project-and-object overload. The result can be null or empty.
        /// </summary>
        internal static ISignature[] FindSignaturesByName(int nProjectHandle, Guid callingObjectGuid, string stName, bool bForceLoadLibraries, bool bUseAppGuid)
        {
            ISignature[] asGlobal = null;
            if (bUseAppGuid == true)
            {
                ILanguageModelManager21 lmm = APEnvironment.LanguageModelMgr;
                if (lmm != null)
                {
                    asGlobal = lmm.FindSignaturesByName(nProjectHandle, Guid.Empty, callingObjectGuid, stName);
                }
            }
            else
            {
                asGlobal = APEnvironment.LanguageModelMgr.FindSignaturesByName(nProjectHandle, callingObjectGuid, stName);
            }

            if ((asGlobal == null || asGlobal.Length == 0) && bForceLoadLibraries == true)
            {
                ForceLoad();
                asGlobal = APEnvironment.LanguageModelMgr.FindSignaturesByName(nProjectHandle, callingObjectGuid, stName);
            }
            return asGlobal;
        }

        /// <summary>
        /// Looks up by object GUID and, when nothing is found and forcing is allowed, loads queued
        /// libraries and tries once more. The precompile context comes from whichever lookup ran
        /// last.
        /// </summary>
        internal static ISignature FindSignature(Guid guidObject, out IPreCompileContext precom, bool bForceLoadLibraries)
        {
            ISignature sigGlobal = APEnvironment.LanguageModelMgr.FindSignature(guidObject, out precom);

            if (sigGlobal == null && bForceLoadLibraries == true)
            {
                ForceLoad();
                sigGlobal = APEnvironment.LanguageModelMgr.FindSignature(guidObject, out precom);
            }

            return sigGlobal;
        }

        /// <summary>
        /// Gets every variable of a signature with an empty GUID argument, and retries once after
        /// loading libraries when the result is null or empty and forcing is allowed.
        /// </summary>
        internal static IVariable2[] LMM4_GetAllVariables (ISignature2 sign, bool bForceLoadLibraries)
        {
            IVariable2[] variablen = APEnvironment.LanguageModelMgr.GetAllVariables(sign, Guid.Empty);
            if ((variablen == null || variablen.Length == 0) && bForceLoadLibraries == true)
            {
                ForceLoad();
                variablen = APEnvironment.LanguageModelMgr.GetAllVariables(sign, Guid.Empty);
            }
            return variablen;
        }

        /// <summary>
        /// Forces loading on the primary project, so it depends on a primary project being open.
        /// </summary>
        private static void ForceLoad()
        {
            // die libraries sind erst in einer queue und werden noch nicht aufgelöst.
            // Um an die signating zu gelangen müssen wir sie auflösen indem wir auf das projekt (FinishloadProject) oder auf die variable languageModelManager9 ProcessQuededLibraryPrecompileContexts gehen.

            //Load the libraries for the online signature
            APEnvironment.ObjectMgr.FinishLoadProject(APEnvironment.Engine.Projects.PrimaryProject.Handle);
            if (APEnvironment.LanguageModelMgr != null)
                APEnvironment.LanguageModelMgr.ProcessQueuedLibraryPreCompileContexts(true);
        }

        /// <summary>
        /// Compares the TypeGuid attribute on the online device's type with the fixed safety device
        /// type GUID. A null device or a type without the attribute gives false.
        /// </summary>
        internal static bool IsSafetyOnlineDevice(PELTELOR.ElreVia.Core.Online.IOnlineDevice onlineDevice)
        {
            if (onlineDevice == null) return false;
            PELTELOR.ElreVia.Core.Components.TypeGuidAttribute attrib = PELTELOR.ElreVia.Core.Components.TypeGuidAttribute.FromObject(onlineDevice);
            if (attrib == null) return false;

            return attrib.Guid == SigHelper.SafetyOnlineDeviceTypeGuid;
        }

        /// <summary>
        /// Returns the structure of the primary project, or null when no object manager is
        /// available.
        /// </summary>
        internal static IProjectStructure ProjectStructure
        {
            get
            {
                IObjectManager8 objMgr = APEnvironment.ObjectMgr;
                if (objMgr != null)
                    return objMgr.GetProjectStructure(GetPrimaryProjectHandle());
                return null;
            }
        }

        internal static int GetPrimaryProjectHandle()
        {
            return APEnvironment.Engine.Projects.PrimaryProject.Handle;
        }

        /// <summary>
        /// Walks up from objectGuid itself, so a device GUID is returned unchanged. Folders are
        /// left through their project-structure parent node, any other object through its
        /// ParentObjectGuid. For an object in a folder under a device: the object leads to the
        /// folder, the folder leads to the device, and the device GUID is returned. Reaching an
        /// empty GUID means no device above, and Guid.Empty is returned.
        /// </summary>
        internal static Guid GetParentDeviceGuid(int projectHandle, Guid objectGuid)
        {
            Guid parentDeviceGuid = objectGuid;

            while (parentDeviceGuid != Guid.Empty)
            {
                // dieses device holen
                IMetaObject deviceMeta = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, parentDeviceGuid);

                // ist es ein device?
                if (deviceMeta.Object is PELTELOR.ElreVia.DeviceObject.IDeviceObject)
                    return deviceMeta.ObjectGuid;

                // ist es ein ordner ?
                if (deviceMeta.Object is PELTELOR.ElreVia.Core.Objects.IFolderObject)
                {
                    IPSNode node = ProjectStructure.FindNode(deviceMeta.ObjectGuid, true);
                    if (node.IsFolder == true)
                    {
                        parentDeviceGuid = node.ParentNode?.ObjectGuid ?? Guid.Empty;
                        continue; // nächst höheren holen
                    }
                }
                // Reached for non-folder objects and for folder objects whose structure node does
                // not report a folder.
                parentDeviceGuid = deviceMeta.ParentObjectGuid; // wenn nicht ein ordner, vom projekt oder anderem verlassen wir die schleife;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Type GUID checked by IsSafetyOnlineDevice.
        /// </summary>
        private static readonly Guid SafetyOnlineDeviceTypeGuid = new Guid("{01D904A4-7ED9-4e24-9FAA-63CB6578F0C8}");

    }
}
