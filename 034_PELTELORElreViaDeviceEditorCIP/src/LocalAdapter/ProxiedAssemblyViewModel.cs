/*
 * Wraps an assembly choice for display. A non-empty key creates a new proxy assembly named after
 * the header assembly, while an empty or null key leaves ProxyAssembly null, and ToString then
 * shows the None text instead of the header assembly.
 */
namespace PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter
{
    public class ProxiedAssemblyViewModel
    {
        #region Fields 
        private readonly CIPAssembly _headerAssembly;
        #endregion Fields
        #region Properties 
        public CIPAssembly ProxyAssembly { get; }
        #endregion Properties

        #region Constructors 
        public ProxiedAssemblyViewModel(string key, CIPAssembly headerAssembly)
        {
            _headerAssembly = headerAssembly;
            if (!string.IsNullOrEmpty(key))
            {
                ProxyAssembly = new CIPAssembly(key)
                                {
                                    Name = headerAssembly.Name
                                };
            }
        }
        #endregion Constructors

        #region Overrides

        public override string ToString()
        {
            return ProxyAssembly == null ? Strings.None : _headerAssembly.ToString();
        }
        #endregion Overrides
    }
}
