using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;


namespace PELTELOR.ElreVia.ProfinetIO.Import
{
	internal class LegacyTypeFactory
	{
		private readonly IBuilder2 builder;
		private readonly StringRefFactory textFactory;
		private readonly ISO15745Profile gsd;

		internal LegacyTypeFactory(ISO15745Profile gsd, IBuilder2 builder, StringRefFactory textFactory)
		{
			this.gsd = gsd;
			this.builder = builder;
			this.textFactory = textFactory;
		}

		#region Language Helpers

		/// <summary>
		/// Create a <see cref="IBuilderStringRef"/> and store the result in the string cache and the language (*.dsc) file.
		/// </summary>
		/// <param name="stLanguage">Defines the language, e.g. German (ID = "de").</param>
		/// <param name="stIdentifier">An unique reference which is saved in the language (*.dsc) file.</param>
		/// <param name="stValue">The text.</param>
		private IBuilderStringRef CreateStringRef(string stLanguage, string stIdentifier, string stValue)
		{
			// Calling "AddStringRef" for a duplicate entry (as it could happen in many GSDML files) would raise an exception.
			return textFactory.CreateStringRef(stIdentifier, stValue);
		}

		/// <summary>
		/// Get a <see cref="IBuilderStringRef"/> and store the result in the string cache and the language (*.dsc) file.
		/// </summary>
		/// <param name="stLanguage">Defines the language, e.g. German (ID = "de").</param>
		/// <param name="stIdentifier">An unique reference which is saved in the language (*.dsc) file.</param>
		/// <param name="stValue">The text.</param>
		private IBuilderStringRef GetStringRef(string stLanguage, string stIdentifier, string stValue)
		{
			// Calling "CreateStringRef" for a duplicate entry (as it could happen in many GSDML files) would raise an exception.
			return textFactory.GetStringRef(stIdentifier, stValue);
		}

		#endregion Language Helpers

		#region Legacy types

		/// <summary>
		/// Create a legacy module type.
		/// </summary>
		/// <param name="moduleItem"></param>
		/// <returns></returns>
		internal string CreateModuleTypeName(ObjectT moduleItem)
		{
			// The type name is derived from the device ID, so each module gets its own module
			// parameter type.
			return Types.TModuleParameter + "_" + GsdmlUtil.CreateDevdescDeviceID(this.gsd, moduleItem);
		}
		internal void CreateModuleType(string moduleParameterTypeName, List<GsdSubmodule> gsdSubmodules)
		{
			var typeFactory = new TypeFactory(this.builder, this.textFactory);
			var moduleParameterStructType = typeFactory.CreateModuleType(moduleParameterTypeName);
			// Counts only submodules that have an item, so the numbering in the names has no gaps
			// when entries are skipped.
			int virtualSubmoduleCounter = 0;
			foreach (var gsdSubmodule in gsdSubmodules)
			{
				// Remarks: Maybe it is a good idea to create types and string references only if the submodule is used.
				var submoduleItem = gsdSubmodule.submoduleItem;
				int subslotNumber = gsdSubmodule.subslotNumber;
				if (gsdSubmodule.submoduleItem != null)
				{
					// The names must match the ones CreateSubmoduleValues builds later from the
					// same type name and counter.
					string submoduleTypeName = LegacyTypeFactory.CreateSubmoduleTypeName(moduleParameterTypeName, virtualSubmoduleCounter);
					var submoduleParameterStructType = typeFactory.CreateSubmoduleType(submoduleTypeName, true);
					string virtualSubmoduleName = "VirtualSubmodule" + virtualSubmoduleCounter;
					var name1 = GetStringRef(string.Empty, virtualSubmoduleName, virtualSubmoduleName);
					moduleParameterStructType.AddComponent(virtualSubmoduleName, submoduleTypeName, null, name1);

					int recordDataCounter = 0;
					foreach (var recordData in gsdSubmodule.recordData)
					{
						var recordDataTypeName = Types.TParameterRecordData + recordData.length;
						// Record data types are keyed by their length only, so records of the same
						// length share one type.
						typeFactory.CreateRecordDataType(recordData.length);
						string recordDataItemName = "RecordDataItem" + recordDataCounter;
						var name3 = GetStringRef(string.Empty, recordDataItemName, recordDataItemName);
						submoduleParameterStructType.AddComponent(recordDataItemName, recordDataTypeName, null, name3);
						++recordDataCounter;
					}
					++virtualSubmoduleCounter;
				}
			}
		}

		/// <summary>
		/// Builds a type name from the layout, so modules with the same record lengths share a
		/// type. For example, two submodules with records of 4 and 8 bytes and of 2 bytes give
		/// "_MVR4R8VR2" after the TModuleParameter prefix.
		/// </summary>
		internal string CreateModuleType2(List<GsdSubmodule> gsdSubmodules)
		{
			var gsdSumodule2Version = new Dictionary<GsdSubmodule, string>();
			string moduleParameterTypeName = Types.TModuleParameter + "_M";
			foreach (var gsdSubmodule in gsdSubmodules)
			{
				if (gsdSubmodule.submoduleItem != null)
				{
					var submoduleVersion = "V";
					foreach (var recordData in gsdSubmodule.recordData)
					{
						submoduleVersion += "R" + recordData.length;
					}
					gsdSumodule2Version[gsdSubmodule] = submoduleVersion;

					moduleParameterTypeName += submoduleVersion;
				}
			}

			var typeFactory = new TypeFactory(this.builder, this.textFactory);
			if (!this.builder.ContainsTypeName(moduleParameterTypeName))
			{
				var moduleParameterStructType = typeFactory.CreateModuleType(moduleParameterTypeName);
				int virtualSubmoduleCounter = 0;
				foreach (var gsdSubmodule in gsdSubmodules)
				{
					// Remarks: Maybe it is a good idea to create types and string references only if the submodule is used.
					int subslotNumber = gsdSubmodule.subslotNumber;
					if (gsdSubmodule.submoduleItem != null)
					{
						var submodule2TypeName = Types.TVirtualSubmodule + "_" + gsdSumodule2Version[gsdSubmodule];
						// A submodule type that already exists is not created again, but the module
						// type still gets a component of it, and the counter still advances.
						if (!this.builder.ContainsTypeName(submodule2TypeName))
						{
							var submoduleParameterStructType = typeFactory.CreateSubmoduleType(submodule2TypeName, true);

							int recordDataCounter = 0;
							foreach (var recordData in gsdSubmodule.recordData)
							{
								var recordDataTypeName = Types.TParameterRecordData + recordData.length;
								typeFactory.CreateRecordDataType(recordData.length);
								string recordDataItemName = "RecordDataItem" + recordDataCounter;
								var namex = GetStringRef(string.Empty, recordDataItemName, recordDataItemName);
								submoduleParameterStructType.AddComponent(recordDataItemName, recordDataTypeName, null, namex);
								++recordDataCounter;
							}
						}
						string virtualSubmoduleName = "VirtualSubmodule" + virtualSubmoduleCounter;
						var name = GetStringRef(string.Empty, virtualSubmoduleName, virtualSubmoduleName);
						moduleParameterStructType.AddComponent(virtualSubmoduleName, submodule2TypeName, null, name);
						// Incremented even when the type already existed, so the component names
						// keep matching the submodule positions.
						++virtualSubmoduleCounter;
					}
				}
			}
			return moduleParameterTypeName;
		}
		private static string CreateSubmoduleTypeName(string moduleParameterTypeName, int submoduleCounter)
		{
			return moduleParameterTypeName + "_VirtualSubmodule" + submoduleCounter;
		}

		/// <summary>
		/// The submodule type name is rebuilt the same way as in CreateModuleType; the counter and
		/// the null check have to stay the same in both methods.
		/// </summary>
		internal IBuilderValueType CreateSubmoduleValues(string moduleParameterTypeName, IBuilderValueType moduleValue, System.Collections.Generic.List<GsdSubmodule> gsdSubmodules)
		{
			var valueFactory = new ValueFactory(this.builder);
			int virtualSubmoduleCounter = 0;
			foreach (var gsdSubmodule in gsdSubmodules)
			{
				var submoduleItem = gsdSubmodule.submoduleItem;
				int subslotNumber = gsdSubmodule.subslotNumber;
				if (gsdSubmodule.submoduleItem != null)
				{
					string submoduleTypeName = LegacyTypeFactory.CreateSubmoduleTypeName(moduleParameterTypeName, virtualSubmoduleCounter);
					string virtualSubmoduleName = "VirtualSubmodule" + virtualSubmoduleCounter;
					var submoduleValue = valueFactory.CreateSubmoduleValue(submoduleTypeName, gsdSubmodule);
					int recordDataCounter = 0;
					foreach (var recordData in gsdSubmodule.recordData)
					{
						var recordDataTypeName = Types.TParameterRecordData + recordData.length;
						string recordDataItemName = "RecordDataItem" + recordDataCounter;
						var recordDataValue = valueFactory.CreateRecordDataValue(recordData);
						submoduleValue.AddElementValue(recordDataItemName, recordDataValue);
						++recordDataCounter;
					}
					moduleValue.AddElementValue(virtualSubmoduleName, submoduleValue);
					++virtualSubmoduleCounter;
				}
			}
			return moduleValue;
		}
		#endregion Legacy types
	}
}
