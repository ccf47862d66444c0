/*
 * Packs network variables into one data unit of bounded size, and writes the initializer text for
 * the send or receive function-block instance that handles it. Variables are added one by one
 * while their summed sizes fit the packet. The caller then sets where this unit's items start in
 * the data-item array, and only after that asks for an initializer. Both initializers carry the
 * list identifier, sub-index, item count and a one-byte checksum over the variables' type codes,
 * computed the same way for both directions. Protocol properties and library parameters are passed
 * in on each call rather than stored.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections;
using System.Diagnostics;
using System.Text;

namespace PELTELOR.ElreVia.ApplicationObject
{
    public class NetVarPDO
    {
        /// <summary>
        /// The running size and item count start at zero, so a new unit is empty.
        /// </summary>
        public NetVarPDO(bool bSend, int iListIdentifier, int iSubIndex, INetVarProperties nwProps, int nPacketSize)
        {
            _iListIdentifier = iListIdentifier;
            _iSubIndex = iSubIndex;
            _nPacketSize = nPacketSize;
        }

        /// <summary>
        /// Returns the variable's size when the variable was added. It returns -1 with an error
        /// message for a missing type or a size of zero or less. It returns -1 with stError still
        /// null when the variable is no larger than the packet but more than the space left.
        /// Example with packet size 256 and 252 used: a variable of size 4 is added and gives 4;
        /// one of size 8 gives -1 without error and leaves the unit unchanged.
        /// </summary>
        public int AddVariable(string stVarName, IType type, IPrecompileScope scope, out string stError)
        {
            stError = null;
            if (type == null)
            {
                stError = Helper.I18N("NetVarsError", stVarName);
                return -1;
            }
            // Callers must not pass structure or array types; this assertion checks that only in
            // debug builds.
            Debug.Assert(type.Class != TypeClass.T_STRUCT && type.Class != TypeClass.T_ARRAY, "NetVarPdo invalid variable");
            int siztype = NetVarLanguageModel.GetTypeSize(type, scope);
            if (siztype <= 0)
            {
                stError = Helper.I18N("NetVarsError", stVarName);                
                return -1;   // No suitable size for type  - error
            }
            if (_nCurrentSize + siztype <= _nPacketSize)
            {
                _alVars.Add(new NetVarVariable(stVarName, type, siztype));
                _nCurrentSize += siztype;
                _nItems++;
                return siztype;
            }
            else if (siztype > _nPacketSize)
            {
                _alVars.Add(new NetVarVariable(stVarName, type, siztype));
                stError = Helper.I18N("VariableGreaterThanPacketSizeNotSupported", stVarName);
                return -1;
            }
            return -1;
        }

        #region public property
        public int SubIndex
        {
            get { return _iSubIndex; }
        }

        #endregion
 
        #region

        /// <summary>
        /// Builds a parenthesized list of "name := value, " pairs. For example, with
        /// stVarNameDataItems "items", a data-item index of 3 and 2 items, it starts "(pDataItems
        /// := ADR(items[3]), nDataItems := 2, ". The checksum and acknowledge flags are written as
        /// their upper-cased text. The inhibit and repeat timers each get the configured gap or
        /// interval only when their transmit mode is on, and T#480h otherwise. The event pointer
        /// appears only for event transmission. Library parameters follow, and the diagnosis
        /// pointer closes the list without a trailing comma, so it must stay last.
        /// </summary>
        public string GetTxInit(INetVarProperties nwProps, INetVarLibrary netVarLib, ISignature signSendFB, string stVarNameDataItems, string stVarNameDiag, int iIndex)
        {
            StringBuilder output = new StringBuilder();
            output.Append("(");
            //pDataItems
            output.Append("pDataItems := ");
            // Uses the offset set through SetIndexInDataItems; if that was never called, the unit
            // points at element 0.
            output.AppendFormat("ADR({0}[{1}]), ", stVarNameDataItems, _iIndexInDataItems);
            //nDataItems
            output.Append("nDataItems := ");
            output.AppendFormat("{0}, ", _nItems);
            //nIndex
            output.Append("nIndex := ");
            output.AppendFormat("{0}, ", _iListIdentifier);
            //nSubIndex
            output.Append("nSubIndex := ");
            output.AppendFormat("{0}, ", _iSubIndex);
            //bWithChecksum
            output.Append("bWithChecksum := ");
            output.AppendFormat("{0}, ", nwProps.Checksum.ToString().ToUpperInvariant());
            //byChecksum
            output.Append("byChecksum := ");
            output.AppendFormat("{0}, ", ComputeCheckSum());
            //bWithAcknowledge
            output.Append("bWithAcknowledge := ");
            output.AppendFormat("{0}, ", nwProps.Acknowledge.ToString().ToUpperInvariant());
            //InhibitTimer
            string stTimeout = "T#480h";
            if (nwProps.TransmitOnChange)
                stTimeout = nwProps.MinimumGap;
            output.Append("InhibitTimer := ");
            output.AppendFormat("(PT := {0}), ", stTimeout);
            //RepeatTimer
            stTimeout = "T#480h";
            if (nwProps.TransmitCyclic)
                stTimeout = nwProps.Interval;
            output.Append("RepeatTimer := ");
            output.AppendFormat("(PT := {0}), ", stTimeout);
            //bExpressionValue
            if (nwProps.TransmitOnEvent)
            {
                output.Append("pbExpression := ");
                output.AppendFormat("ADR({0}), ", nwProps.EventVariable);
            }

            // Only parameters whose signature is the same object as the given block are written.
            // Because Parameter keys by setting name, a name also declared on the manager belongs
            // to the manager and is skipped here. A value stored in the properties wins over the
            // parameter's default. The text is then formatted for the parameter's type.
            foreach (INetVarParameter param in netVarLib.Parameter)
            {
                if (signSendFB == param.Signature) // Is Parameter related to current SendFB or manager?
                {
                    string stValue;
                    if (!nwProps.GetParameterValue(param.Name, out stValue))
                        stValue = param.DefaultValue;
                    stValue = NetVarLanguageModel.FormatInitValue(stValue, param.Type);
                    output.AppendFormat("{0} := {1}, ", param.VariableName, stValue);
                }
            }
            output.Append("pNetVarPDO_Tx_Diagnosis := ");
            output.AppendFormat("ADR({0}[{1}])", stVarNameDiag, iIndex);
            output.Append(")");
            return output.ToString();
        }

        /// <summary>
        /// Same layout as GetTxInit, but without the checksum and acknowledge flags, the inhibit
        /// and repeat timers and the event pointer. The receive timeout is twice the send interval,
        /// written as a sum: an interval of T#100ms gives "(PT := T#100ms + T#100ms)". When cyclic
        /// transmission is off, the timeout is T#0ms.
        /// </summary>
        public string GetRxInit(INetVarProperties nwProps, INetVarLibrary netVarLib, ISignature signReceiveFB, string stVarNameDataItems, string stVarNameDiag, int iIndex)
        {
            StringBuilder output = new StringBuilder();
            output.Append("(");
            //pDataItems
            output.Append("pDataItems := ");
            output.AppendFormat("ADR({0}[{1}]), ", stVarNameDataItems, _iIndexInDataItems);
            //nDataItems
            output.Append("nDataItems := ");
            output.AppendFormat("{0}, ", _nItems);
            //nIndex
            output.Append("nIndex := ");
            output.AppendFormat("{0}, ", _iListIdentifier);
            //nSubIndex
            output.Append("nSubIndex := ");
            output.AppendFormat("{0}, ", _iSubIndex);
            //byChecksum
            output.Append("byChecksum := ");
            output.AppendFormat("{0}, ", ComputeCheckSum());
            //TimeOut
            string stTimeout = "T#0ms";
            if (nwProps.TransmitCyclic)
                stTimeout = nwProps.Interval + " + " + nwProps.Interval;
            output.Append("TimeOut := ");
            output.AppendFormat("(PT := {0}), ", stTimeout);

            foreach (INetVarParameter param in netVarLib.Parameter)
            {
                if (signReceiveFB == param.Signature) // Is Parameter related to current ReceiveFB or manager?
                {
                    string stValue;
                    if (!nwProps.GetParameterValue(param.Name, out stValue))
                        stValue = param.DefaultValue;
                    stValue = NetVarLanguageModel.FormatInitValue(stValue, param.Type);
                    output.AppendFormat("{0} := {1}, ", param.VariableName, stValue);
                }
            }
            output.Append("pNetVarPDO_Rx_Diagnosis := ");
            output.AppendFormat("ADR({0}[{1}])", stVarNameDiag, iIndex);
            output.Append(")");
            return output.ToString();
        }

        #endregion

        /// <summary>
        /// One byte of this code per variable goes into the checksum. The numeric values are
        /// therefore part of the result, and changing any of them changes the checksum computed for
        /// every unit using that type.
        /// </summary>
        private enum TypeClassV23 : byte
        {
            TYPE_BOOL      = 0,
            TYPE_INT       = 1,
            TYPE_BYTE      = 2,
            TYPE_WORD      = 3,
            TYPE_DINT      = 4,
            TYPE_DWORD     = 5,
            TYPE_REAL      = 6,
            TYPE_TIME      = 7,
            TYPE_STRING    = 8,
            TYPE_ARRAY     = 9,
            TYPE_ENUM      = 10,
            TYPE_USERDEF   = 11,

            TYPE_BITORBYTE = 12,
            TYPE_POINTER   = 13,
            TYPE_SINT      = 14,
            TYPE_USINT     = 15,
            TYPE_UINT      = 16,
            TYPE_UDINT     = 17,
            TYPE_DATE      = 18,
            TYPE_TOD       = 19,
            TYPE_DT        = 20,
            TYPE_VOID      = 21,
            TYPE_LREAL     = 22,
            TYPE_REF       = 23,
            TYPE_SUBRANGE  = 24,
            TYPE_LBITORBYTE= 25,
            TYPE_LINT      = 26,
            TYPE_ULINT     = 27,
            TYPE_LWORD     = 28,
            MAXNUMTYPES    = 29
        };

        /// <summary>
        /// Any type class not listed falls back to the boolean code, so such a type gives the same
        /// checksum byte as BOOL.
        /// </summary>
        private static TypeClassV23 GetV32TypeClass(TypeClass tc)
        {
            switch (tc)
            {
                case TypeClass.T_BOOL           : return TypeClassV23.TYPE_BOOL;
                case TypeClass.T_BIT            : return TypeClassV23.TYPE_BITORBYTE;
                case TypeClass.T_BIT8           : return TypeClassV23.TYPE_BYTE;
                case TypeClass.T_BIT16          : return TypeClassV23.TYPE_WORD;
                case TypeClass.T_BIT32          : return TypeClassV23.TYPE_DWORD;
                case TypeClass.T_BIT64          : return TypeClassV23.TYPE_LWORD;
                case TypeClass.T_SINT           : return TypeClassV23.TYPE_SINT;
                case TypeClass.T_INT            : return TypeClassV23.TYPE_INT;
                case TypeClass.T_DINT           : return TypeClassV23.TYPE_DINT;
                case TypeClass.T_LINT          : return TypeClassV23.TYPE_LINT;
                case TypeClass.T_USINT          : return TypeClassV23.TYPE_USINT;
                case TypeClass.T_UINT           : return TypeClassV23.TYPE_UINT;
                case TypeClass.T_UDINT          : return TypeClassV23.TYPE_UDINT;
                case TypeClass.T_ULINT          : return TypeClassV23.TYPE_ULINT;
                case TypeClass.T_REAL           : return TypeClassV23.TYPE_REAL;
                case TypeClass.T_LREAL          : return TypeClassV23.TYPE_LREAL;
                case TypeClass.T_STRING         : return TypeClassV23.TYPE_STRING;
                case TypeClass.T_TIME           : return TypeClassV23.TYPE_TIME;
                case TypeClass.T_DATE           : return TypeClassV23.TYPE_DATE;
                case TypeClass.T_DT             : return TypeClassV23.TYPE_DT;
                case TypeClass.T_TOD            : return TypeClassV23.TYPE_TOD;
                case TypeClass.T_POINTER        : return TypeClassV23.TYPE_POINTER;
                case TypeClass.T_SUBRANGE       : return TypeClassV23.TYPE_SUBRANGE;
                case TypeClass.T_ENUM           : return TypeClassV23.TYPE_ENUM;
                case TypeClass.T_ARRAY          : return TypeClassV23.TYPE_ARRAY;
                case TypeClass.T_STRUCT         : return TypeClassV23.TYPE_USERDEF;
                case TypeClass.T_VOID           : return TypeClassV23.TYPE_VOID;
            }
            return TypeClassV23.TYPE_BOOL;
        }

        /// <summary>
        /// Feeds one type-code byte per variable, in the order the variables were added, to CRC32,
        /// then reduces the result modulo 255. The checksum thus lies between 0 and 254: a CRC of
        /// 1000 gives 1000 mod 255 = 235. It depends only on type classes and their order.
        /// Reordering variables changes it, while renaming them does not.
        /// </summary>
        public byte ComputeCheckSum()
        {
            byte[] dataTypes = new byte[_alVars.Count];

			/* compute checksum for all datatypes of all variables -------------------------------------------------*/
			for (int i = 0; i < _alVars.Count; i++)
			{				
                NetVarVariable variable = _alVars[i] as NetVarVariable;
				/* convert V3TYPE_XXX to V2 types */
                dataTypes[i] = (byte)GetV32TypeClass(variable.VarType.Class);
			}
            
			CRC32 crc = new CRC32();
			crc.Update(dataTypes, _alVars.Count);
			uint uiUnsignedChecksum = crc.Finish();

			return (byte)( (long)uiUnsignedChecksum % 255);
        }

        #region private member
        int _nPacketSize;
        /// <summary>
        /// Variables of this unit in the order added. Variables returns this same list, so changes
        /// made through it alter the checksum and the initializers.
        /// </summary>
        ArrayList _alVars = new ArrayList();
        int _iListIdentifier;
        int _iSubIndex;
        int _nCurrentSize;
        /// <summary>
        /// Start of this unit's items within the data-item array named at init time. It is set by
        /// SetIndexInDataItems and written into both initializers.
        /// </summary>
        int _iIndexInDataItems;
        /// <summary>
        /// Number of variables added by the fitting path of AddVariable; it becomes nDataItems in
        /// both initializers.
        /// </summary>
        int _nItems;
		#endregion

        #region public member

        public ArrayList Variables
        {
            get { return _alVars; }
        }

        public void SetIndexInDataItems(int iIndex)
        {
            _iIndexInDataItems = iIndex;
        }

        public int PacketSize
        {
            get { return _nPacketSize; }
        }

        #endregion  
	}
}
