namespace ELREVIA.AssemblyAnalyzer
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Provides informations about a ElreVia assembly.
	/// </summary>
	internal class AssemblyInfo
	{
		private readonly List<string> _asmReferences = new List<string>();
		private readonly List<string> _typeReferences = new List<string>();
		private readonly List<string> _exportedTypes = new List<string>();
		private readonly List<string> _moduleFiles = new List<string>();
		private readonly List<TypeInfo> _types = new List<TypeInfo>();

		private AdditionalFileReferences _additionalFileReferences;

		public AssemblyInfo(string location, string name, Version version, string culture, string token, string processorArch, string runtimeVersion)
		{
			Location = location;
			Name = name;
			Version = version;
			Culture = culture;
			PublicKeyToken = token;
			ProcessorArchitecture = processorArch;
			RuntimeVersion = runtimeVersion;
			FullName = GetAssemblyFullName(name, version, culture, token);
			IsGAC = !String.IsNullOrEmpty(PublicKeyToken) && PublicKeyToken != "null";
		}
	
		public string Location { get; }

		public string Name { get; }

		public Version Version { get; }

		public string Culture { get; }

		public string PublicKeyToken { get; }

		public string FullName { get; }

		public string ProcessorArchitecture { get; }

		public string RuntimeVersion { get; }

		public string Title { get; set; }

		public string Description { get; set; }

		public string Company { get; set; }

		public string Product { get; set; }

		public string Copyright { get; set; }

		public string Trademark { get; set; }

		public PluginInfo PluginInfo { get; set; }

		public bool IsPlugin => PluginInfo != null;

		public bool IsGAC { get; }

		public bool IsInterface => !IsPlugin && !IsGAC;

		public string LicenseAgreementResourceName { get; set; }
 
		public AdditionalFileReferences AdditionalFileReferences
		{
			get
			{
				if (_additionalFileReferences == null)
				{
					_additionalFileReferences = new AdditionalFileReferences();
				}
				return _additionalFileReferences;
			}
		}

		public IEnumerable<string> AssemblyReferences => _asmReferences;

		public void AddAssemblyReferences(string fullName)
		{
		    _asmReferences.Add(fullName);
		}

		public IEnumerable<string> TypeReferences => _typeReferences;

		public void AddTypeReference(string fullName)
		{
		    _typeReferences.Add(fullName);
		}

		public IEnumerable<string> ExportedTypes => _exportedTypes;

		public void AddExportedType(string fullName)
		{
		    _exportedTypes.Add(fullName);
		}

		public IEnumerable<string> ModuleFiles => _moduleFiles;

		public void AddModule(string relativePath)
		{
		    _moduleFiles.Add(relativePath);
		}

		public IEnumerable<TypeInfo> Types => _types;

		public void AddType(TypeInfo ti)
		{
		    _types.Add(ti);
		}

		public static string GetAssemblyFullName(string name, Version version, string culture, string token)
		{
		    return string.Format("{0}, Version={1}, Culture={2}, PublicKeyToken={3}", name, version, culture, token);
		}
	}
}
