/*
 * Static helpers for the parameter editor. They read fix-point settings from a device's custom
 * item XML, walk a project's object tree through the object manager up to the root or to an
 * enclosing application, and map IEC type classes to bit sizes, numeric ranges and parsed values.
 * They also pick free indices and search declaration text while skipping (* *) and // comments.
 * The Guid overload of GetDevDescCustomItemsForPlc climbs to the root stub through GetHostStub,
 * reads that stub as a device and hands it to the device overload. Index allocation reads the
 * public static MinUserIndex and MaxUserIndex, which any caller may reassign.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.VarDeclObject;
using Resources = Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin;

internal class Helper
{
	public const string AttributeNameLanrovelParamExist = "LanrovelParamExist";

	public const string AttributeNameParamDef = "LanrovelParamTemplateExt_";

	public const string AttributeNameLanrovelParamInst = "LanrovelParamInst";

	public static readonly Guid GUID_GVLOBJECT = new Guid("{FFBFA93A-B94D-45fc-A329-229860183B1D}");

	public static readonly Guid GUID_DUTOBJECT = new Guid("{2db5746d-d284-4425-9f7f-2663a34b0ebc}");

	/// <summary>
	/// Parsing with en-US makes '.' the decimal separator whatever the user's locale; with
	/// NumberStyles.Any, ',' is read as a group separator, so "1,5" parses as 15.
	/// </summary>
	public static CultureInfo CultureInfoEnUs = new CultureInfo("en-US");

	public static CultureInfo CultureInfoDe = new CultureInfo("de-DE");

	/// <summary>
	/// First index GetNewBaseIndex may hand out; with MaxUserIndex it bounds an inclusive range of
	/// 768 values.
	/// </summary>
	public static int MinUserIndex = 21760;

	public static int MaxUserIndex = 22527;

	/// <summary>
	/// Returns null when there is no primary project, when the Guid is empty or unknown so no root
	/// stub exists, or when the root object is not a device; otherwise the device overload builds
	/// the result.
	/// </summary>
	public static DevDescCustomItemsPlc? GetDevDescCustomItemsForPlc(Guid guidDevice)
	{
		if (APEnvironment.Engine.Projects.PrimaryProject == null)
		{
			return null;
		}
		int handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
		// The root of the tree that holds guidDevice is used, so any object below a device
		// resolves to that device.
		IMetaObjectStub hostStub = GetHostStub(handle, guidDevice);
		if (hostStub == null)
		{
			return null;
		}
		if (!(APEnvironment.ObjectMgr.GetObjectToRead(handle, hostStub.ObjectGuid).Object is IDeviceObject device))
		{
			return null;
		}
		return GetDevDescCustomItemsForPlc(device);
	}

	/// <summary>
	/// Never returns null: with a null device or no matching custom item, the result keeps whatever
	/// a new DevDescCustomItemsPlc holds. Every custom item named LES_Adapter is scanned, and a
	/// later one can overwrite flags set by an earlier one.
	/// </summary>
	public static DevDescCustomItemsPlc GetDevDescCustomItemsForPlc(IDeviceObject? devObj)
	{
		DevDescCustomItemsPlc result = new DevDescCustomItemsPlc();
		if (devObj != null)
		{
			foreach (ICustomItem customItem in devObj.CustomItems)
			{
				if (customItem.Name != "LES_Adapter")
				{
					continue;
				}
				XmlTextReader xmlTextReader = new XmlTextReader(new StringReader(customItem.Data));
				bool done = false;
				// Reading stops at the first closing LES_Adapter tag or at the end of the data, so
				// SupportOfSoftPlcParameters elements after that tag are not read.
				while (!done && xmlTextReader.Read())
				{
					switch (xmlTextReader.NodeType)
					{
					case XmlNodeType.Element:
						if (!(xmlTextReader.Name == "SupportOfSoftPlcParameters"))
						{
							break;
						}
						string attribute = xmlTextReader.GetAttribute("FixPointSupport");
						if (attribute != null)
						{
							// The text is lowercased before comparing, so "True" and "TRUE" give
							// true and any other text gives false; a missing attribute leaves the
							// flag as it was.
							result.SoftPlcParaMgrFixPoint.IsSupported = attribute.ToLower() == "true";
						}
						attribute = xmlTextReader.GetAttribute("FixPointOverWriteEnabled");
						if (attribute != null)
						{
							result.SoftPlcParaMgrFixPoint.IsOverwritable = attribute.ToLower() == "true";
						}
						break;
					case XmlNodeType.EndElement:
						if (xmlTextReader.Name == "LES_Adapter")
						{
							done = true;
						}
						break;
					}
				}
				xmlTextReader.Close();
			}
		}
		return result;
	}

	/// <summary>
	/// Follows ParentObjectGuid links until a stub has an empty parent and returns that top-level
	/// stub; returns null for an empty or nonexistent Guid.
	/// </summary>
	public static IMetaObjectStub? GetHostStub(int nProjectHandle, Guid objectGuid)
	{
		if (objectGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
		{
			IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
			while (metaObjectStub.ParentObjectGuid != Guid.Empty)
			{
				metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, metaObjectStub.ParentObjectGuid);
			}
			return metaObjectStub;
		}
		return null;
	}

	/// <summary>
	/// Bit width of elementary types; returns -1 for STRING and for every unlisted class, so a
	/// negative result means no fixed size.
	/// </summary>
	public static int GetBitSize(TypeClass typeClass)
	{
		switch (typeClass)
		{
		case TypeClass.Bool:
			return 1;
		case TypeClass.Byte:
		case TypeClass.USInt:
			return 8;
		case TypeClass.Word:
		case TypeClass.UInt:
			return 16;
		case TypeClass.DWord:
		case TypeClass.UDInt:
			return 32;
		case TypeClass.SInt:
			return 8;
		case TypeClass.Int:
			return 16;
		case TypeClass.DInt:
			return 32;
		case TypeClass.Real:
			return 32;
		case TypeClass.String:
			return -1;
		case TypeClass.LReal:
			return 64;
		default:
			return -1;
		}
	}

	/// <summary>
	/// Uses the .NET parsers with the current culture and without the 16# form that
	/// ConvertStringValue accepts; for example, Byte accepts "255" but rejects "256" and "-1". Bool
	/// accepts true, false, 0 or 1 after trimming and ignoring case, STRING rejects null or empty
	/// text, and unlisted types give false.
	/// </summary>
	public static bool CheckValueLimits(TypeClass typeClass, string strValue)
	{
		switch (typeClass)
		{
		case TypeClass.Bool:
		{
			string text = strValue.Trim().ToLower();
			if (!(text == "true") && !(text == "false") && !(text == "0"))
			{
				return text == "1";
			}
			return true;
		}
		case TypeClass.Byte:
		case TypeClass.USInt:
			if (!byte.TryParse(strValue, out var _))
			{
				return false;
			}
			return true;
		case TypeClass.Word:
		case TypeClass.UInt:
			if (!ushort.TryParse(strValue, out var _))
			{
				return false;
			}
			return true;
		case TypeClass.DWord:
		case TypeClass.UDInt:
			if (!uint.TryParse(strValue, out var _))
			{
				return false;
			}
			return true;
		case TypeClass.SInt:
			if (!sbyte.TryParse(strValue, out var _))
			{
				return false;
			}
			return true;
		case TypeClass.Int:
			if (!short.TryParse(strValue, out var _))
			{
				return false;
			}
			return true;
		case TypeClass.DInt:
			if (!int.TryParse(strValue, out var _))
			{
				return false;
			}
			return true;
		case TypeClass.Real:
			if (!float.TryParse(strValue, out var _))
			{
				return false;
			}
			return true;
		case TypeClass.LReal:
			if (!double.TryParse(strValue, out var _))
			{
				return false;
			}
			return true;
		case TypeClass.String:
			if (string.IsNullOrEmpty(strValue))
			{
				return false;
			}
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// STRING text is kept as a string, REAL and LREAL become double, and every other type becomes
	/// long with no range check, so "300" for a Byte gives 300. A null input returns true with a
	/// null value and no error. Each failure formats ErrorEnumInfoWrongValueForDataType with the
	/// text and the type.
	/// </summary>
	public static bool ConvertStringValue(TypeClass dataType, string strValue, out object? convertedValue, out string? errorMessage)
	{
		convertedValue = null;
		errorMessage = null;
		if (strValue != null)
		{
			if (dataType == TypeClass.String)
			{
				convertedValue = strValue;
			}
			else if (dataType == TypeClass.Real || dataType == TypeClass.LReal)
			{
				if (!double.TryParse(strValue, NumberStyles.Any, CultureInfoEnUs, out var doubleValue))
				{
					errorMessage = string.Format(Resources.ResourcesEditor.ErrorEnumInfoWrongValueForDataType, strValue, dataType);
					return false;
				}
				convertedValue = doubleValue;
			}
			else if (dataType == TypeClass.Bool)
			{
				// The text is lowercased but not trimmed, so " true" is not matched here and then
				// fails as a number; any integer such as "5" is kept as 5.
				string text = strValue.ToLower();
				if (text == "true")
				{
					convertedValue = 1L;
				}
				else if (text == "false")
				{
					convertedValue = 0L;
				}
				else
				{
					if (!long.TryParse(strValue, out var boolValue))
					{
						errorMessage = string.Format(Resources.ResourcesEditor.ErrorEnumInfoWrongValueForDataType, strValue, dataType);
						return false;
					}
					convertedValue = boolValue;
				}
			}
			else
			{
				long integerValue = 0L;
				// Only spaces are trimmed before the prefix test, so "  16#FF" is recognised and
				// its hex digits give 255.
				strValue = strValue.Trim(new char[1] { ' ' });
				if (strValue.StartsWith("16#"))
				{
					if (!long.TryParse(strValue.Substring(3), NumberStyles.HexNumber, null, out integerValue))
					{
						errorMessage = string.Format(Resources.ResourcesEditor.ErrorEnumInfoWrongValueForDataType, strValue, dataType);
						return false;
					}
				}
				else if (!long.TryParse(strValue, out integerValue))
				{
					errorMessage = string.Format(Resources.ResourcesEditor.ErrorEnumInfoWrongValueForDataType, strValue, dataType);
					return false;
				}
				convertedValue = integerValue;
			}
		}
		return true;
	}

	/// <summary>
	/// Gives the type range as doubles for limit checks; REAL and LREAL use ±1E+100, and unknown
	/// types return false with both limits set to 0.
	/// </summary>
	public static bool GetLimitsOfVariableType(out double minTypeValue, out double maxTypeValue, TypeClass typeClass)
	{
		switch (typeClass)
		{
		case TypeClass.Bool:
			minTypeValue = 0.0;
			maxTypeValue = 1.0;
			return true;
		case TypeClass.Byte:
		case TypeClass.USInt:
			minTypeValue = 0.0;
			maxTypeValue = 255.0;
			return true;
		case TypeClass.Word:
		case TypeClass.UInt:
			minTypeValue = 0.0;
			maxTypeValue = 65535.0;
			return true;
		case TypeClass.DWord:
		case TypeClass.UDInt:
			minTypeValue = 0.0;
			maxTypeValue = 4294967295.0;
			return true;
		case TypeClass.SInt:
			minTypeValue = -128.0;
			maxTypeValue = 127.0;
			return true;
		case TypeClass.Int:
			minTypeValue = -32768.0;
			maxTypeValue = 32767.0;
			return true;
		case TypeClass.DInt:
			minTypeValue = -2147483648.0;
			maxTypeValue = 2147483647.0;
			return true;
		case TypeClass.Real:
			minTypeValue = -1E+100;
			maxTypeValue = 1E+100;
			return true;
		case TypeClass.LReal:
			minTypeValue = -1E+100;
			maxTypeValue = 1E+100;
			return true;
		default:
			minTypeValue = 0.0;
			maxTypeValue = 0.0;
			return false;
		}
	}

	/// <summary>
	/// Guid of the nearest application object at or above guidObject, or Guid.Empty if there is
	/// none.
	/// </summary>
	public static Guid GetApplicationGuid(int nProjectHandle, Guid guidObject)
	{
		return GetParentObjectOfType(nProjectHandle, guidObject, typeof(IApplicationObject));
	}

	/// <summary>
	/// The walk starts at the object itself, so an object of type t returns its own Guid. It then
	/// climbs parents until an ObjectType is assignable to t, and returns Guid.Empty at an empty
	/// input or at the root. Each parent lookup uses the stub's own ProjectHandle.
	/// </summary>
	public static Guid GetParentObjectOfType(int nProjectHandle, Guid guidObject, Type t)
	{
		if (guidObject == Guid.Empty)
		{
			return Guid.Empty;
		}
		IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
		while (!t.IsAssignableFrom(metaObjectStub.ObjectType))
		{
			if (metaObjectStub.ParentObjectGuid == Guid.Empty)
			{
				return Guid.Empty;
			}
			metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObjectStub.ProjectHandle, metaObjectStub.ParentObjectGuid);
		}
		return metaObjectStub.ObjectGuid;
	}

	/// <summary>
	/// Returns the lowest index from MinUserIndex upward that is absent from baseIndexList. Each
	/// match raises the index and rescans the list from its start, so list order does not matter:
	/// with list {21761, 21760}, the first pass moves to 21761, the second to 21762, and the third
	/// finds 21762 free.
	/// </summary>
	public static int GetNewBaseIndex(int[] baseIndexList)
	{
		int index = MinUserIndex;
		while (index <= MaxUserIndex)
		{
			bool found = false;
			int[] indexList = baseIndexList;
			foreach (int usedIndex in indexList)
			{
				if (usedIndex == index)
				{
					found = true;
					index++;
					break;
				}
			}
			if (!found)
			{
				return index;
			}
		}
		// When all 768 indices are taken, an error is reported and MaxUserIndex + 1 is returned,
		// which lies outside the range.
		APEnvironment.Engine.MessageService.Error(string.Format(Resources.ResourcesEditor.ErrorNoNewIndexFree, MinUserIndex, MaxUserIndex));
		return index;
	}

	public static int FindTextOutsideOfComments(string text, string searchString)
	{
		return FindTextOutsideOfComments(text, searchString, 0);
	}

	/// <summary>
	/// Returns the first ordinal match at or after startIndex that CheckIfInCommentOfTextBlock does
	/// not place inside a comment; a match inside a comment is skipped by resuming just past it.
	/// Returns -1 when no match remains.
	/// </summary>
	public static int FindTextOutsideOfComments(string text, string searchString, int startIndex)
	{
		int foundPos = -1;
		int searchPos = startIndex;
		do
		{
			if ((foundPos = text.IndexOf(searchString, searchPos, StringComparison.Ordinal)) == -1)
			{
				return -1;
			}
			searchPos = foundPos + searchString.Length;
		}
		while (CheckIfInCommentOfTextBlock(text, foundPos));
		return foundPos;
	}

	/// <summary>
	/// Looks only at the text before start in a single line: any // there means a comment;
	/// otherwise a (* counts as an open comment unless some *) is also present, with only presence
	/// checked and not order.
	/// </summary>
	public static bool CheckIfInCommentOfTextLine(string line, int start)
	{
		string text = line.Substring(0, start);
		if (!text.Contains("//"))
		{
			if (text.Contains("(*"))
			{
				return !text.Contains("*)");
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// First pairs each (* with the next *) scanning from the start of the text; an opening before
	/// textPos with no close, or one closing after textPos, puts the position inside a block
	/// comment. For "a (* b *) c" with textPos on 'c', the pair closes before it and no // is
	/// found, so the result is false.
	/// </summary>
	public static bool CheckIfInCommentOfTextBlock(string text, int textPos)
	{
		int searchStart = 0;
		while (true)
		{
			int commentStart = text.IndexOf("(*", searchStart);
			if (commentStart == -1 || commentStart >= textPos)
			{
				break;
			}
			int commentEnd = text.IndexOf("*)", commentStart + 2);
			if (commentEnd == -1 || commentEnd > textPos)
			{
				return true;
			}
			searchStart = commentEnd + 1;
		}
		// The backward walk stops at the previous newline, so a // on an earlier line does not
		// affect textPos.
		for (int pos = textPos - 1; pos > 0 && text[pos] != '\n'; pos--)
		{
			if (text[pos] == '/' && text[pos - 1] == '/')
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Checks that a match is a real declaration of the object. The match must start the text or
	/// follow whitespace, and the rest of its line, stripped of spaces and tabs and uppercased,
	/// must hold the search string plus the object's name, followed by ':' for DUT objects. The
	/// search string must therefore be upper case; for a DUT named Motor and "TYPE", the line "TYPE
	/// Motor :" becomes "TYPEMOTOR:" and passes.
	/// </summary>
	public static bool CheckIfCorrectDeclaration(IMetaObject moDutOrFb, string text, int posFbOrDutDecl, string serachString)
	{
		if (posFbOrDutDecl > 0)
		{
			char previousChar = text[posFbOrDutDecl - 1];
			if (previousChar != ' ' && previousChar != '\n' && previousChar != '\r' && previousChar != '\t')
			{
				return false;
			}
		}
		int lineEnd = text.IndexOf('\n', posFbOrDutDecl);
		if (lineEnd == -1)
		{
			lineEnd = text.Length - 1;
		}
		string declarationLine = text.Substring(posFbOrDutDecl, lineEnd - posFbOrDutDecl).Replace('\t', ' ').Replace(" ", "")
			.ToUpper();
		if (typeof(IDUTObject).IsAssignableFrom(moDutOrFb?.Object?.GetType()))
		{
			if (declarationLine.IndexOf(serachString + moDutOrFb.Name.ToUpper() + ":") == -1)
			{
				return false;
			}
		}
		else if (declarationLine.IndexOf(serachString + moDutOrFb.Name.ToUpper()) == -1)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Walks the values in key order and returns the first number that breaks the run counting up
	/// from startValue. With start 1, values 1,2,4 give 3, values 1,2,3 give 4, and values 2,3 give
	/// 1.
	/// </summary>
	public static int GetFreeNumber(int startValue, SortedList<int, int> list)
	{
		int freeNumber = startValue;
		foreach (int value in list.Values)
		{
			if (value != freeNumber)
			{
				return freeNumber;
			}
			freeNumber++;
		}
		return freeNumber;
	}

	/// <summary>
	/// All three strings are parsed as en-US doubles. A null or unparsable bound or value gives
	/// WrongValue, and a value outside the inclusive [min, max] gives ErrOutOfLimitRange; with min
	/// "0" and max "10", "10" passes and "10.5" fails.
	/// </summary>
	public static bool CheckValueOutOfRange(string strValue, string strMin, string strMax, out string errorMessage)
	{
		errorMessage = null;
		if (strMin == null || strMax == null)
		{
			errorMessage = Resources.ResourcesEditor.WrongValue;
			return false;
		}
		if (!double.TryParse(strMin, NumberStyles.Any, CultureInfoEnUs, out var minValue) || !double.TryParse(strMax, NumberStyles.Any, CultureInfoEnUs, out var maxValue))
		{
			errorMessage = Resources.ResourcesEditor.WrongValue;
			return false;
		}
		if (strValue == null || !double.TryParse(strValue, NumberStyles.Any, CultureInfoEnUs, out var value))
		{
			errorMessage = Resources.ResourcesEditor.WrongValue;
			return false;
		}
		if (value < minValue || value > maxValue)
		{
			errorMessage = Resources.ResourcesEditor.ErrOutOfLimitRange;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Parses both bounds the same way as CheckValueOutOfRange; equal bounds pass, and only min
	/// greater than max is rejected.
	/// </summary>
	public static bool CheckLimits(string strMin, string strMax, out string errorMessage)
	{
		errorMessage = null;
		if (strMin == null || strMax == null)
		{
			errorMessage = Resources.ResourcesEditor.WrongValue;
			return false;
		}
		if (!double.TryParse(strMin, NumberStyles.Any, CultureInfoEnUs, out var minValue) || !double.TryParse(strMax, NumberStyles.Any, CultureInfoEnUs, out var maxValue))
		{
			errorMessage = Resources.ResourcesEditor.WrongValue;
			return false;
		}
		if (minValue > maxValue)
		{
			errorMessage = Resources.ResourcesEditor.ErrMinGreaterMaxLimit;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Null or empty text maps to "0"; trimmed, case-insensitive 0/false and 1/true map to "0" and
	/// "1", and anything else maps to "-1".
	/// </summary>
	public static string GetDecValueForBoolValue(string strValue)
	{
		if (string.IsNullOrEmpty(strValue))
		{
			return "0";
		}
		return strValue.Trim().ToLower() switch
		{
			"0" => "0", 
			"1" => "1", 
			"false" => "0", 
			"true" => "1", 
			_ => "-1", 
		};
	}

	public static IPreCompileContext[] GetAllPreCompileContexts()
	{
		return APEnvironment.LanguageModelMgr.AllPreCompileContexts(false, true);
	}

	/// <summary>
	/// Returns the first object named stObjectName whose type is assignable to typeToFind and that
	/// sits under application guidAppl or under no application at all. Candidates are tried in the
	/// order GetAllObjects returns them, and the result is null when none match.
	/// </summary>
	public static IMetaObject? FindObject(int nProjectHandle, Guid guidAppl, Type typeToFind, string stObjectName)
	{
		Guid[] allObjects = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle, stObjectName);
		foreach (Guid guidObject in allObjects)
		{
			Guid applicationGuid = GetApplicationGuid(nProjectHandle, guidObject);
			if (guidAppl == GetApplicationGuid(nProjectHandle, guidObject) || applicationGuid == Guid.Empty)
			{
				IMetaObject objectToRead = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidObject);
				if (typeToFind.IsAssignableFrom(objectToRead?.Object?.GetType()))
				{
					return objectToRead;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Check if all referenced PlugIns of this plugin are available.
	/// </summary>
	/// <returns>True if all referenced PlugIns are available, false if not.</returns>
	internal static bool AreAllReferencedPlugInsAvailable()
	{
		// Availability is judged only by whether APEnvironment.LanrovelUtilities is set.
		if (APEnvironment.LanrovelUtilities == null)
		{
			return false;
		}
		return true;
	}
}
