using PELTELOR.ElreVia.Core.LanguageModel;
using System;

namespace Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter.LxdFileGenerator
{
	internal class Fix32OverloadAttribute
	{
		private const string ITEM_REF = "REF";
		private const string ITEM_NAME_Min = "MIN";
		private const string ITEM_NAME_Max = "MAX";
		private const string ITEM_NAME_Default = "VALUE";
		private const string ITEM_NAME_UnitFactor = "UNITFACTOR";
		private ISignature signature;
		public string NameOfReferenceAttribute { get; private set; }
		public string MinValue { get; set; }
		public string MaxValue { get; set; }
		public string DefaultValue { get; set; }
		public string UnitFactor { get; set; }
		public string UnitFactorItemName { get; set; }
		public bool MinValueInPragma { get; private set; }
		public bool MaxValueInPragma { get; private set; }
		public bool DefaultValueInPragma { get; private set; }
		public bool UnitFactorInPragma { get; private set; }
		public string AttributeName { get; private set; }

		public Fix32OverloadAttribute(ISignature signature, string attributeName)
		{
			this.signature = signature;
			AttributeName = attributeName;
			NameOfReferenceAttribute = "unknown";
		}

		internal bool Parse(string pragmaAttribute, out string errorMessage)
		{
			errorMessage = string.Empty;
			foreach (LxdGeneratorHelpFunctions.NameValuePair nameValuePair in LxdGeneratorHelpFunctions.SplitAttributeValues(this.signature.GetAttributeValue(pragmaAttribute)))
			{
				string text = LxdGeneratorHelpFunctions.RemoveStringMarks(nameValuePair.Value);
				// A null from RemoveStringMarks fails the whole parse at the first such item,
				// while values stored from earlier items stay set.
				if (text == null)
				{
					errorMessage = LxdGeneratorHelpFunctions.CreateErrorValueMessage(nameValuePair, ResourceLxd.LxdErrorNoString);
					return false;
				}
				// Empty values are skipped, so they neither overwrite an earlier value nor set a
				// flag.
				if (!(text == string.Empty))
				{
					// ToUpper makes names match regardless of case, unknown names are ignored, and
					// a repeated name keeps its last non-empty value.
					switch (nameValuePair.Name.ToUpper())
					{
						case "REF":
							NameOfReferenceAttribute = text;
							break;
						case "MIN":
							MinValue = text;
							MinValueInPragma = true;
							break;
						case "MAX":
							MaxValue = text;
							MaxValueInPragma = true;
							break;
						case "VALUE":
							DefaultValue = text;
							DefaultValueInPragma = true;
							break;
						case "UNITFACTOR":
							UnitFactor = text;
							UnitFactorInPragma = true;
							UnitFactorItemName = nameValuePair.Name;
							break;
					}
				}
			}
			return true;
		}
	}
}
