using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Compiler;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualStyles
{
	//-------------------------------------------------------------------------------
    [TypeGuid("{08C77AF1-81AE-481c-A350-839D6B136966}")]
    public class StyleEntriesVisualElementAttributesEvaluator : IStyleEntriesVisualElementAttributesEvaluator
    {
		//-------------------------------------------------------------------------------
        #region internal methods
        internal void Initialize(IVisualElementIdentification5 elemIdent)
        {
			if (elemIdent == null)
				throw new ArgumentNullException("elemIdent");

            FillEntriesFromElemIdent(elemIdent, "visustyle_required", _requiredEntries);
            FillEntriesFromElemIdent(elemIdent, "visustyle_recommended", _recommendedEntries);
            FillEntriesWithStyleValues(elemIdent, "initfromstyle", _StyleEntries);
        }
        #endregion
		//-------------------------------------------------------------------------------
		#region IStyleEntriesVisualElementAttributesEvaluator Members

		public void Intialize(string stElementTypeName)
		{
			if (stElementTypeName == null)
				throw new ArgumentNullException("stElementTypeName");

			IVisualElementIdentification elem = APEnvironment.VisualElementRepository.FindInstalledElement(stElementTypeName);
			if (elem == null)
                throw new ArgumentOutOfRangeException("stElementTypeName", string.Format("The requested element type '{0}' is not available in the active visualization profile.", stElementTypeName));

			IVisualElementIdentification5 elem5 = elem as IVisualElementIdentification5;
			if (elem5 == null)
				// no other info available
				return;
			
			Initialize(elem5);
		}


		public System.Collections.Generic.IEnumerable<IReferencedStyleEntry> AllRequiredStyleEntries()
        {
			return _requiredEntries.AsReadOnly();
        }

		public System.Collections.Generic.IEnumerable<IReferencedStyleEntry> AllRecommendedStyleEntries()
		{
			return _recommendedEntries.AsReadOnly();
		}

		public System.Collections.Generic.IEnumerable<IReferencedStyleEntry> RequiredStyleEntriesOfType(VisualizationStyleEntryType type)
		{
			return _requiredEntries.FindAll(
				delegate(IReferencedStyleEntry entry)
				{
					return entry.Type == type;
				}
			);
		}

		public System.Collections.Generic.IEnumerable<IReferencedStyleEntry> RecommendedStyleEntriesOfType(VisualizationStyleEntryType type)
		{
			return _recommendedEntries.FindAll(
				delegate(IReferencedStyleEntry entry)
				{
					return entry.Type == type;
				}
			);
		}

		public IEnumerable<IInitializationFromStyle> GetStyleInitializations()
		{
			return _StyleEntries;
		}
		#endregion
		//-------------------------------------------------------------------------------
		#region private methods
		private void FillEntriesFromElemIdent(IVisualElementIdentification5 elem, string stAttrPrefix, List<IReferencedStyleEntry> lstToFill)
        {
            int nCurrentId = 1;
            for (; ; )
            {
                string stAttributeName = stAttrPrefix + nCurrentId.ToString();
                if (!elem.HasAttribute(stAttributeName))
                    // no more attributes
                    break;
                string attrValueRef = elem.GetAttributeValue(stAttributeName);
                string[] reference = attrValueRef.Split(new char[] { '|' });
                if (reference.Length < 2)
                    // we need at least two pieces of information
                    break;
                bool IsValid;
				VisualizationStyleEntryType type = Utilities.EvaluateTypeString(reference[1], out IsValid);
                if (!IsValid)
                    break;
                object defValue = null;
                if (reference.Length >= 3)
				{
					defValue = EvaluateDefaultValue(type, reference[2], out IsValid);
					if (!IsValid)
						break;
				}

				if (defValue != null)
					lstToFill.Add(new ReferencedStyleEntryWithDefaultValue(reference[0], type, defValue, reference[2]));
				else
                    lstToFill.Add(new ReferencedStyleEntry(reference[0], type));
                nCurrentId++;
            }

		}

		//-------------------------------------------------------------------------------
		private void FillEntriesWithStyleValues(IVisualElementIdentification5 elem, string stAttrPrefix, List<IInitializationFromStyle> lstToFill)
		{
			int nCurrentId = 1;
			for (;;)
			{
				try
				{
					string stAttrName = stAttrPrefix + nCurrentId.ToString();
					if (!elem.HasAttribute(stAttrName))
						break;
					string[] reference = elem.GetAttributeValue(stAttrName).Split(new Char[] { '|' });
					if (reference.Length != 4)
						break;
					string stMemberPath = reference[0];
					bool IsValid;
					VisualizationStyleEntryType type = Utilities.EvaluateTypeString(reference[1], out IsValid);
					if (!IsValid)
						break;
					string stStyleEntry;
					if (reference[2].Length > 0)
						stStyleEntry = reference[2];
					else	// no style entry defined -> empty is used
						stStyleEntry = "empty";
					string stDefaultValue = reference[3];
					bool bOK;
					object defaultValue = EvaluateDefaultValue(type, stDefaultValue, out bOK);
					if (!bOK)
					{
						// error evaluating default value
						nCurrentId++;
						continue;
					}
					lstToFill.Add(new InitStyleReference(stMemberPath, type, stStyleEntry, defaultValue, stDefaultValue));
					nCurrentId++;
				}
				catch
				{
					nCurrentId++;
				}
			}
		}

		//-------------------------------------------------------------------------------
		private Color ParseColor(string stColor)
		{
			uint nValue;
			if (ValueParser.ParseUDint(stColor, out nValue))
				return Color.FromArgb((int)nValue);
			else
				return Color.Black;
		}

		//-------------------------------------------------------------------------------
		private VisualizationStyleFont ParseFont(string stDefaultValue)
		{
			string stFamilyName = null;
            FontStyle style = FontStyle.Regular;
			int size = -1;
			
			string[] parts = stDefaultValue.Split(new char[] { ';' });

			if (parts[0] != null)
				stFamilyName = parts[0];
			else
				stFamilyName = "Arial";

			if (parts.Length > 1 && parts[1] != null)
				int.TryParse(parts[1], out size);
			else
				size = 12;

			if (parts.Length > 2)
			{
				string[] fontStyles = (parts[2]).Split(new char[] { ',' });
				int fontStylesCount = fontStyles.Length;
				for (int idx = 0; idx < fontStylesCount; idx++)
				{
					int reg;
					int.TryParse((fontStyles[idx]), out reg);

					switch (reg)
					{
						case 0:			//Regular
							style |= FontStyle.Regular;
							break;
						case 1:			//Bold
							style |= FontStyle.Bold;
							break;
						case 2:			//Italic
							style |= FontStyle.Italic;
							break;
						case 4:			//Underline
							style |= FontStyle.Underline;
							break;
						case 8:			//Strikeout
							style |= FontStyle.Strikeout;
							break;
					}
				}
			}
			return new VisualizationStyleFont(stFamilyName, size, style);
		}

		//-------------------------------------------------------------------------------
		private object EvaluateDefaultValue(VisualizationStyleEntryType type, string stDefaultValue, out bool valid)
        {
            valid = true;
            switch (type)
            {
                case VisualizationStyleEntryType.Color:
                    uint nValue;
                    if (ValueParser.ParseUDint(stDefaultValue, out nValue))
                        return Color.FromArgb((int)nValue);
                    valid = false;
                    break;
				case VisualizationStyleEntryType.Font:
					return ParseFont(stDefaultValue);
				case VisualizationStyleEntryType.FillColor:
					{
						object[] value = new object[2];
						string[] parts = stDefaultValue.Split(new char[] { ';' });
						string stColor = parts[parts.Length - 1];
						string stFont = stDefaultValue.Remove(stDefaultValue.LastIndexOf(stColor));
						stFont = stFont.Remove(stFont.Length - 1);
						value[0] = (VisualizationStyleFont)ParseFont(stFont);
						value[1] = ParseColor(stColor);
						return value;
					}
                case VisualizationStyleEntryType.String:
                    return stDefaultValue;
                case VisualizationStyleEntryType.UInt:
                    uint nValueUInt;
                    if (ValueParser.ParseUDint(stDefaultValue, out nValueUInt))
                        return nValueUInt;
                    valid = false;
                    break;
                case VisualizationStyleEntryType.Int:
                    int nValueDInt;
                    if (ValueParser.ParseDInt(stDefaultValue, out nValueDInt))
                        return nValueDInt;
                    valid = false;
                    break;
				case VisualizationStyleEntryType.Image:
					return new VisualizationStyleImage(stDefaultValue, stDefaultValue);
                default:
                    throw new Exception("Unexpected type for evaluation of the default value: " + type.ToString());
            }
            return null;
        }

		//-------------------------------------------------------------------------------
		#endregion
		//-------------------------------------------------------------------------------
		#region fields
		List<IReferencedStyleEntry> _requiredEntries = new List<IReferencedStyleEntry>();
		List<IReferencedStyleEntry> _recommendedEntries = new List<IReferencedStyleEntry>();
		List<IInitializationFromStyle> _StyleEntries = new List<IInitializationFromStyle>();
		#endregion
		//-------------------------------------------------------------------------------
	}
	//-------------------------------------------------------------------------------
}
