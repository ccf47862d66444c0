/*
 * Serializes monitoring address descriptions into tagged service requests, picking a writer for
 * each description by its runtime type. AddressInfoWriterCollection maps a concrete type to a
 * writer by testing it against a table of registered key types, and caches the answer. Each writer
 * emits one tag layout for reading, writing or forcing a value. Compound and property writers nest
 * the description they point at by calling back into AddAddressInfo, which in turn asks the
 * collection for the nested writer. So a request is built by recursion down the address chain.
 * IsSupported runs down that same chain to check, before anything is written, that every
 * referenced description has a writer and is supported.
 */
using System;  
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// Static lookup from an address description's runtime type to the writer that serializes it;
	/// there is no removal, and entries are only added.
	/// </summary>
	internal static class AddressInfoWriterCollection
	{
        /// <summary>
        /// Static field initializers run before this body, so both dictionaries already exist here
        /// even though they are declared below.
        /// </summary>
        static AddressInfoWriterCollection()
        {
            s_dictItfType2Writer.Add(typeof(IAbsoluteAddressInfo), new AbsoluteAddressInfoWriter());
            s_dictItfType2Writer.Add(typeof(IPropertyAddressInfoExtended), new ExtendedPropertyAddressInfoWriter());
            s_dictItfType2Writer.Add(typeof(IPropertyAddressInfo), new PropertyAddressInfoWriter());  
		    s_dictItfType2Writer.Add(typeof(ICompoAddressInfo), new  CompoAddressInfoWriter());
			s_dictItfType2Writer.Add(typeof(IBitAddressInfo), new  BitAddressInfoWriter() );
            s_dictItfType2Writer.Add(typeof(IDeRefAccessInfo2), new DeRefAddressInfoWriter());
            s_dictItfType2Writer.Add(typeof(IStackRelativeAddressInfo), new StackRelativeAddressInfoWriter());
            s_dictItfType2Writer.Add(typeof(IArrayAccessAddressInfo2), new ArrayAccessAddressInfoWriter());
            s_dictItfType2Writer.Add(typeof(IOperatorAddressInfo), new OperatorAddressInfoWriter());
            s_dictItfType2Writer.Add(typeof(ISignedConstantAddressInfo), new SignedConstantAddressInfoWriter());
            s_dictItfType2Writer.Add(typeof(IFunctionAddressInfo), new FunctionAddressInfoWriter());
			s_dictItfType2Writer.Add(typeof(ParameterAddressInfo), new ParameterAddressInfoWriter());
	    }

		/// <summary>
		/// Resolves a writer in two stages: an exact hit in the per-type cache, otherwise a scan of
		/// the registered key types for the first one the concrete type is assignable to. If a type
		/// matches several keys, the dictionary's enumeration order decides which writer it gets.
		/// Null input returns null and leaves the cache unchanged.
		/// </summary>
		public static IAddressInfoWriter GetAddressInfoWriter(IAddressInfo addrInfo) {
			if (addrInfo == null) {
				return null;
			}
			Type type = addrInfo.GetType();
            IAddressInfoWriter adrInfoWriter;
            // A cached null is also a hit, so a type that matched nothing earlier returns null
            // here without repeating the scan.
            if (s_dictType2Writer.TryGetValue(type, out adrInfoWriter))
                return adrInfoWriter;

            foreach (KeyValuePair<Type, IAddressInfoWriter> kv in s_dictItfType2Writer) 
            {
                if (kv.Key.IsAssignableFrom(type)) 
                {
                    s_dictType2Writer.Add(type, kv.Value);
                    return kv.Value;
                }
            }
			// Caching null for an unmatched type means later lookups for it skip the scan.
			s_dictType2Writer.Add(type, null);
			return null;
		}

        /// <summary>
        /// Registration table filled once by the static constructor, keyed by interface or class
        /// type.
        /// </summary>
        static readonly LDictionary<Type, IAddressInfoWriter> s_dictItfType2Writer = new LDictionary<Type, IAddressInfoWriter>();
        /// <summary>
        /// Cache from concrete runtime type to the resolved writer, possibly null; it fills lazily
        /// on each new type seen.
        /// </summary>
        static readonly LDictionary<Type, IAddressInfoWriter> s_dictType2Writer = new LDictionary<Type, IAddressInfoWriter>(); 
    }

    /// <summary>
    /// Shared defaults for writers: the write size is the description's own Size, forcing and
    /// complex monitoring are off, and there are no referenced descriptions.
    /// </summary>
    internal abstract class AddressInfoWriterBase
    {
        #region internal
        public virtual int GetNecessaryWriteSize(bool bByteSupport, IAddressInfo adrinfo)
        {
            return adrinfo.Size;
        }

		/// <summary>
		/// Recursive support check: fails at once when complex monitoring is off and this writer
		/// needs it. It then fails if any referenced description has no writer or is itself
		/// unsupported, so one unsupported link anywhere in a chain rejects the whole expression.
		/// </summary>
		public virtual bool IsSupported(IAddressInfo addrInfo, bool bComplexMonitoringSupported) {
            if (!bComplexMonitoringSupported && RequiresComplexMonitoringSupport)
				return false;
    		// Null from GetReferencedAddressInfos means a leaf, which counts as supported. An
    		// empty array also ends as true.
    		IAddressInfo[] referenced = GetReferencedAddressInfos(addrInfo);
    		if (referenced != null) {
            	foreach (IAddressInfo refairinfo in referenced) {
    				IAddressInfoWriter writer = AddressInfoWriterCollection.GetAddressInfoWriter(refairinfo);
            		if (writer != null) {
            			if (!writer.IsSupported(refairinfo, bComplexMonitoringSupported))
            				return false;
            		}
            		else {
            			return false;
            		}
            	}
				return true;
			}
			return true;
		}
		
        public virtual bool RequiresComplexMonitoringSupport 
        {
        	get { return false; }
        }
        public virtual bool CanForce
        {
            get { return false; }
        }
        #endregion

        #region protected
        // @param stErrorMsg: may be null
        protected bool AddAddressInfo(IComplexNodeWriter tagList, bool bByteSupport, IAddressInfo addrInfo, int nVarId, out string stErrorMsg) 
        {
            // Overload for callers without a runtime version; it forwards the RTS_VERSION_0000
            // constant as the version.
            return AddAddressInfo(tagList, Constants.RTS_VERSION_0000, bByteSupport, addrInfo, nVarId, out stErrorMsg);
        }
        
        // @param stErrorMsg: may be null
        protected bool AddAddressInfo(IComplexNodeWriter tagList, Version RuntimeVersion, bool bByteSupport, IAddressInfo addrInfo, int nVarId, out string stErrorMsg) 
        {
            // Nested descriptions are always written with null raw data and null force flags, so
            // the inner part is emitted in its read form. The version-aware interface is preferred
            // so the runtime version reaches writers that branch on it.
            IAddressInfoWriter writer = AddressInfoWriterCollection.GetAddressInfoWriter(addrInfo);
            if (writer != null) 
            {
                IAddressInfoWriter2 writer2 = writer as IAddressInfoWriter2;
                if (writer2 != null)
                    return writer2.WriteAddressInfo(tagList, RuntimeVersion, bByteSupport, addrInfo, nVarId, null, null, out stErrorMsg);
                else
                    return writer.WriteAddressInfo(tagList, bByteSupport, addrInfo, nVarId, null, null, out stErrorMsg);
            }
            else if (addrInfo != null) 
            {
                stErrorMsg = "Unknown type of addressInfo '" + addrInfo.GetType().FullName;
                return false;
            }
            else 
            {
                stErrorMsg = "AddressInfo is null";
                return false;
            }
        }
        
        /// <summary>
        /// Writers whose description points at other descriptions return them here so IsSupported
        /// can check them recursively.
        /// </summary>
        protected virtual IAddressInfo[] GetReferencedAddressInfos(IAddressInfo addrInfoOuter)
        {
            // Override this method when referenced data is of concern
        	return null;
        }
        #endregion
    }

    /// <summary>
    /// Writes direct memory accesses given as an area and an offset. The same method covers reads,
    /// whole-value writes and single-bit forces.
    /// </summary>
    internal class AbsoluteAddressInfoWriter : AddressInfoWriterBase, IAddressInfoWriter
    {
        #region IAddressInfoWriter
        public bool WriteAddressInfo(IComplexNodeWriter tagList, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, ushort? usForceFlags, out string stErrorMsg)
        {
            IAbsoluteAddressInfo ai = (IAbsoluteAddressInfo)addrInfo;
            int size = MonH.GetByteSize(ai, bByteSupport);
            // The bit-access tag is used only when there is data to write and BitOffset is not
            // 255. Reads always use the plain access tag, even for bit addresses.
            MonitoringTags monitoringTag = 
                rawDataToWrite == null || ai.BitOffset == 255 ? MonitoringTags.MONITORING_ACCESS
                    : MonitoringTags.BITMONITORING_ACCESS;
            ContentAlignment alignValueBlock = 
                usForceFlags != null ? ContentAlignment.Align40 : ContentAlignment.Align42;
            IDataNodeWriter vv = tagList.AddDataTag((int)monitoringTag, alignValueBlock);
            // Force flags, when present, lead the block, and the different alignment chosen above
            // goes with that extra leading field.
            if (usForceFlags != null)
                vv.Write((ushort)usForceFlags);
            vv.Write((short)ai.Area);
            vv.Write(ai.Offset);
        	// Whole-value write: a ushort length, then the bytes, then zero fill to the block's
        	// alignment.
        	if (rawDataToWrite != null && ai.BitOffset == 255) {
        		// write operation
                vv.Write((ushort)rawDataToWrite.Length);
                vv.Write(rawDataToWrite);
                vv.AlignWithFillByte(0x00);
            }
            else if (rawDataToWrite != null && ai.BitOffset != 255) {
            	// write forces
                int bitOffset = ai.BitOffset;
                // The bit offset is reduced modulo the access unit: BitOffset 11 stays 11 with
                // 16-bit units, and becomes 11 % 8 = 3 with byte support.
                int iByteLength = bByteSupport ? 8 : 16;
                bitOffset %= iByteLength;
                
                // Any nonzero first byte is sent as 1, so only bit state and not byte content
                // reaches the target.
                byte value = (rawDataToWrite[0] == 0x00 ? (byte)0 : (byte)1);
                vv.Write((byte)bitOffset);                
                vv.Write((byte)value);
                vv.Write((ushort)0);                
            }
            else {
                // Read form: the value's byte size from MonH.GetByteSize, then the variable id
                // that the reply will carry.
                vv.Write((short)size);
                vv.Write((short)nVarId.Value);                            	
            }
                        
            stErrorMsg = "";
            return true;
        }
        #endregion

        #region internal
        public bool CanWrite { get { return true; } }


       
        public override bool CanForce
        {
            get { return true; }
        }

        /// <summary>
        /// A bit access occupies one byte with byte support and two bytes otherwise. A BitOffset of
        /// 255 falls back to the full Size.
        /// </summary>
        public override int GetNecessaryWriteSize(bool bByteSupport, IAddressInfo addrInfo)
        {
            IAbsoluteAddressInfo ai = (IAbsoluteAddressInfo)addrInfo;
            if (ai.BitOffset == 255)
            	return ai.Size;
            else {
	            if (!bByteSupport)
    	        	return 2;
    	        else
    	        	return 1;
            }
        }
        #endregion

    }

    /// <summary>
    /// Writes property accesses resolved through getter and setter table offsets. The instance that
    /// owns the property is nested as its own address description inside an outer complex tag.
    /// </summary>
    internal class ExtendedPropertyAddressInfoWriter : AddressInfoWriterBase, IAddressInfoWriter2, IAddressInfoWriter
    {
		#region IAddressInfoWriter2
        public bool WriteAddressInfo(IComplexNodeWriter tagList, Version RuntimeVersion, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, ushort? usForceFlags, out string stErrorMsg)
        {
            IPropertyAddressInfoExtended ai = (IPropertyAddressInfoExtended)addrInfo;
            // A negative getter offset fails even a pure write, because the layout always carries
            // the getter offset. A setter is required only when raw data is given.
            if (ai.VFTableOffsetGet < 0)
            {
                stErrorMsg = Strings.Err_ReadPropNoGet;
                return false;
            }
            if (rawDataToWrite != null && ai.VFTableOffsetSet < 0)
            {
                stErrorMsg = Strings.Err_WritePropNoSet;
                return false;
            }
            
            // The id passed down for the nested instance falls back to the constant 4711 when the
            // caller supplies none.
            int intHandle = nVarId != null ? (int)nVarId : 4711;	

            // cg_gateway, cmd_exp_property_ex	   1N		[tag_gw_exp_info,tag_gw_exp]
            IComplexNodeWriter expList = tagList.AddComplexTag(136);

            // tag_gw_exp_info, areas<0x80	   1N		[tag_exp_addressinfo]
            if (!AddAddressInfo(expList, RuntimeVersion, bByteSupport, ai.InfoInstance, intHandle, out stErrorMsg))
                return false;

            // tag_comp_exp, comp_exp_property_ex	   1N		[tag_compinfo_propex,iec_value]
            IDataNodeWriter propData;
            IPropertyAddressInfoAdditional aiAdd = addrInfo as IPropertyAddressInfoAdditional;
            // Reference-type properties use a different data tag, and only runtimes at or above
            // RTS_VERSION_3560 accept it. The legacy overload passes RTS_VERSION_0000, so it
            // depends on that comparison.
            if (aiAdd != null && aiAdd.IsReferenceType)
            {
                // Above RTV 3.5.6.0, we have support This by Reference extended write and reference (was done by an
                // additional service call in ealier RTVs) and can that handle comp_exp_property_ex (as below
                // ... or we fail for other reasons but never for runtime version!
                if (RuntimeVersion < Constants.RTS_VERSION_3560)
                {
                    stErrorMsg = Strings.Monitoring_InvalidExpression;
                    return false;
                }
                propData = expList.AddDataTag(43, ContentAlignment.Align40);
            }
            else
            {
                propData = expList.AddDataTag(39, ContentAlignment.Align40);
            }

            // Layout after the tag: force flags (0 if none), interface-call flag 1 or 0, size,
            // padding, getter and setter offsets, then optional raw data. No variable id is
            // written in this block.
            propData.Write(usForceFlags != null ? (ushort)usForceFlags : (ushort)0);	// force flags
            if (ai.InterfaceCall)
                propData.Write((ushort)1);
            else
                propData.Write((ushort)0);
            propData.Write((short)((IAddressInfo)ai).Size);			// PropertySize	(Size of the complete expression i.e. the main property 
            // (var instance) AND the member expression/selector's offset (ai.Offset in our case)!)
            propData.Write((short)0);			// padding
            propData.Write(ai.VFTableOffsetGet);
            propData.Write(ai.VFTableOffsetSet);
            if (rawDataToWrite != null)
            {
                propData.Write(rawDataToWrite);
                propData.AlignWithFillByte(0x00);
            }

            stErrorMsg = "";
            return true;
        }
        
        public bool WriteAddressInfo(IComplexNodeWriter tagList, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, ushort? usForceFlags, out string stErrorMsg)
        {
            return WriteAddressInfo(tagList, Constants.RTS_VERSION_0000, bByteSupport, addrInfo, nVarId, rawDataToWrite, usForceFlags, out stErrorMsg);
        }
        #endregion

        #region internal
        public bool CanWrite { get { return true; } }

        public override bool CanForce
        {
            get { return true; }
        }
        
        /// <summary>
        /// Checks if an address info can be forced.
        /// </summary>
        /// <param name="addrInfo">The address info.</param>
        /// <returns><code>true</code> if the address info can be forced; otherwise <code>false</code></returns>
        public bool CanForceSpecificAddressInfo(IAddressInfo addrInfo, Version RuntimeSystemVersion)
        {
            // Ignores both arguments and returns the type-wide CanForce, which this class sets to
            // true.
            return this.CanForce;
        }
        #endregion
    }

    /// <summary>
    /// Writes property accesses given as an instance area and offset plus getter and setter offsets
    /// in a second area. This is a single flat data block, with no nested description.
    /// </summary>
    internal class PropertyAddressInfoWriter : AddressInfoWriterBase,IAddressInfoWriter2, IAddressInfoWriter
    {
		#region IAddressInfoWriter2
        public bool WriteAddressInfo(IComplexNodeWriter tagList, Version RuntimeVersion, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, ushort? usForceFlags, out string stErrorMsg)
        {
            IPropertyAddressInfo ai = (IPropertyAddressInfo)addrInfo;
            // Same precondition as the extended writer: a getter is always needed, and a setter
            // only when writing.
            if (ai.OffsetGet < 0)
            {
                stErrorMsg = Strings.Err_ReadPropNoGet;
                return false;
            }
            if (rawDataToWrite != null && ai.OffsetSet < 0)
            {
                stErrorMsg =Strings.Err_WritePropNoSet;
                return false;
            }

            IDataNodeWriter propData;
            IPropertyAddressInfoAdditional aiAdd = addrInfo as IPropertyAddressInfoAdditional;
            // Reference types again need RTS_VERSION_3560 or later and switch the data tag.
            if (aiAdd != null && aiAdd.IsReferenceType)
            {
                // Above RTV 3.5.6.0, we have support This by Reference extended write and reference (was done by an
                // additional service call in ealier RTVs) and can that handle comp_exp_property_ex (as below
                // ... or we fail for other reasons but never for runtime version!
                if (RuntimeVersion < Constants.RTS_VERSION_3560)
                {
                    stErrorMsg = Strings.Monitoring_InvalidExpression;
                    return false;
                }
                propData = tagList.AddDataTag(42, ContentAlignment.Align40);
            }
            else
            {
                propData = tagList.AddDataTag(32, ContentAlignment.Align40);
            }

            propData.Write(usForceFlags != null ? (ushort)usForceFlags : (ushort)0);		// force flags
            propData.Write((short)ai.AreaInstance);    // area instance        Area indicating the memory layout of the instance structure of the property
            propData.Write((short)ai.AreaProperty);	// area getter/setter    Area q indicating the memory layout of the getter/setter POU
            propData.Write((short)0);			// padding to 4 byte
            propData.Write(ai.OffsetInstance);	// offset instance		- inside instance structure
            propData.Write(ai.OffsetGet);		// getter		  - Byte offset of the getter POU inside the structure in area q
            propData.Write(ai.OffsetSet);		// setter		  - Byte offset of the setter POU inside the structure in area q
            propData.Write((short)((IAddressInfo)ai).Size);			// var Size	
            // The trailing field depends on the mode: written bytes, padded to alignment, replace
            // the variable id that a read request carries.
            if (rawDataToWrite != null)
            {
                propData.Write(rawDataToWrite);
                propData.AlignWithFillByte(0x00);
            }
            else
            {
                propData.Write((short)nVarId);			// var	nVarId
            }

            stErrorMsg = "";
            return true;
        }
        #endregion

        #region IAddressInfoWriter
        public bool WriteAddressInfo(IComplexNodeWriter tagList, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, ushort? usForceFlags, out string stErrorMsg)
        {
            return WriteAddressInfo(tagList, Constants.RTS_VERSION_0000, bByteSupport, addrInfo, nVarId, rawDataToWrite, usForceFlags, out stErrorMsg);
        }
        #endregion

        #region internal
        
        public bool CanWrite { get { return true; } }
      

        public override bool CanForce
        {
            get { return true; }
        }

        /// <summary>
        /// Checks if an address info can be forced.
        /// </summary>
        /// <param name="addrInfo">The address info.</param>
        /// <returns><code>true</code> if the address info can be forced; otherwise <code>false</code></returns>
        public bool CanForceSpecificAddressInfo(IAddressInfo addrInfo, Version RuntimeSystemVersion)
        {
            return this.CanForce;
        }
        #endregion
    }

    /// <summary>
    /// Writes a member access as an offset added to a base description. The base is nested first
    /// inside an outer complex tag, and the offset with any data follows as a separate data tag.
    /// </summary>
    internal class CompoAddressInfoWriter : AddressInfoWriterBase, IAddressInfoWriter2, IAddressInfoWriter
    {
        #region IAddressInfoWriter2
        public bool WriteAddressInfo(IComplexNodeWriter tagList, Version RuntimeVersion, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, ushort? usForceFlags, out string stErrorMsg)
        {
            ICompoAddressInfo ai = (ICompoAddressInfo)addrInfo;
            
            // Force flags are accepted but not written anywhere in this layout.
            IComplexNodeWriter expreq = tagList.AddComplexTag(131);
            int hVar = nVarId != null  ? (int)nVarId : 4711; // We've forgotten our nVarId ...

            // Add var info..
            if (!AddAddressInfo(expreq, RuntimeVersion, bByteSupport, ai.Base, hVar, out stErrorMsg))
                return false;
            
            // The member offset goes after the nested base, and optional write data is padded to
            // alignment.
            IDataNodeWriter expreqt = expreq.AddDataTag(19, ContentAlignment.Align40);
            expreqt.Write(ai.Offset);
            if (rawDataToWrite != null)
            {
                expreqt.Write(rawDataToWrite);
                expreqt.AlignWithFillByte(0x00);
            }
            
            stErrorMsg = "";
            return true;
        }
        
        public bool WriteAddressInfo(IComplexNodeWriter tagList, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, ushort? usForceFlags, out string stErrorMsg)
        {
            return WriteAddressInfo(tagList, Constants.RTS_VERSION_0000, bByteSupport, addrInfo, nVarId, rawDataToWrite, usForceFlags, out stErrorMsg);
        }
        #endregion

        #region internal
        public bool CanWrite { get { return true; } }
        
        /// <summary>
        /// The write size is that of the base, found through the base's own writer. Here the
        /// compound offset does not change the size.
        /// </summary>
        public override int GetNecessaryWriteSize(bool bByteSupport, IAddressInfo adrinfo)
        {
            ICompoAddressInfo ai = (ICompoAddressInfo)adrinfo;
            return AddressInfoWriterCollection.GetAddressInfoWriter(ai.Base).GetNecessaryWriteSize(bByteSupport, ai.Base);
        }

 		/// <summary>
 		/// Exposes the base so IsSupported also validates the base's writer chain.
 		/// </summary>
 		protected override IAddressInfo[] GetReferencedAddressInfos(IAddressInfo addrInfoOuter)
        {
			ICompoAddressInfo addrInfo = (ICompoAddressInfo)addrInfoOuter;
			return new IAddressInfo[] { addrInfo.Base };
        }

        /// <summary>
        /// Returns the inherited CanForce, which is false because this class does not override it.
        /// </summary>
        public bool CanForceSpecificAddressInfo(IAddressInfo addrInfo, Version RuntimeSystemVersion)
        {
            return this.CanForce;
        }
        #endregion
    }
}
