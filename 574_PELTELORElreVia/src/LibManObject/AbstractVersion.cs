/*
 * Turns a version string into an ILibraryVersion and reports the outcome as a reason code. The
 * exact string "=" gives a same-as-container version. A dot-separated string ending in "*" gives a
 * newest version with up to three fixed leading numbers. Anything else gives an exact version of
 * two to four numbers. Both helpers pick a constructor by component count and share
 * TryParseIntComponents, and version stays null on every failure.
 */
using System;

namespace PELTELOR.ElreVia.LibManObject;

internal abstract class AbstractVersion : ILibraryVersion
{
	internal static EAbstractVersionParseErrorReason TryParse(string st, out ILibraryVersion version)
	{
		version = null;
		if (st == null)
		{
			return EAbstractVersionParseErrorReason.ArgumentNull;
		}
		// Only the exact string "=" matches here; a padded form such as " = " goes on to the split
		// path.
		if (st == "=")
		{
			version = new SameAsContainerVersion();
			return EAbstractVersionParseErrorReason.Success;
		}
		// For example, "1.2.*" splits into ["1", "2", "*"], and the last element decides which
		// helper runs.
		var split = st.Trim().Split(['.']);
		if (split == null || split.Length == 0)
		{
			return EAbstractVersionParseErrorReason.MalformedInputString;
		}
		try
		{
			if (split[split.Length - 1] == "*")
			{
				return TryParseNewestVersion(split, out version);
			}
			return TryParseExactVersion(split, out version);
		}
		catch (ArgumentOutOfRangeException)
		{
			return EAbstractVersionParseErrorReason.OutOfRange;
		}
	}

	private static EAbstractVersionParseErrorReason TryParseNewestVersion(string[] components, out ILibraryVersion version)
	{
		version = null;
		EAbstractVersionParseErrorReason result = EAbstractVersionParseErrorReason.Success;
		// The count includes the "*", so "1.2.*" has three parts, parses two numbers and yields
		// NewestVersion(1, 2); five or more parts give TooManyComponents.
		switch (components.Length)
		{
			case 1:
				version = new NewestVersion();
				break;
			case 2:
				result = TryParseIntComponents(components, 1, out var q2);
				if (result == EAbstractVersionParseErrorReason.Success)
				{
					version = new NewestVersion(q2[0]);
				}
				break;
			case 3:
				result = TryParseIntComponents(components, 2, out var q3);
				if (result == EAbstractVersionParseErrorReason.Success)
				{
					version = new NewestVersion(q3[0], q3[1]);
				}
				break;
			case 4:
				result = TryParseIntComponents(components, 3, out var q4);
				if (result == EAbstractVersionParseErrorReason.Success)
				{
					version = new NewestVersion(q4[0], q4[1], q4[2]);
				}
				break;
			default:
				result = EAbstractVersionParseErrorReason.TooManyComponents;
				break;
		}
		return result;
	}

	private static EAbstractVersionParseErrorReason TryParseExactVersion(string[] components, out ILibraryVersion version)
	{
		version = null;
		EAbstractVersionParseErrorReason result;
		switch (components.Length)
		{
			case 1:
				result = EAbstractVersionParseErrorReason.TooFewComponents;
				break;
			case 2:
				result = TryParseIntComponents(components, 2, out var q2);
				if (result == EAbstractVersionParseErrorReason.Success)
				{
					version = new ExactVersion(q2[0], q2[1]);
				}
				break;
			case 3:
				result = TryParseIntComponents(components, 3, out var q3);
				if (result == EAbstractVersionParseErrorReason.Success)
				{
					version = new ExactVersion(q3[0], q3[1], q3[2]);
				}
				break;
			case 4:
				result = TryParseIntComponents(components, 4, out var q4);
				if (result == EAbstractVersionParseErrorReason.Success)
				{
					version = new ExactVersion(q4[0], q4[1], q4[2], q4[3]);
				}
				break;
			default:
				result = EAbstractVersionParseErrorReason.TooManyComponents;
				break;
		}
		return result;
	}

	/// <summary>
	/// Parses only the first iCountComponentsToParse entries, so a trailing "*" is never read. The
	/// first failure nulls the output: "1.x" gives ComponentNoInteger, and "1.-2" gives
	/// ComponentNegative.
	/// </summary>
	private static EAbstractVersionParseErrorReason TryParseIntComponents(string[] components, int iCountComponentsToParse, out int[] iComponents)
	{
		iComponents = new int[iCountComponentsToParse];
		for (int i = 0; i < iCountComponentsToParse; i++)
		{
			if (!int.TryParse(components[i], out iComponents[i]))
			{
				iComponents = null;
				return EAbstractVersionParseErrorReason.ComponentNoInteger;
			}
			if (iComponents[i] < 0)
			{
				iComponents = null;
				return EAbstractVersionParseErrorReason.ComponentNegative;
			}
		}
		return EAbstractVersionParseErrorReason.Success;
	}
}
