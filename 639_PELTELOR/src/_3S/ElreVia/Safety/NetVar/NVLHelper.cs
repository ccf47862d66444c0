/*
 * Lays out, sizes and hashes the declarations of safe net-variable senders and receivers, and
 * builds module parameters from them. CreateChannelStructure gives each declaration entry an
 * offset in the channel structure. It places all 16-bit entries first, then bytes, then BOOL, then
 * SAFEBOOL, whatever their order in the table. The two Calculate…ChannelBitSize methods size that
 * structure from the same type groups. The MD5 methods hash names, types and the sender version so
 * that a sender and a receiver can compare configurations. The other helpers build module
 * parameters, pack transmit flags into a bit mask, join byte arrays, and walk the project tree to
 * find the standard application that hosts the net variables.
 */
namespace _3S.ElreVia.Safety.NetVar
{

	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;

	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core;
	using _3S.ElreVia.SafetyEditor.CodeFormat;
	using _3S.ElreVia.SafetyEditor;
	using PELTELOR.ElreVia.Core.Compile;
	using PELTELOR.ElreVia.ApplicationObject;
	using PELTELOR.ElreVia.CommandObject;

	using PELTELOR.ElreVia.DeviceObject;
	using System.Diagnostics;
	using System.Security.Cryptography;

	using PELTELOR.ElreVia.PlcLogicObject;
	using PELTELOR.ElreVia.SafetyEditor;
	using PELTELOR.ElreVia.CoreSafety;
	using PELTELOR.ElreVia.GVLObject;
	using PELTELOR.ElreVia.Core.TargetSettings;
	using PELTELOR.ElreVia.SafetyEditor.TargetSettings;

	public static class NVLHelper
	{
		/// <summary>
		/// This method creates a map, connecting the value tables offsets of the safe devices with the code generating routine indicators
		/// and variable names.
		/// </summary>
		/// <param name="tableEntries">The entries to process.</param>
		/// <param name="alsoTakeOutCommended">
		/// If <code>true</code>, then all entries are processed, otherwise
		/// only not outcommented entries are taken into account.
		/// </param>
		/// <returns></returns>
		public static Dictionary<int, NameAndType> CreateChannelStructure(List<ISafetyDeclarationTableEntry> tableEntries, bool alsoTakeOutCommended)
		{
			// Keys are offsets and values are field descriptions. The offset only grows between
			// insertions, so Add never meets a duplicate key.
			Dictionary<int, NameAndType> channelStructureMap = new Dictionary<int, NameAndType>();

			int byteOffset = 8;
			// 16 bit variables
			foreach (ISafetyDeclarationTableEntry entry in tableEntries)
			{
				// A skipped entry does not advance the offset, so it takes no room in the layout.
				if (!alsoTakeOutCommended && ((ISafetyTableEntry)entry).OutCommented)
					continue;

				// Types are compared upper-cased. Entries of any other type are left for the later
				// passes.
				if (entry.Type.ToUpper() == SafetyTypes.stWORD ||
					entry.Type.ToUpper() == SafetyTypes.stSAFEWORD ||
					entry.Type.ToUpper() == SafetyTypes.stINT ||
					entry.Type.ToUpper() == SafetyTypes.stSAFEINT)
				{
					// Receiver entries are named by NameInCode; every other entry is named by
					// Name.
					if (entry is ISafetyNVLReceiverTableEntry)
						channelStructureMap.Add(byteOffset, new NameAndType(((ISafetyNVLReceiverTableEntry)entry).NameInCode,
							SafetyTypes.ToBaseType(entry.Type.ToUpper()), ((ISafetyTableEntry)entry).OutCommented));
					else
						channelStructureMap.Add(byteOffset, new NameAndType(entry.Name, SafetyTypes.ToBaseType(entry.Type.ToUpper()),
							((ISafetyTableEntry)entry).OutCommented));
					// Each 16-bit entry advances the offset by 32. Two WORDs land at 8 and 40, and
					// the next group starts at 72.
					byteOffset += 32;
				}
			}

			// byte variables
			foreach (ISafetyDeclarationTableEntry entry in tableEntries)
			{
				if (!alsoTakeOutCommended && ((ISafetyTableEntry)entry).OutCommented)
					continue;

				if (entry.Type.ToUpper() == SafetyTypes.stBYTE ||
					entry.Type.ToUpper() == SafetyTypes.stSAFEBYTE)
				{
					if (entry is ISafetyNVLReceiverTableEntry)
						channelStructureMap.Add(byteOffset, new NameAndType(((ISafetyNVLReceiverTableEntry)entry).NameInCode,
							SafetyTypes.ToBaseType(entry.Type.ToUpper()), ((ISafetyTableEntry)entry).OutCommented));
					else
						channelStructureMap.Add(byteOffset, new NameAndType(entry.Name,
							SafetyTypes.ToBaseType(entry.Type.ToUpper()), ((ISafetyTableEntry)entry).OutCommented));

					// Bytes are placed in pairs followed by a gap. From 8: 8/8=1 is odd, so add 8
					// to reach 16. Then 16/8=2 is even, so add 24 to reach 40. Then 48, then 72.
					if (byteOffset / 8 % 2 > 0)
						byteOffset += 8;
					else
						byteOffset += 24;
				}
			}

			// byte for remainder from bool
			foreach (ISafetyDeclarationTableEntry entry in tableEntries)
			{
				if (!alsoTakeOutCommended && ((ISafetyTableEntry)entry).OutCommented)
					continue;

				if (entry.Type.ToUpper() == SafetyTypes.stBOOL)
				{
					if (entry is ISafetyNVLReceiverTableEntry)
					{
						NameAndType nameAndType = new NameAndType(((ISafetyNVLReceiverTableEntry)entry).NameInCode,
							SafetyTypes.ToBaseType(entry.Type.ToUpper()), ((ISafetyTableEntry)entry).OutCommented);
						// Only a boolean that starts a byte, at an offset divisible by 8, keeps
						// WriteOffsetIntoValueTable true. The booleans at the following seven
						// offsets get false.
						if (byteOffset % 8 != 0)
						{
							nameAndType.WriteOffsetIntoValueTable = false;
						}
						channelStructureMap.Add(byteOffset, nameAndType);
					}
					else
					{
						NameAndType nameAndType = new NameAndType(entry.Name, SafetyTypes.ToBaseType(entry.Type.ToUpper()),
							((ISafetyTableEntry)entry).OutCommented);
						if (byteOffset % 8 != 0)
						{
							nameAndType.WriteOffsetIntoValueTable = false;
						}
						channelStructureMap.Add(byteOffset, nameAndType);
					}
					// Booleans take consecutive offsets. Starting at 8, they fill 8 to 15. After
					// 15 the offset becomes 16; byte 2 is even, so there is no jump. They then
					// fill 16 to 23. After 23 the offset becomes 24; byte 3 is odd, so 16 is added
					// and the next boolean lands at 40.
					if (byteOffset % 8 == 7)
					{
						byteOffset++;
						if (byteOffset / 8 % 2 > 0)
							byteOffset += 16;
					}
					else
						byteOffset++;
				}
			}
			// byte for remainder from safebool
			foreach (ISafetyDeclarationTableEntry entry in tableEntries)
			{
				// SAFEBOOL continues from where the BOOL pass stopped. The first SAFEBOOL can
				// therefore share a byte with the last BOOLs, and in that case its
				// WriteOffsetIntoValueTable is false.
				if (!alsoTakeOutCommended && ((ISafetyTableEntry)entry).OutCommented)
					continue;

				if (entry.Type.ToUpper() == SafetyTypes.stSAFEBOOL)
				{
					if (entry is ISafetyNVLReceiverTableEntry)
					{
						NameAndType nameAndType = new NameAndType(((ISafetyNVLReceiverTableEntry)entry).NameInCode,
							SafetyTypes.ToBaseType(entry.Type.ToUpper()), ((ISafetyTableEntry)entry).OutCommented);
						if (byteOffset % 8 != 0)
						{
							nameAndType.WriteOffsetIntoValueTable = false;
						}
						channelStructureMap.Add(byteOffset, nameAndType);
					}
					else
					{
						NameAndType nameAndType = new NameAndType(entry.Name, SafetyTypes.ToBaseType(entry.Type.ToUpper()),
							((ISafetyTableEntry)entry).OutCommented);
						if (byteOffset % 8 != 0)
						{
							nameAndType.WriteOffsetIntoValueTable = false;
						}
						channelStructureMap.Add(byteOffset, nameAndType);
					}
					if (byteOffset % 8 == 7)
					{
						byteOffset++;
						if (byteOffset / 8 % 2 > 0)
							byteOffset += 16;
					}
					else
						byteOffset++;
				}
			}

			// An empty list, or a list with no matching types, yields an empty map.
			return channelStructureMap;
		}
		/// <summary>
		/// This method computes the total bit size of the SafeSender's channel structure.
		/// </summary>
		/// <param name="tableEntries"></param>
		/// <returns></returns>
		public static int CalculateSenderChannelBitSize(List<ISafetyDeclarationTableEntry> tableEntries)
		{
			int byteCounter = 0;
			int boolCounter = 0;
			foreach (ISafetyDeclarationTableEntry entry in tableEntries)
			{
				// Only active entries count. An active entry whose type is not 16-bit, byte or
				// boolean throws SafetyException.
				if (!((ISafetyTableEntry)entry).OutCommented)
				{
					String stType = entry.Type.ToUpper();
					if (stType == SafetyTypes.stWORD ||
						stType == SafetyTypes.stSAFEWORD ||
						stType == SafetyTypes.stINT ||
						stType == SafetyTypes.stSAFEINT)
					{
						byteCounter += 2;
					}
					else if (stType == SafetyTypes.stBYTE ||
						stType == SafetyTypes.stSAFEBYTE)
					{
						byteCounter += 1;
					}
					else if (SafetyTypes.IsBoolean(stType))
					{
						boolCounter += 1;
					}
					else
						throw new SafetyException();
				}
			}
			// Booleans are packed eight to a byte and rounded up, so 9 booleans take 2 bytes.
			if (boolCounter > 0)
			{
				byteCounter += boolCounter / 8;
				if (boolCounter % 8 > 0)
					byteCounter++;
			}
			// The byte count is rounded up to an even number and is never less than 2.
			if (byteCounter % 2 != 0)
				byteCounter++;
			if (byteCounter < 2)
				byteCounter = 2;

			// Example: one WORD and three BOOLs give 2+1=3 bytes, rounded to 4, so (4*2+3)*8=88.
			// An empty list gives (2*2+3)*8=56.
			int byteCalc = (byteCounter * 2 + 3) * 8;
			return byteCalc;
		}
		/// <summary>
		/// This method computes the total bit size of the SafeReceiver's channel structure.
		/// </summary>
		/// <param name="tableEntries"></param>
		/// <returns></returns>
		public static int CalculateReceiverChannelBitSize(List<ISafetyNVLReceiverTableEntry> tableEntries)
		{
			int byteCounter = 0;
			int boolCounter = 0;
			// Unlike the sender version, this method does not check OutCommented, so every entry
			// counts toward the size.
			foreach (ISafetyDeclarationTableEntry entry in tableEntries)
			{
				String stType = entry.Type.ToUpper();
				if (stType == SafetyTypes.stWORD ||
					stType == SafetyTypes.stSAFEWORD ||
					stType == SafetyTypes.stINT ||
					stType == SafetyTypes.stSAFEINT)
				{
					byteCounter += 2;
				}
				else if (stType == SafetyTypes.stBYTE ||
					stType == SafetyTypes.stSAFEBYTE)
				{
					byteCounter += 1;
				}
				else if (SafetyTypes.IsBoolean(stType))
				{
					boolCounter += 1;
				}
				else
					throw new SafetyException();
			}
			if (boolCounter > 0)
			{
				byteCounter += boolCounter / 8;
				if (boolCounter % 8 > 0)
					byteCounter++;
			}
			if (byteCounter % 2 != 0)
				byteCounter++;
			if (byteCounter < 2)
				byteCounter = 2;

			int byteCalc = (byteCounter * 2 + 3) * 8;
			return byteCalc;
		}

		internal static String BuildMappingFBName(SafetyCodeWriter scw, String dataType, bool input, String subCompo)
		{
			// The type is classified after the safe prefix is removed. INT gives 16 bits and is
			// the only type flagged as ANY_INT. WORD gives 16 bits, BYTE gives 8, and every other
			// type gives 1.
			String addOn = SafetyTypes.RemoveSafePrefix(dataType);
			bool isANY_INT = addOn.ToUpper() == SafetyTypes.stINT;
			int bitSize = 1;
			if (addOn.ToUpper() == SafetyTypes.stBYTE)
				bitSize = 8;
			if (addOn.ToUpper() == SafetyTypes.stINT || addOn.ToUpper() == SafetyTypes.stWORD)
				bitSize = 16;

			String mapping2 = scw.GenerateMappingFB(bitSize, isANY_INT, addOn, false, input);

			// When subCompo is given, it is appended after a dot to the name produced by the code
			// writer.
			if (subCompo != null)
				mapping2 = mapping2 + "." + subCompo;

			return mapping2;
		}

		#region MD5 computation

		/// <summary>
		/// An MD5 digest is 16 bytes, which CalculateMD5dwords reads as four 4-byte integers.
		/// </summary>
		private static int s_dwordsMd5 = 4;
		private static int s_bytesInDword = 4;

		/// <summary>
		/// This method calculates the MD5 hash [in dwords (32bit)] corresponding to the given configuration containing
		/// one or multiple variable declarations.
		/// </summary>
		/// <param name="entries">The entries of one sender.</param>
		/// <param name="senderObjectVersion">The version of the SafeSender containing the entries.</param>
		/// <returns></returns>
		public static int[] CalculateMD5dwords(List<ISafetyDeclarationTableEntry> entries, String senderObjectVersion)
		{
			byte[] arr = CalculateMD5bytesForSender (entries, senderObjectVersion);
			int[] MD5dwords = new int[s_dwordsMd5];
			
			for (int i = 0; i < s_dwordsMd5; ++i)
			{
				// BitConverter reads each group of four bytes in the platform's byte order.
				MD5dwords[i] = BitConverter.ToInt32(arr, i * s_bytesInDword);
			}
			return MD5dwords;
		}

		/// <summary>
		/// This method calculates the MD5 hash [in bytes (8bit)] corresponding to the given configuration containing
		/// one or multiple variable definitions.
		/// </summary>
		/// <param name="entries">The entries of one sender.</param>
		/// <param name="senderObjectVersion">The version of the SafeSender containing the entries.</param>
		/// <returns></returns>
		public static byte[] CalculateMD5bytesForSender(List<ISafetyDeclarationTableEntry> entries, String senderObjectVersion)
		{
			String helper = String.Empty;
			foreach (ISafetyDeclarationTableEntry entry in entries)
			{
				// Commented-out entries are left out, so commenting a variable changes the hash.
				if (!((ISafetyTableEntry)entry).OutCommented)
					helper += GetMD5VarDeclContribution(entry.Name, entry.Type);
			}
			// The version is appended after all entries. The whole text is then lower-cased before
			// UTF-8 encoding, so a difference only in letter case does not change the hash.
			helper += senderObjectVersion;

			MD5 md5Hash = MD5.Create();
			byte[] arr = md5Hash.ComputeHash(System.Text.Encoding.UTF8.GetBytes(helper.ToLowerInvariant()));
			return arr;
		}

		/// <summary>
		/// This method calculates the MD5 hash [in bytes (8bit)] corresponding to the given configuration containing
		/// one or multiple variable definitions.
		/// </summary>
		/// <param name="entries">The entries of one SafeReceiver.</param>
		/// <param name="senderObjectVersion">The version of the respective SafeSender.</param>
		/// <returns></returns>
		public static byte[] CalculateMD5bytesForReceiver(List<ISafetyNVLReceiverTableEntry> entries, String senderObjectVersion)
		{
			String helper = String.Empty;
			foreach( ISafetyNVLReceiverTableEntry entry in entries)
			{
				// RemoteName is used, and no entry is skipped. For the result to equal the
				// sender's hash, the entries must repeat the sender's active names and types in
				// the same order.
				helper += GetMD5VarDeclContribution(entry.RemoteName, ((ISafetyDeclarationTableEntry)entry).Type);
			}
			helper += senderObjectVersion;
			MD5 md5Hash = MD5.Create();
			byte[] arr = md5Hash.ComputeHash(System.Text.Encoding.UTF8.GetBytes(helper.ToLowerInvariant()));
			return arr;
		}


		private static String GetMD5VarDeclContribution(String stName, String stType)
		{
			// For example, name Speed with type SAFEINT contributes "Speed:SAFEINT;".
			String res = stName + ":" + stType + ";";
			return res;
		}
		/// <summary>
		/// Add a ushort to a byte array.
		/// </summary>
		/// <param name="val"></param>
		/// <param name="arr"></param>
		/// <returns></returns>
		public static byte[] AddUShortToByteArray(ushort val, byte[] arr)
		{
			// The input array is copied and left unchanged; a new, longer array is returned.
			List<byte> arrList = new List<byte>(arr);
			// The two bytes are appended in the platform's byte order.
			Byte[] arr1 = BitConverter.GetBytes(val);
			arrList.Add(arr1[0]);
			arrList.Add(arr1[1]);
			return arrList.ToArray();
		}
		/// <summary>
		/// Add a uint to a byte array.
		/// </summary>
		/// <param name="val"></param>
		/// <param name="arr"></param>
		/// <returns></returns>
		public static byte[] AddUIntToByteArray(uint val, byte[] arr)
		{
			// The four bytes of val are appended in the platform's byte order to a copy of arr.
			List<byte> arrList = new List<byte>(arr);
			Byte[] arr1 = BitConverter.GetBytes(val);
			foreach (byte bt in arr1)
				arrList.Add(bt);
			return arrList.ToArray();
		}
		/// <summary>
		/// Concatenate to byte arrays.
		/// </summary>
		/// <param name="first"></param>
		/// <param name="second"></param>
		/// <returns></returns>
		public static byte[] ConcatenateByteArrays(byte[] first, byte[] second)
		{
			int firstOffset = first.Length;
			// The result holds all of first followed by all of second; neither input is modified.
			byte[] result = new byte[first.Length + second.Length];
			Array.ConstrainedCopy(first, 0, result, 0, firstOffset);
			Array.ConstrainedCopy(second, 0, result, firstOffset, second.Length);

			return result;
		}
		public static ushort[] EightBytesTo3UShorts(byte[] arr)
		{
			// The assertion runs only in debug builds. In every build, four ushorts are read from
			// byte pairs 0–1, 2–3, 4–5 and 6–7.
			Debug.Assert(arr.Length == 8);
			ushort[] arrUShort = new ushort[4];
			for (int i = 0; i < arrUShort.Length; ++i)
				arrUShort[i] = BitConverter.ToUInt16(arr, i * 2);

			return arrUShort;
		}
		#endregion

		/// <summary>
		/// Writes the identification of a module as a parameter contained by the module
		/// </summary>
		/// <param name="paramId"></param>
		/// <param name="moduleId"></param>
		/// <param name="ident"></param>
		/// <returns></returns>
		internal static AdditionalModuleParameter CreateIdentParameter(long paramId, uint moduleId, String ident)
		{
			AdditionalModuleParameter parameter = new AdditionalModuleParameter(ChannelType.None, paramId,
				256L,
				NVLConstants.Array8Dwords, NVLConstants.ModuleIdentString + ident);
			// The value is an array literal with the module id first. For example, module id 5
			// gives "[5,0,0]".
			parameter.Value = "[" + moduleId.ToString() + ",0,0]";
			return parameter;
		}

		internal static void AddNetVarConfigAsParameters(IAdditionalModuleData module, String ident)
		{
			AdditionalModuleParameter parameter = null;
			uint dwordCount = 9;

			parameter = new AdditionalModuleParameter(ChannelType.None, 3000, 288L,
				String.Format(NVLConstants.ArraynDwords, dwordCount), NVLConstants.IdentifierNetVarUDPConfig + ident);
			// The parameter value is the ident text wrapped in brackets.
			parameter.Value = "[" + ident + "]";
			// The parameter is added to the collection the module exposes, so the caller's module
			// is changed in place.
			module.ParameterList.Add(parameter);
		}

		/// <summary>
		/// Helper method that determines the "Safety NetVar" Flags for an INetVarProperties2 object (Gateway- or SafeDeviceProperties).
		/// </summary>
		/// <param name="tempNVProps"></param>
		/// <param name="lFlags"></param>
		/// <param name="strMinGap"></param>
		internal static void GetFlagsFromConfig(INetVarProperties2 tempNVProps, out UInt64 lFlags, out String strMinGap)
		{
			if (tempNVProps != null)
			{
				UInt64 varFlag = 1;
				strMinGap = tempNVProps.MinimumGap;
				// Removes the time prefix and unit, so "t#20ms" becomes "20". Replace is
				// case-sensitive, so "T#20MS" is left unchanged.
				strMinGap = strMinGap.Replace("t#", "");
				strMinGap = strMinGap.Replace("ms", "");

				// Each option adds one bit: TransmitOnChange 1, TransmitCyclic 2, TransmitOnEvent
				// 4, Acknowledge 8, PackVariables 16. Cyclic plus Acknowledge gives 10.
				lFlags = 0;
				if (tempNVProps.TransmitOnChange)
				{
					lFlags = lFlags + varFlag;
				}
				varFlag = varFlag << 1;
				if (tempNVProps.TransmitCyclic)
				{
					lFlags = lFlags + varFlag;
				}
				varFlag = varFlag << 1;
				if (tempNVProps.TransmitOnEvent)
				{
					lFlags = lFlags + varFlag;
				}
				varFlag = varFlag << 1;
				if (tempNVProps.Acknowledge)
				{
					lFlags = lFlags + varFlag;
				}
				varFlag = varFlag << 1;
				if (tempNVProps.PackVariables)
				{
					lFlags = lFlags + varFlag;
				}
				varFlag = varFlag << 1;
			}
			else
			{
				// Without properties, both out values are set to fixed values so that callers
				// always receive a result.
				lFlags = 0x80000000;
				strMinGap = "-1";
			}
		}

		public static String CreateByteArrayString(int numberOfBytes)
		{
			String ustring;
			if (numberOfBytes <= 0)
			{
				ustring = String.Empty;
			}
			else
			{
				// The format gets the highest index, not the count, so 4 bytes pass 3. A count of
				// zero or less returns an empty string.
				ustring = String.Format(NVLConstants.ArraynBytes0, numberOfBytes - 1);
			}
			return ustring;
		}

		/// <summary>
		/// This method calculates the total byte size of a safe net device's GVL.
		/// </summary>
		/// <param name="entries"></param>
		/// <returns></returns>
		public static int CalculateGVLByteSize(List<ISafetyDeclarationTableEntry> entries)
		{
			int totalBits = 0;

			foreach (ISafetyDeclarationTableEntry entry in entries)
			{
				// Every entry is summed, commented-out ones included.
				totalBits += SafetyTypes.BitSize(SafetyTypes.ToBaseType(entry.Type));
			}

			// The bit total is rounded up to whole bytes. For example, 16+1+1=18 bits gives 3
			// bytes.
			if (totalBits % 8 == 0)
				return totalBits / 8;
			return totalBits / 8 + 1;
		}

		internal static Guid FindStandardApplicationForNetVars(int projectHandle, Guid parentObjectGuid, bool findMappingApp = true)
		{
			Guid standardGuid = Guid.Empty;
			try
			{
				//first find the device holding this object...
				IMetaObjectStub meta = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, parentObjectGuid);
				// Climbs parent links until an object with no parent, the root of the tree, is
				// reached.
				while (Guid.Empty != meta.ParentObjectGuid)
					meta = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, meta.ParentObjectGuid);

				IObjectProperty stdAppProperty = APEnvironment.CreateLogicalAppProperty();

				// Only a device root is searched. Any other root leaves the result as Guid.Empty.
				if (typeof(IDeviceObject).IsAssignableFrom(meta.ObjectType))
				{
					//take the first plclogic's first standard's guid...
					foreach (Guid subObjectGuid in meta.SubObjectGuids)
					{
						IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, subObjectGuid);
						if (typeof(IPlcLogicObject).IsAssignableFrom(stub.ObjectType))
						{
							foreach (Guid subSubObjectGuid in stub.SubObjectGuids)
							{
								IMetaObjectStub subSubstub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, subSubObjectGuid);
								// Accepts an application under the PLC logic only if it is not a
								// safety application.
								if (typeof(IApplicationObject).IsAssignableFrom(subSubstub.ObjectType) && !typeof(ISafetyApplicationObject).IsAssignableFrom(subSubstub.ObjectType))
								{
									standardGuid = subSubObjectGuid;
									if (!findMappingApp)
									{
										return standardGuid;
									}
									// If DeviceManager is null, the null-conditional call yields
									// null and the target-settings check is skipped.
									IMetaObjectStub deviceObj = APEnvironment.DeviceManager?.GetPlcDevice(projectHandle, parentObjectGuid);
									if (deviceObj != null && typeof(IDeviceObject5).IsAssignableFrom(deviceObj.ObjectType))
									{
										IMetaObject deviceMetaObj = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, deviceObj.ObjectGuid);
										ITargetSettings targetSetting = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById((deviceMetaObj.Object as IDeviceObject5).DeviceIdentificationNoSimulation);
										if (targetSetting != null)
										{
											bool disabled = LocalTargetSettings.DisableChildApp.GetBoolValue(targetSetting);
											bool allowMapping = LocalTargetSettings.CreateMappingInParentApp.GetBoolValue(targetSetting);
											// When the target disables child applications and
											// allows mapping in the parent, the standard
											// application itself is returned.
											if (disabled && allowMapping)
											{
												return subSubObjectGuid;
											}
										}
									}
									// Otherwise, the first child application carrying a property
									// of the same runtime type as the logical-application property
									// is returned.
									foreach (Guid appChildGuid in subSubstub.SubObjectGuids)
									{
										IMetaObjectStub appChildStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, appChildGuid);
										if (typeof(IApplicationObject).IsAssignableFrom(appChildStub.ObjectType))
										{
											foreach (IObjectProperty prop in appChildStub.Properties)
											{
												if (prop.GetType() == stdAppProperty.GetType())
												{
													return appChildGuid;
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			catch
			{
				// Any exception during the walk, such as a missing stub, makes the method return
				// Guid.Empty.
				return Guid.Empty;
			}
			// If no child application matched, the result is the last standard application
			// visited, or Guid.Empty if none was found.
			return standardGuid;
		}
	}
}
