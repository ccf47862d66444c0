/*
 * Provides a converter factory whose file dialog filter covers XML plus the patterns of every
 * other registered converter factory. Its Create returns an AllDeviceDescriptionConverter, which
 * picks the real converter for each file.
 */
using System;
using System.Globalization;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
    [TypeGuid("{C633F245-876F-45E8-AAB4-3FBD994C08B8}")]
	public class AllDeviceDescriptionConverterFactory : IDeviceDescriptionConverterFactory
	{
		public const string XMLFILEEXTENSION = "xml";

		/// <summary>
		/// Returns the filter according to all registered converters.
		/// </summary>
        public string FileFilter => this._filter.Value;

        /// <summary>
        /// Built once per instance on first read. Factories of this type are skipped, because
        /// reading their FileFilter here would re-enter the filter being built.
        /// </summary>
        private readonly Lazy<string> _filter = new Lazy<string>(() =>
        {
            var extensionFilter = "*." + XMLFILEEXTENSION;
            var factories = APEnvironment.CreateDeviceDescriptionConverterFactories();
            foreach (var factory in factories)
            {
                if (factory is AllDeviceDescriptionConverterFactory)
                    continue;

                GetFileExtensions(ref extensionFilter, factory);
            }

            return String.Format(CultureInfo.InvariantCulture, Strings.AllDeviceDescriptionConverter_Filter, extensionFilter, extensionFilter);
        });

	    public string Name => Strings.AllDeviceDescriptionConverter_Name;

        private static void GetFileExtensions(ref string fileFilter, IDeviceDescriptionConverterFactory factory)
		{
			// Filters come as description|pattern pairs. For "EDS files (*.eds)|*.eds", the
			// pattern *.eds at the odd index is appended, giving *.xml;*.eds.
			var items = factory.FileFilter.Split(new char[] { '|' });
			if (items.Length < 2)
				return;
			
			// no XML, no duplicate files
			for (var i = 0; i < items.Length; i += 2)
			{
				// The duplicate check is a substring test, so *.gs is dropped once *.gsd is
				// already present.
				if (!items[i + 1].ToLowerInvariant().Contains(XMLFILEEXTENSION) && !fileFilter.Contains(items[i+1]))
					fileFilter += ";" + items[i + 1]; 
			}
		}

		#region IDeviceDescriptionConverterFactory Members

		public IDeviceDescriptionConverter Create()
		{
			return new AllDeviceDescriptionConverter();
		}
		#endregion
	}
}
