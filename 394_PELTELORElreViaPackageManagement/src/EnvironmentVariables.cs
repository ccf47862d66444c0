namespace PELTELOR.ElreVia.PackageManagement
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Text;
	using System.Xml.Serialization;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Utilities;

	/// <summary>
	/// Provides methods to create serialized environment variable file.
	/// </summary>
	/// <remarks>This class will be needed if running CoppCodeGeneration while having status logged off.</remarks>
	internal static class EnvironmentVariables
	{
		/// <summary>
		/// Serializes environment variables into an environment variable file
		/// </summary>
		/// <param name="filePath">path to environment variable file</param>
		/// <returns>
		/// True if file was serialized, false otherwise
		/// </returns>
		public static bool SerializeUserEnvironmentVariables(string filePath)
		{
			// Captures the current user's environment so it can be restored when no user session
			// is available.
			List<string> environmentVariables = new List<string>
			{
				"USERPROFILE",
				"LOCALAPPDATA",
				"TEMP",
				"TMP",
				"USERNAME"
			};

			List<UserVariable> list = new List<UserVariable>();
			foreach (string variable in environmentVariables)
			{
				list.Add(new UserVariable
				        	{
				        		Name = variable,
				        		Value = Environment.GetEnvironmentVariable(variable)
				        	}
				        	);
			}
			list.Add(new UserVariable {Name="DESKTOP", Value=Environment.GetFolderPath(Environment.SpecialFolder.Desktop)});
			list.Add(new UserVariable {Name="DESKTOPDIRECTORY", Value=Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory)});
			
			// Throws if the engine does not implement IEngine3.
			string appData = LongPath.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ((IEngine3)APEnvironment.Engine).OEMCustomization.ProductPathComponent);
			list.Add(new UserVariable {Name="APP_DATA_ELREVIA", Value=appData});
			
			XmlSerializer serializer = new XmlSerializer(typeof(List<UserVariable>));
			using (MemoryStream mStream = new MemoryStream())
			{
				serializer.Serialize(mStream, list);
				mStream.Position = 0;

				// Decodes the XmlSerializer output as UTF-8, which is the serializer's default
				// encoding.
				StreamReader m_strmReader = new StreamReader(mStream);
				string sXml = m_strmReader.ReadToEnd();
				m_strmReader.Close();
				// Stored as Base64 of the UTF-8 XML, so a reader must decode Base64 before parsing
				// the XML.
				string sEncoded = Convert.ToBase64String(Encoding.UTF8.GetBytes(sXml));
				try
				{
					// Any write failure is reported only as false, and the exception is discarded.
					AuthFile.WriteAllText(filePath, sEncoded);
					return true;
				}
				catch
				{
					return false;
				}
			}
		}
	}
}
