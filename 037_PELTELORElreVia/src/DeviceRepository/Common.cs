using System;

namespace PELTELOR.ElreVia.DeviceRepository
{
	internal static class Common
	{
		public static string NormalizePath(string stPath)
		{
			bool bIsValid;
			return NormalizePath(stPath, out bIsValid);
		}

		/// <summary>
		/// A null or empty path, or one that Uri cannot parse, is returned unchanged with bIsValid
		/// false. For file URIs the local path is returned, and any other valid URI is returned as
		/// given.
		/// </summary>
		public static string NormalizePath(string stPath, out bool bIsValid)
		{
			try
			{
				if (string.IsNullOrEmpty(stPath))
				{
					bIsValid = false;
					return stPath;
				}
				else
				{
					bIsValid = true;
					Uri uri = new Uri(stPath);
					if (uri.IsFile)
					{
						return uri.LocalPath;
					}
					else
					{
						return stPath;
					}
				}
			}
			catch
			{
				bIsValid = false;
				return stPath;
			}
		}
	}
}
