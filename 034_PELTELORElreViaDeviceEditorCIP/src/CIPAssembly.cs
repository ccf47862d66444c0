namespace PELTELOR.ElreVia.DeviceEditorCIP
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using System;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using System.Text.RegularExpressions;
	using System.Text;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.DeviceEditorCIP.Extensions;
    using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;

    public class CIPAssembly : ICloneable
	{
		public string Name { get; set; } = string.Empty;
        /// <summary>
        /// The internal version of assembly parameter list with all information.
        /// This list contains a list of all parameter that shall be shown at TreeTable. E.g. indirect parameters which value is 0, 
        /// and therefore has no destination, will be at this list but not in the AssemblyParameters list.
        /// </summary>
        private List<AssemblyParameter> AssemblyParametersWithSkippedEntries = new List<AssemblyParameter>();
        /// <summary>
        /// The external version of the assembly parameter list.
        /// Contains only the parameters that will be written to dcf files, for example.
        /// </summary>
        public List<AssemblyParameter> AssemblyParameters { get; set; } = new List<AssemblyParameter>();
		public List<MemberReference> MemberReferenceList { get; set; } = new List<MemberReference>();

		private CIPEDSFile _eds;
		private bool _parsedIsExa = false;
		private uint? _parsedAssemblyInstance;
		private AssemblyType _parsedAssemblyType;
		private string _parsedAssemblyKey;
        private bool _ignoreAllMemberReferences = false;
        private bool _assemblySizeSpecifiedInEds = false;
        private int? _Size;

        /// <summary>
        /// Predefined list of supported MemberReference types
        /// </summary>
        private static SortedList<MemberType, Regex> supportedMemberRegex = new SortedList<MemberType, Regex>()
		{
			{ MemberType.Assembly, new Regex(@"^(Proxy)?Assem(Exa)?\d+$", RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase) },
			{ MemberType.Param, new Regex(@"^Param\d+(:\d+)?$", RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase) },
			{ MemberType.UDINT, new Regex(@"(^\d+$)|(^0[xX][0-9a-fA-F]+$)", RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase) },
			{ MemberType.Empty, new Regex(@"(^$)", RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase) },
			{ MemberType.PackedPath, new Regex(@"^""([0-9a-fA-F][0-9a-fA-F])(( )+([0-9a-fA-F][0-9a-fA-F]))*""$", RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase) }
        };
		public enum MemberType
		{
			Unknown,
			Assembly,
			Param,
			UDINT,
			Empty,
			PackedPath
		}

		public CIPAssembly()
		{
		}

		public CIPAssembly(string key)
		{
			AssemblyKey = key;
		}

		public override string ToString()
		{
			if (this.AssemblyInstance == null)
			{
				return this.Name;
			}
			return string.Format("{0} ({1} 16#{2:X})", this.Name, Strings.TreetableColumnInstance, this.AssemblyInstance.Value);
		}

		public EPath LinkPath { get; set; }

		public uint Descriptor { get; set; }

        /// <summary>
        /// Indicates, whether indirect parameters should be highlighted at device editor
        /// </summary>
        public bool HandleIndirectParameters => !this.ReadDescriptorBit(11);

        /// <summary>
        /// Determines how to handle indirect parameter references, whose values is 0
        /// </summary>
        public IndirectParameterNullHandling IndirectParameterNullHandlingAlgorithm => (IndirectParameterNullHandling)(int)((this.Descriptor & 0xE0) >> 5);

        /// <summary>
        /// Reads a byte from the descriptor field at the given index
        /// </summary>
        /// <param name="index">The index the bit shall be read from inside the descriptor field</param>
        /// <returns>The bit set at the given index position</returns>
        private bool ReadDescriptorBit(int index)
		{
			// The bits are numbered from the least significant bit of the little-endian bytes, so
			// index 11 is mask 0x800.
			var bits = new BitArray(BitConverter.GetBytes(this.Descriptor));
			return bits.Get(index);
		}

        /// <summary>
        /// Is it an assembly object, generated for parameter data instance
        /// </summary>
        public bool IsGenericAssembly { get; set; } = false;

		/// <summary>
		/// Tries to parse the given assembly key and sets the given components like instance, type, ...
		/// </summary>
		private void ParseAssemblyKey()
		{ 
			// The parsed parts are cached against the key and recomputed only when the key
			// changes.
			if (!string.Equals(_parsedAssemblyKey, AssemblyKey))
			{
				_parsedAssemblyInstance = null;
				uint instance;
				if (TryParseAssemblyKey(AssemblyKey, out instance, out _parsedAssemblyType, out _parsedIsExa))
				{
					_parsedAssemblyInstance = instance;
				}
				else 
				{
					_parsedAssemblyType = AssemblyType.Assem;
					_parsedIsExa = false;
				}
				// When the key has no instance, a link path naming exactly one object supplies it.
				if (!_parsedAssemblyInstance.HasValue && LinkPath != null)
				{
					CIPObject[] cipObjects = LinkPath.GetCIPObjects();
					if (cipObjects.Length == 1)
					{
						_parsedAssemblyInstance = cipObjects[0].Instance;
					}
				}
				_parsedAssemblyKey = AssemblyKey;
			}
		}

        /// <summary>
        /// Returns whether this is an EXA assembly
        /// </summary>
        public bool IsExa
		{
			get
			{
				ParseAssemblyKey();
				return _parsedIsExa;
			}
		}

        /// <summary>
        /// Reads the assembly instance from the assembly key
        /// </summary>
        public uint? AssemblyInstance
		{
			get
			{
				ParseAssemblyKey();
				return _parsedAssemblyInstance;
			}
		}

        /// <summary>
        /// Returns the type of the current assembly
        /// </summary>
        public AssemblyType Type
		{
			get
			{
				ParseAssemblyKey();
				return _parsedAssemblyType;
			}
		}

        public string AssemblyKey { get; private set; }

        /// <summary>
        /// Returns a list of all assembly parameter objects filled from member reference lists
        /// </summary>
        private List<AssemblyParameter> EDSParameter
		{
			get
			{
				List<AssemblyParameter> parameterList = new List<AssemblyParameter>();

				if (MemberReferenceList == null)
					return parameterList;

				foreach (MemberReference member in MemberReferenceList)
				{
					if (member.UnshrinkedParamList != null)
					{
						var memberParamList = AssemblyParameterOffsetListExtension.Clone(member.UnshrinkedParamList);

						// The last member is not resized to its declared bit size, so its full
						// parameter list stays available when the assembly grows.
						if (member.BitSize != null && MemberReferenceList.IndexOf(member) != MemberReferenceList.Count - 1)
						{
							AssemblyParameterOffsetListExtension.Resize(memberParamList, Name, (int)member.BitSize, null);
						}
						parameterList.AddRange(memberParamList);
					}
				}
				return parameterList;
			}
		}

        public List<byte> GetData()
		{
			// The buffer is zero-filled to Size bytes. A parameter whose data cannot be obtained
			// or placed leaves its bits zero.
			byte[] assemblyData = new byte[Size];

			if (AssemblyParameters != null)
			{
				List<AssemblyParameterBitOffset> paramBitOffsets = AssemblyParameters.CalculateBitOffsets();
				foreach (AssemblyParameterBitOffset paramOffset in paramBitOffsets)
				{
					try
					{
						var rawData = paramOffset.Parameter.GetData();
						PrmDataUtil.SetValue(assemblyData, paramOffset.BitOffset, rawData.ToArray(), paramOffset.Parameter.AssemblyBitSize);
					}
					catch
					{
						// just go on, don't write this parameter into assemblyData
					}
				}
			}
			return assemblyData.ToList();
		}

		public void SetData(List<byte> assemblyData)
		{
			if (AssemblyParameters == null)
				return;
			byte[] assemblyBytes = assemblyData.ToArray();
			List<AssemblyParameterBitOffset> paramBitOffsets = AssemblyParameters.CalculateBitOffsets();
			foreach (AssemblyParameterBitOffset paramOffset in paramBitOffsets)
			{
				// Bit offsets come only from the non-skipped list, so skipped indirect entries
				// take up no space in the raw data.
				byte[] paramBytes = PrmDataUtil.GetValue(assemblyBytes, paramOffset.BitOffset, paramOffset.Parameter.AssemblyBitSize);
				paramOffset.Parameter.Value = GetValueFromRawBytes(paramOffset, paramBytes);
			}
		}

		private static string GetStringValueFromRawBytes(AssemblyParameterBitOffset assemParamOffset, byte[] rawValue)
		{
			// SSTRING carries a 1-byte length prefix and the other string types a 2-byte
			// little-endian prefix. The counter is a byte count, so for WSTRING the count of 6
			// covers 3 characters.
			int counterSize = assemParamOffset.Parameter.Datatype == (CipDataType.SSTRING) ? 1 : 2;

			if (rawValue.Length < counterSize)
			{
				return string.Empty; // not enough bytes for reading counter
			}
			else
			{
				UInt16 counter = counterSize == 1 ? rawValue[0] : BitConverter.ToUInt16(rawValue, 0);
				if (counter > rawValue.Length - counterSize)
				{
					return string.Empty; // counter valid but not enough bytes for reading string
				}
				else
				{
					byte[] bytes = new byte[counter];
					Array.Copy(rawValue, counterSize, bytes, 0, counter);

					if (assemParamOffset.Parameter.Datatype != (CipDataType.WSTRING))
					{
						return Encoding.Default.GetString(bytes);
					}
					else
						return Encoding.Unicode.GetString(bytes);
				}
			}
		}

		private static string GetValueFromRawBytes(AssemblyParameterBitOffset assemParamOffset, byte[] rawValue)
		{
			try
			{
				if (assemParamOffset.Parameter.Datatype.IsString())
				{
					return GetStringValueFromRawBytes(assemParamOffset, rawValue);
				}
				else
				{
					ICompiledType outputType = IECHelper.GetCompiledType(CIPDataTypeExtension.GetTypeClass(assemParamOffset.Parameter.Datatype).ToString());
					int outputTypeSize = outputType.Size(null);
					List<byte> paramRawValue = new List<byte>(rawValue) ;

					// Raw bytes are cut to, or zero-padded up to, the target type's size before
					// conversion. For example, 3 bytes for a 4-byte UDINT get one 0 byte added at
					// the high end, because the conversion is little-endian.
					if (paramRawValue.Count > outputTypeSize)
						paramRawValue.RemoveRange(outputTypeSize, paramRawValue.Count - outputTypeSize);
					else
					{
						while (paramRawValue.Count < outputTypeSize)
							paramRawValue.Add(0);
					}
					var temp = APEnvironment.LanguageModelMgr.ConvertRaw(paramRawValue.ToArray(),
						outputType, Guid.Empty, ByteOrder.LittleEndian);

					string stringified = "";
					if (outputType.Class == TypeClass.Real)
						stringified = ((float)temp).ToString("G8").Replace(',', '.');
					else if (outputType.Class == TypeClass.LReal)
						stringified = ((double)temp).ToString("G17").Replace(',', '.');
					else
						stringified = temp.ToString().Replace(',', '.');
					return stringified;
				}
			}
			catch { }
			return string.Empty;
		}

		/// <summary>
		/// Get the bit offset of the given parameter
		/// </summary>
		/// <param name="param"></param>
		/// <returns></returns>
		public int GetParameterBitOffset(AssemblyParameter param)
		{
			int retval = -1;

			if (AssemblyParameters != null)
			{
				var assemParamBitOffset = AssemblyParameters.CalculateBitOffsets().Find(item => ReferenceEquals(item.Parameter, param));

				if (assemParamBitOffset != null)
				{
					retval = assemParamBitOffset.BitOffset;
				}
			}

			return retval;
		}

		public void SetAssemblyParameters(List<AssemblyParameter> parameters)
		{
			MemberReferenceList.Clear();
			AssemblyParameters = parameters;

			int bitSize = 0;
			foreach (AssemblyParameter param in AssemblyParameters)
			{
				// The member list is rebuilt from the parameters, so each parameter becomes one
				// member with its current bit size.
				MemberReferenceList.Add(new MemberReference { Name = param.ParamKey, BitSize = param.AssemblyBitSize });
				bitSize += param.AssemblyBitSize;
			}

			// Size is set directly here, which bypasses the setter's resize of the parameter list
			// just assigned.
			this._Size = (bitSize + 7) / 8;
		}

        /// <summary>
        /// Reloads the io mapping of each assembly parameters item
        /// </summary>
        /// <param name="con">The current connector</param>
        public void ReloadIoMapping(IConnector con)
		{
			foreach (AssemblyParameter param in AssemblyParameters)
			{
                param.ReadIoMapping(con);
			}
		}

        /// <summary>
        /// Returns whether the current assembly instance contains a member which has the requested member key
        /// </summary>
        /// <param name="memberKey">The key the member shall contain</param>
        /// <returns>TRUE if the key exists inside the current assembly instance</returns>
        public bool ContainsMemberReference(string memberKey)
		{
			foreach (MemberReference member in MemberReferenceList)
			{
				if (member.Name?.Equals(memberKey, StringComparison.InvariantCultureIgnoreCase) ?? false)
				{
					return true;
				}
			}
			return false;
		}

        /// <summary>
        /// Parses Assembly Instance, Type, and IsExa from a given string key
        /// </summary>
        /// <param name="stKey">The assembly key</param>
        /// <param name="instance">The preloaded instance object, whose key shall be parsed</param>
        /// <param name="type">The preloaded assembly type object</param>
        /// <param name="exa">The preloaded isExa flag</param>
        /// <returns>TRUE if key has been parsed successful, FALSE if parsing failed</returns>
        public static bool TryParseAssemblyKey(string stKey, out uint instance, out AssemblyType type, out bool exa)
		{
			instance = 0;
			type = AssemblyType.Assem;
			exa = false;

			if (string.IsNullOrEmpty(stKey))
				return false;

			stKey = stKey.Trim();

			// try to parse the instance of the given ST device object
			foreach (AssemblyType type2 in Enum.GetValues(typeof(AssemblyType)))
			{
				string regExPattern = type2.ToKeyWord();
				var regex = new Regex("^" + regExPattern + "(?<exa>Exa)?(?<instance>\\d+)$", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
				var match = regex.Match(stKey);
				if (match.Success)
				{
					type = type2;
					if (uint.TryParse(match.Groups["instance"].Value, out instance))
					{
						exa = match.Groups["exa"].Success;
						return true;
					}
				}
			}
			return false;
		}

		// removes whitespaces for example: Assem\ts 1 --> Assem1
		private static string NormalizeAssemblyKey(string stKey)
		{
			uint instance;
			AssemblyType type;
			string normKey = string.Empty;
			bool exaKey;
			if (CIPAssembly.TryParseAssemblyKey(stKey, out instance, out type, out exaKey))
			{
				normKey = string.Format("{0}{1}", exaKey ? type.ToExaKeyWord() : type.ToKeyWord(), instance);
			}
			return normKey;
		}

		// stKey: Assemx
		// stLine: "Name",EPath,Size,0x....
		// splits up the stLine '"Name"," Metapath", Size, Descriptor, "Mem1"'
		// parse single assembly parameter if not eof line
		public bool ParseAssemblyLine(string stKey, string stLine, CIPEDSFile edsfile)
        {
			string[] stAssemblyItems = CIPHelper.SplitLine(stLine);
			int count = 0;

			AssemblyParameters = null;
			_eds = edsfile;

			MemberReference member = null;

			AssemblyKey = NormalizeAssemblyKey(stKey);
			if (string.IsNullOrEmpty(AssemblyKey))
			{
				return false;
			}

			foreach (var item in stAssemblyItems)
			{
				var stItem = item.ToLowerInvariant().NormalizeNumericString(out var numberStyle);
				var stItemNormalized = item.NormalizeEdsString();

				switch (count)
				{
					case 0:
						this.Name = stItemNormalized ?? string.Empty;
						break;
					case 1:
						LinkPath = new EPath();
                        // An empty quoted path is turned into class 4, the instance from this key,
                        // attribute 3. It stays an empty path when the key has no instance.
                        if (item.Trim().Equals("\"\""))
                        {
                            // internal link to start of assembly -> convert to path in the form of link to class 4, Ins. x (where x is extracted from the object key)
                            if (AssemblyInstance.HasValue)
                            {
                                LinkPath = new EPath(EPath.EPathType.PACKED);
                                LinkPath.AppendLogicalSegment(EPath.LogicalSegmentType.CLASS, 4u);
                                LinkPath.AppendLogicalSegment(EPath.LogicalSegmentType.INSTANCE, AssemblyInstance.Value);
                                LinkPath.AppendLogicalSegment(EPath.LogicalSegmentType.ATTRIBUTE, 3u);
                            }
                        }
                        else
                        {
                            LinkPath.SetEPath(stItemNormalized, true);   
                        }
						break;
					case 2:
						uint assemblySize;
						if (edsfile.TryParseValue(stItem, numberStyle, out assemblySize))
        				{
							this.Size = (int)assemblySize;
							this._assemblySizeSpecifiedInEds = true;
						}
						break;
					case 3:
						uint descriptor;
						uint.TryParse(stItem, numberStyle, null, out descriptor);
						Descriptor = descriptor;
						break;
					default:
						// Items 4 and 5 are not used. From item 6 on, members come as pairs: even
						// positions hold the bit size and odd positions the name.
						if (count >= 6)
						{
							// Member reference can either be instance id of an assembly or parameter id 
							// even numbers are for member references while uneven are for member name
							if (count % 2 != 0)
							{
								if (item != string.Empty && member != null)
								{
									member.Name = item.ToLowerInvariant();
								}
								// only add, if it is not an empty line or a faulty line, that misses the member name
								if (member is { Name: var name } && (!string.IsNullOrWhiteSpace(name) || member.BitSize.HasValue))
								{
									this.MemberReferenceList.Add(member);
								}
								member = null;
							}
							else
							{
								member = new MemberReference();
								int memberSize;
								if (int.TryParse(stItem, numberStyle, null, out memberSize))
									member.BitSize = memberSize;
							}
						}
						break;
				}
				count++;
			}
			return stAssemblyItems.Length > 0;
        }

        // one of the members of this assembly instance is an indirect parameter reference
        public bool HasIndirectParameters => MemberReferenceList.Exists(member => member.HasIndirectParameters);

        public bool NeedsIndirectParameterUpdate => this.HandleIndirectParameters && this.HasIndirectParameters;

        public bool ResolveMemberReferences(EthernetIpConnection connection = null, bool doNotShrink = false)
        {
            var callStack = new Stack<CIPAssembly>();
            return ResolveMemberReferences(ref callStack, connection, false, doNotShrink);
        }

        public static MemberType ParseMemberReferenceType(MemberReference member)
		{
			// When nothing matches, the default MemberType.Unknown is returned, and it is handled
			// as an empty or padding member.
			return supportedMemberRegex.Where(regex => regex.Value.IsMatch(member.Name)).Select(regex => regex.Key).FirstOrDefault();
		}

        private bool ResolveMemberReferences(ref Stack<CIPAssembly> callStack, EthernetIpConnection connection, bool copyIoChannelsFromAssemblyParameters, bool doNotShrink)
        {
            if (this._eds is null)
                return false;

            List<AssemblyParameter> newMemberList = new List<AssemblyParameter>();
            int currentBitOffset = 0;

            if (this.IsCyclicDependencyCall(ref callStack))
            {
                return false;
            }
            else
            { 
                if (this.MemberReferenceList?.Any() ?? false)
                {
                    var success = this.ResolveMembers(ref callStack, newMemberList, connection, copyIoChannelsFromAssemblyParameters, ref currentBitOffset);

                    if (!success)
                        return false;
                }
                else if (this._Size.HasValue)
                {
                    AssemblyParameterOffsetListExtension.AddGenericParameters(newMemberList, Name, this._Size.Value * 8, false);
                }
                else
                    this._Size = 0;

                // This rounds up to whole bytes: 17 bits give 3 bytes.
                var newAssemblySize = (currentBitOffset + 7) / 8;
                // When the size was given in the file, a resolved layout that is larger than that
                // size is truncated to it, and a smaller one is left as it is. Without a size in
                // the file, the computed size replaces the old one.
                if (doNotShrink && this.Size > newAssemblySize)
                {
                    AssemblyParameterOffsetListExtension.Resize(newMemberList, this.Name, this.Size * 8);
                }
                else if (this._assemblySizeSpecifiedInEds)
                {
                    if (newAssemblySize > this.Size)
                    {
                        AssemblyParameterOffsetListExtension.Resize(newMemberList, this.Name, this.Size * 8);
                    }
                }
                else
                {
                    this._Size = (currentBitOffset + 7) / 8;
                }
            
                this.RestoreIoChannels(copyIoChannelsFromAssemblyParameters, newMemberList);

                // Two lists are kept. The one with skipped entries keeps the positions used to
                // carry IO mappings across re-resolution, and the public list drops skipped
                // indirect entries so they are not written out.
                this.AssemblyParametersWithSkippedEntries = newMemberList;
                this.AssemblyParameters = new List<AssemblyParameter>(newMemberList);
                this.AssemblyParameters.RemoveAll(member => member.SkippedByIndirectParameter);

                return true;
            }
        }

        private bool IsCyclicDependencyCall(ref Stack<CIPAssembly> callStack)
        {
            // The stack is never popped. An assembly already seen anywhere in this resolution
            // counts as cyclic, even when it is reached again through a separate branch.
            if (callStack.Contains(this))
            {
                return true;
            }
            callStack.Push(this);
            return false;
        }

        private void RestoreIoChannels(bool copyIoChannelsFromAssemblyParameters, List<AssemblyParameter> memberList)
        {
            if (!NeedsIndirectParameterUpdate)
                return;

            if (copyIoChannelsFromAssemblyParameters)
            {
                this.CopyIoChannelsFromAssemblyParameters(memberList);
            }
            else
            {
                // IO mappings are copied by index from the previous resolution. This is only
                // correct while the skipped and non-skipped entries keep their positions.
                this.RestoreIoMappingForIndirectParameters(this.AssemblyParametersWithSkippedEntries, memberList);
            }
        }

        private void CopyIoChannelsFromAssemblyParameters(List<AssemblyParameter> memberListWithSkippedParameters)
        {
            if (!NeedsIndirectParameterUpdate)
                return;

            var assemblyParametersWithRealsIo = memberListWithSkippedParameters.Where(assemblyParameter => !assemblyParameter.SkippedByIndirectParameter);
            var memberListWithSkippedParametersIndex = 0;
            // Only non-skipped entries take mappings, in order. The i-th real entry receives the
            // i-th current AssemblyParameters mapping.
            foreach (var assemblyParameter in assemblyParametersWithRealsIo)
            {
                if (memberListWithSkippedParametersIndex >= this.AssemblyParameters.Count)
                    break;

                assemblyParameter.IoMapping = this.AssemblyParameters[memberListWithSkippedParametersIndex].IoMapping;
                assemblyParameter.ChannelParamId = this.AssemblyParameters[memberListWithSkippedParametersIndex].ChannelParamId;

                memberListWithSkippedParametersIndex++;
            }
        }

        private void RestoreIoMappingForIndirectParameters(IReadOnlyList<AssemblyParameter> oldMemberListWithSkippedEntries, IReadOnlyList<AssemblyParameter> newMemberListWithSkippedEntries)
        {
            if (!NeedsIndirectParameterUpdate || oldMemberListWithSkippedEntries == null || newMemberListWithSkippedEntries == null)
                return;

            for (var index = 0; index < newMemberListWithSkippedEntries.Count; index++)
            {
                if (index >= newMemberListWithSkippedEntries.Count)
                {
                    break;
                }
                if (!newMemberListWithSkippedEntries[index].SkippedByIndirectParameter && index < oldMemberListWithSkippedEntries.Count)
                {
                    newMemberListWithSkippedEntries[index].IoMapping = oldMemberListWithSkippedEntries[index].IoMapping;
                    newMemberListWithSkippedEntries[index].ChannelParamId = oldMemberListWithSkippedEntries[index].ChannelParamId;
                }
            }
        }

        private bool ResolveMembers(ref Stack<CIPAssembly> callStack, List<AssemblyParameter> memberList, EthernetIpConnection connection, bool copyIoChannelsFromAssemblyParameters, ref int currentBitOffset)
        {
            bool success = true;
            // When every member is unnamed, the padding is created with a flag of false, so the
            // assembly is treated as pure fill bits and not as padding between real members.
            var containsOnlyFillBits = this.MemberReferenceList.TrueForAll(member => string.IsNullOrWhiteSpace(member.Name));

            // collect parameter items
            _ignoreAllMemberReferences = false;
            foreach (MemberReference memberReference in this.MemberReferenceList)
            {
                memberReference.UnshrinkedParamList = new List<AssemblyParameter>();
                memberReference.HasIndirectParameters = false;
                memberReference.SkippedByIndirectParameter = false;
                int startBitOffset = currentBitOffset;

				List<AssemblyParameter> allParameters = new List<AssemblyParameter>();

				switch (CIPAssembly.ParseMemberReferenceType(memberReference))
                {
                    case MemberType.Assembly:
                        if (!this.ResolveAssemblyMemberReference(ref callStack, memberReference, allParameters, connection, copyIoChannelsFromAssemblyParameters, ref currentBitOffset))
                        {
                            success = this.ResolveEmptyMember(memberReference, allParameters, containsOnlyFillBits, ref currentBitOffset);
                        }
                        break;
                    case MemberType.Param:
                        if (!this.ResolveParamMember(memberReference, allParameters, connection, ref currentBitOffset))
                        {
                            success = this.ResolveEmptyMember(memberReference, allParameters, containsOnlyFillBits, ref currentBitOffset);
                        }
                        break;
                    case MemberType.UDINT:
                        ResolveUdintMember(allParameters, memberReference, ref currentBitOffset);
                        break;
                    case MemberType.PackedPath:
                        success = ResolveEpathMember(memberReference, allParameters, ref currentBitOffset);
                        break;
                    default:
                        success = this.ResolveEmptyMember(memberReference, allParameters, containsOnlyFillBits, ref currentBitOffset);
                        break;
                }

                // Under IGNORE_ALL, once one indirect parameter resolves to nothing, this member
                // and every member after it are marked skipped, because the flag is never reset
                // inside the loop.
                memberReference.SkippedByIndirectParameter |= this._ignoreAllMemberReferences;
                if (memberReference.SkippedByIndirectParameter)
                {
                    memberReference.UnshrinkedParamList.ForEach(param => param.SkippedByIndirectParameter = true);
					allParameters.ForEach(param => param.SkippedByIndirectParameter = true);
					// A skipped member takes up no bits. The offset rolls back to where this
					// member began, so the next member sits at the same position.
					currentBitOffset = startBitOffset;
				}

				memberList.AddRange(allParameters);

                if (!success)
                {
                    break;
                }
            }
            return success;
        }

		private static bool ResolveEpathMember(MemberReference memberReference, List<AssemblyParameter> memberList, ref int currentBitOffset)
		{ 
			if (memberReference.UnshrinkedParamList == null)
			{
				memberReference.UnshrinkedParamList = new List<AssemblyParameter>();
			}

			EPath path = new EPath(EPath.EPathType.PACKED);
			int epathBitSize = 0;
			if (memberReference.BitSize != null)
			{
				epathBitSize = (int)memberReference.BitSize;
			}
			else
			{
				if (!path.SetEPath(memberReference.Name, true))
				{
					return false;
				}
				epathBitSize = (int)path.Length * 8;
			}
			
			currentBitOffset += epathBitSize;

			memberList.AddGenericParameters(Strings.UnusedChannel, epathBitSize, true);
			memberReference.UnshrinkedParamList.AddGenericParameters(Strings.UnusedChannel, epathBitSize, true);

			return true;
		}

		private static void ResolveUdintMember(List<AssemblyParameter> memberList, MemberReference memberReference, ref int currentBitOffset)
        {
			var param = new AssemblyParameter(Strings.UnusedChannel, CipDataType.UDINT, memberReference.BitSize ?? 32)
			{
				Value = IECHelper.NormalizeHexSpecifier(memberReference.Name, CipDataType.UDINT)
			};
			currentBitOffset += param.AssemblyBitSize;
			memberList.Add(param);

			AssemblyParameter param2 = param.Clone() as AssemblyParameter;
			if (memberReference.UnshrinkedParamList == null)
			{
				memberReference.UnshrinkedParamList = new List<AssemblyParameter>();
			}
			memberReference.UnshrinkedParamList.Add(param2);
        }
        
		private bool ResolveEmptyMember(MemberReference memberReference, List<AssemblyParameter> memberList, bool containsOnlyFillBits, ref int currentBitOffset)
        {
			if (memberReference.UnshrinkedParamList == null)
			{
				memberReference.UnshrinkedParamList = new List<AssemblyParameter>();
			}

			if (memberReference.BitSize == null)
				return false;

			if (memberReference.BitSize > 0)
			{
				var bitSize = memberReference.BitSize.Value;
				currentBitOffset += bitSize;
				memberList.AddGenericParameters(this.Name, bitSize, !containsOnlyFillBits);
				memberReference.UnshrinkedParamList.AddGenericParameters(this.Name, bitSize, !containsOnlyFillBits);
			}
			return true;
        }
        
        private bool ResolveParamMember(MemberReference memberReference, List<AssemblyParameter> memberList, EthernetIpConnection connection, ref int currentBitOffset)
        {
			string bitWithinByte = null;
			memberReference.UnshrinkedParamList = new List<AssemblyParameter>();
			// A "ParamN:B" key selects a single bit. The suffix is removed from the name and
			// appended to the parameter name as "_BitB", and the width falls back to 1 bit.
			if (memberReference.Name.Contains(":"))
			{
				var splitted = memberReference.Name.Split(':');
				memberReference.Name = splitted[0];
				bitWithinByte = splitted[1];
			}

			// if member reference is a param
			var param = this._eds.GetParam(memberReference.Name);
			if (param == null)
			{
				return false;
			}

			memberReference.HasIndirectParameters = param.IsIndirectParameterReference;
			if (param.IsIndirectParameterReference && this.HandleIndirectParameters)
            {
                param = this.ResolveIndirectParameter(param, connection);
                if (param == null)
                {
                    switch (this.IndirectParameterNullHandlingAlgorithm)
                    {
                        case IndirectParameterNullHandling.IGNORE:
                            memberReference.SkippedByIndirectParameter = true;
                            break;
                        case IndirectParameterNullHandling.IGNORE_ALL:
                            memberReference.SkippedByIndirectParameter = true;
                            this._ignoreAllMemberReferences = true;
                            break;
                        case IndirectParameterNullHandling.PAD:
                            // Without an explicit bit size, the padding for an unresolved indirect
                            // parameter is 16 bits wide.
                            var bitsize = memberReference.BitSize ?? 16;
                            // An 8-bit generic entry is created and then widened to the member's
                            // bit size, so the list always holds exactly one padding entry at
                            // index 0.
                            memberReference.UnshrinkedParamList.AddGenericParameters("Indirect_Parameter_Padding", 8, false);
                            memberReference.UnshrinkedParamList[0].AssemblyBitSize = bitsize;
                            memberReference.UnshrinkedParamList[0].IsIndirectParameterPadding = true;
                            memberList.Add((AssemblyParameter)memberReference.UnshrinkedParamList[0].Clone());
                            currentBitOffset += bitsize;
                            return true;
                        default:
                            return false;
                    }
                }
            }

            AssemblyParameter newParam = new AssemblyParameter(param, memberReference);
            string newParamName = param?.ParameterName ?? string.Empty;

            if (bitWithinByte != null)
            {
                newParamName += "_Bit" + bitWithinByte;
                newParam.AssemblyBitSize = memberReference.BitSize ?? 1;
            }

            newParam.ParameterName = newParamName;
            currentBitOffset += newParam.AssemblyBitSize;

            memberList.Add(newParam);

            AssemblyParameter unshrinkedParam = new AssemblyParameter(param, memberReference)
            {
                ParameterName = (string)newParamName.Clone(),
                AssemblyBitSize = newParam.AssemblyBitSize,
            };
            memberReference.UnshrinkedParamList.Add(unshrinkedParam);
            return true;
        }

        /// <summary>
        /// Resolves which of the current indirect references refers to which parameter. This method searches for a further reference inside the current param object and returns this new param object.
        /// </summary>
        /// <param name="param">The intial param, which shall be searched for an indirect reference.</param>
        /// <param name="connection">The object which holds a reference to the underlying configuration data</param>
        /// <returns>
        /// An indirect parameter object which is referred by the indirect parameter entered to this method.
        /// </returns>
        private CIPParameter ResolveIndirectParameter(CIPParameter param, EthernetIpConnection connection)
        {
            if (param?.ParameterInstance is null)
            {
                return null;
            }
            else
            {
                // The configured value from the connection takes precedence over the file's
                // default value when the connection has this parameter.
                var configParam = connection?.GetConfigParameter(param.ParameterInstance.Value);
                if (configParam != null)
                {
                    param = configParam;
                }
                // A destination of 0, or a value that does not parse, counts as "no destination"
                // and gives null. The caller then picks IGNORE, IGNORE_ALL or PAD from the
                // descriptor.
                if (uint.TryParse(param.GetValue(true), out uint paramdest) && paramdest != 0)
                {
                    param = this._eds.GetParam(ParameterType.Param.ToKeyWord() + paramdest);
                }
                else
                {
                    param = null;
                }
            }

            return param;
        }

        /// <summary>
        /// Resolves a member reference, whose key points onto an assembly object. It adds all assembly parameter objects of the current assembly to the current param list.
        /// </summary>
        /// <param name="memberReference">The member reference object, which shall be resolved</param>
        /// <param name="memberList">The member list, which shall receive all aggregated assembly objects</param>
        /// <param name="connection">The object which holds a reference to the underlying configuration data</param>
        /// <param name="currentBitOffset">The variable which holds the current bit offset</param>
        /// <returns>
        /// TRUE if all given assemblies could be resolved into a str assembly parameter object
        /// </returns>
        private bool ResolveAssemblyMemberReference(ref Stack<CIPAssembly> callStack, MemberReference memberReference, List<AssemblyParameter> memberList, EthernetIpConnection connection, bool copyIoChannelsFromAssemblyParameters, ref int currentBitOffset)
        {
            // proxy assemblies do not have ST representation and therefore aren't added to str members lists

            // additionally, no member list will be resolved, since it would bring some confusion to a user, if there is any component, which does not really exist in the device configuration
            if (TryParseAssemblyKey(memberReference.Name, out var memberReferencAassemblyInstance, out var memberReferenceAssemblyType, out _) && memberReferenceAssemblyType == AssemblyType.ProxyAssem)
            {
                return true;
            }

            var memberRefAssembly = this._eds.GetAssembly(memberReference.Name);
            if (memberRefAssembly == null)
            {
                return false;
            }
            // A referenced assembly is resolved on demand only the first time. The shared call
            // stack lets a cycle such as Assem1 -> Assem2 -> Assem1 fail and not recurse forever.
            if (memberRefAssembly.AssemblyParameters == null)
            {
                if (!memberRefAssembly.ResolveMemberReferences(ref callStack, connection, copyIoChannelsFromAssemblyParameters, false))
                {
                    return false;
                }
            }
            if (memberRefAssembly.HandleIndirectParameters)
            {
                memberReference.HasIndirectParameters = memberRefAssembly.HasIndirectParameters;
            }
            // The parameters including skipped entries are cloned for the layout, while
            // UnshrinkedParamList takes only the non-skipped ones. The layout is then cut or
            // padded to the member's bit size, or to the whole referenced assembly when no size is
            // given.
            var memberRefAssemblyParameters = AssemblyParameterOffsetListExtension.Clone(memberRefAssembly.AssemblyParametersWithSkippedEntries);
            if (memberRefAssemblyParameters.Count > 0)
            {
                memberReference.UnshrinkedParamList = AssemblyParameterOffsetListExtension.Clone(memberRefAssembly.AssemblyParameters);
            }

            AssemblyParameterOffsetListExtension.Resize(memberRefAssemblyParameters, memberRefAssembly.Name, memberReference.BitSize ?? memberRefAssembly.Size * 8);
            foreach (AssemblyParameter param in memberRefAssemblyParameters)
            {
                currentBitOffset += param.AssemblyBitSize;
                memberList.Add(param);
            }
            return true;
        }

		/// <summary>
		/// Returns the calculated memory size filled with indirect parameters.
		/// There is some differences between device config and sent indirect parameters count.
		/// 1. Padding entries have to be taken into account too.
		/// 2. UDINT members don't need to be indirectly referenced, while they fill up the size of the struct.
		/// </summary>
		public uint IndirectParameterSize
        {
            get
			{
				if (!NeedsIndirectParameterUpdate)
				{
					return 0;
				}
				// Only non-generic parameters count. Padding and UDINT constants are not sent as
				// indirect values, and the result is rounded up to whole bytes.
				return (uint)(((AssemblyParameters?.Where(assem => !assem.IsGenericParameter).Sum(assem => assem.AssemblyBitSize) ?? 0) + 7) / 8);
            }
		}

		public int Size
		{
			get => this._Size ?? 0;
			set
			{
				if (value < Size)
				{
                    // Shrinking truncates the current parameters. Growing fills the added space
                    // from the parameters the file declares for the members.
                    AssemblyParameterOffsetListExtension.Resize(AssemblyParameters, Name, (int)((value) * 8));
				}
				else if (value > Size)
				{
                    AssemblyParameterOffsetListExtension.Resize(AssemblyParameters, Name, (int)((value) * 8), EDSParameter);
				}
                this._Size = value;
			}
		}

		public void RecalculateSize(bool doNotChangeParameters = false)
		{
			int sizeInBit = 0;
			foreach (AssemblyParameter param in AssemblyParameters)
			{
				sizeInBit += param.AssemblyBitSize;
			}
			if (doNotChangeParameters)
			{
				// This updates only the stored size, leaving the parameter list untouched. Going
				// through the Size setter would instead resize the list.
				this._Size = (sizeInBit + 7) / 8;
			}
			else
			{
				this.Size = (sizeInBit + 7) / 8;
			}
		}

		public void LoadParamNEntries(IConnector connector, bool inputParam, EthernetIpConnection connection)
		{
			// Input and output parameters use separate channel ID ranges. The loop walks them one
			// by one until it reaches an ID that does not exist.
			long channelId = inputParam ? 0x10020000 : 0x10030000;
            List<AssemblyParameter> assemblyParameters = this.ReadAssemblyParametersFromConfig(connector, channelId, connection.ConnectionNumber);
            
            if (!assemblyParameters.Any())
            { 
                return;
            }

			AssemblyParameters.Clear();
			AssemblyParameters.AddRange(assemblyParameters);

			if (NeedsIndirectParameterUpdate)
			{
				var callStack = new Stack<CIPAssembly>();
				// doNotShrink is passed as true so the assembly keeps the size just read from the
				// configuration. copyIoChannels is true so each resolved parameter takes its IO
				// mapping, in order, from the list loaded above and not from the previous
				// resolution.
				ResolveMemberReferences(ref callStack, connection, true, true);
			}
		}

		private List<AssemblyParameter> ReadAssemblyParametersFromConfig(IConnector connector, long channelId, ushort connectionNumber)
		{
            var parameterList = new List<AssemblyParameter>();
            int currentAssemblyParameterSize = 0;
			int msgRouterChannelParams = 0;
			while (connector.HostParameterSet.Contains(channelId))
            {
                var parameterId = AssemblyParameter.CalculateOfflineParamIdByChannelId(channelId);
                if (connector.HostParameterSet.GetParameter(parameterId) is IParameter16)
                {
                    // A connection number that is missing, unparsable or greater than the
                    // requested one means the channel block belongs to a later connection, so
                    // reading stops.
                    if (!ushort.TryParse(((IParameter13)connector.HostParameterSet.GetParameter(parameterId)).DriverSpecific, out var parameterConnectionNumber) || parameterConnectionNumber > connectionNumber)
                    {
                        break; // parameter set has been overwritten with another connection -> exit outer loop
                    }
                    if (parameterConnectionNumber == connectionNumber)
                    { 
                        var newAssemblyParameter = AssemblyParameter.ReadFromConfig(connector, channelId, false);
                        currentAssemblyParameterSize += newAssemblyParameter.AssemblyBitSize;
						// Reading stops once the bytes collected so far would exceed the assembly
						// size. For example, with Size 2, a parameter that takes the total to 17
						// bits is not added.
						if ((currentAssemblyParameterSize + 7) / 8 > this.Size)
						{
							break;
						}

                        parameterList.Add(newAssemblyParameter);
						msgRouterChannelParams = 0;
                    }
                }
                else
                {
					// Channels without a parameter are filler bytes. Their IO mapping goes to the
					// last read parameter, and the counter records their position after it.
					parameterList.LastOrDefault()?.ReadFillingByteIoMapping(connector, channelId, msgRouterChannelParams);
					msgRouterChannelParams++;
                }
                channelId++;
             }
            return parameterList;
        }

		/// <summary>
		/// CreateGenericAssembly: Create assembly for a parameter data instance
		/// </summary>
		/// <returns>CIPAssembly data object that serves as a parameter list on input or output parameter list on output</returns>
		public static CIPAssembly CreateGenericAssembly(uint assemblyInstance, int size, string name)
		{
			var assembly = new CIPAssembly();
			assembly.Name = name;
			// This is set before any parameters exist, so the setter resizes an empty list.
			assembly.Size = size;
            // Instance 0 leaves the key unset, so AssemblyInstance is null and ToString shows only
            // the name.
            if (assemblyInstance != 0)
            {
                assembly.AssemblyKey = AssemblyType.Assem.ToKeyWord() + assemblyInstance.ToString();
            }
            assembly.IsGenericAssembly = true;
			return assembly;
		}

		/// <summary>
		/// Rename generic parameter
		/// </summary>
		/// <param name="Name">New name of generic parameter</param>
		public void RenameGenericParameters(string Name)
		{
			int seq = 0;
			foreach (AssemblyParameter item in AssemblyParameters)
			{
				if (item.IsGenericParameter)
				{
					item.ParameterName = string.Format("{0}{1}", Name, seq);
				}
				// seq counts every parameter, not only generic ones, so generic names follow the
				// parameter's position in the list.
				seq++;
			}
		}

		/// <summary>
		/// Make EDS text for this assembly item
		/// Assuming exactly same syntax as stored in PRJ or EDS
		/// Write generic parameters in an optimized way
		/// </summary>
		/// <param name="builder">The builder receiving the EDS text</param>
		public void GetEDSContent(StringBuilder builder)
		{
			// The key is always written as a plain Assem key, even for EXA or proxy assemblies.
			builder.AppendLine(string.Format("{0}{1} = ", AssemblyType.Assem.ToKeyWord(), this.AssemblyInstance));
			builder.AppendLine("\"" + Name + "\",");
			builder.AppendLine(string.Format("{0},", LinkPath));
			builder.AppendLine(string.Format("{0},", Size));	// Assembly size in byte
			builder.AppendLine("0x" + Descriptor.ToString("X4") + ",");

			// Not supported yet
			builder.AppendLine(",,");

			// collect data into pairs: if there are some generic parameters result is null, just stores overall bit size
			List<Pair<AssemblyParameter, int>> CIPParamBits = new List<Pair<AssemblyParameter, int>>();
			foreach (AssemblyParameter item in AssemblyParameters)
			{
				if (item.IsGenericParameter)
				{
					if (CIPParamBits.Count > 0)
					{
						Pair<AssemblyParameter, int> param = CIPParamBits.Last();

						if (param.first != null)
						{
							var cipParam = param.first;
							// Generic bits are merged into the preceding parameter only when that
							// parameter already fills its whole data size. Otherwise they become a
							// separate unnamed entry, so a bit-sized parameter is not widened.
							if (cipParam.AssemblyBitSize >= cipParam.DataSize * 8)
							{
								param.second += item.AssemblyBitSize;
								CIPParamBits.RemoveAt(CIPParamBits.Count - 1);
								CIPParamBits.Add(param);
							}
							else
							{
								CIPParamBits.Add(new Pair<AssemblyParameter, int>(
									 null, item.AssemblyBitSize));
							}
						}
						else
						{
							param.second += item.AssemblyBitSize;
							CIPParamBits.RemoveAt(CIPParamBits.Count - 1);
							CIPParamBits.Add(param);
						}
					}
					else
					{
						CIPParamBits.Add(new Pair<AssemblyParameter, int>(
							 null, item.AssemblyBitSize));
					}
				}
				else
				{
					CIPParamBits.Add(new Pair<AssemblyParameter, int>(item, item.AssemblyBitSize));
				}
			}

			for (int i = 0; i < CIPParamBits.Count; i++)
			{
				Pair<AssemblyParameter, int> paramBit = CIPParamBits[i];

				string key = paramBit.first != null ? paramBit.first.ParamKey : string.Empty;
				string bit = paramBit.second.ToString();
				if (paramBit.first != null)
				{
					// The bit count is left out when it equals the parameter's natural size, so
					// "32,Param1" is written as ",Param1" for a 4-byte parameter.
					if (paramBit.first.DataSize * 8 == paramBit.second)
					{
						bit = string.Empty;
					}
				}
				builder.Append(bit + "," + key);
				if (i < CIPParamBits.Count - 1)
				{
					builder.AppendLine(",");
				}
			}
			builder.AppendLine(";");
		}

		public object Clone()
		{
			// MemberwiseClone shares the private list with skipped entries and the file reference.
			// Only the link path, the parameters and the member references are copied as new
			// objects.
			var clone = this.MemberwiseClone() as CIPAssembly;
			if (clone == null) return null;

			if (LinkPath != null)
			{
				clone.LinkPath = new EPath();
				clone.LinkPath.Clone(LinkPath);
			}

			if (AssemblyParameters != null)
			{
				clone.AssemblyParameters = new List<AssemblyParameter>(AssemblyParameters.Select(param => param.Clone() as AssemblyParameter));
			}

			if (MemberReferenceList != null)
			{
				clone.MemberReferenceList = new List<MemberReference>(MemberReferenceList.Select(memberRef => memberRef.Clone() as MemberReference));
			}

			return clone;
		}
	}
}
