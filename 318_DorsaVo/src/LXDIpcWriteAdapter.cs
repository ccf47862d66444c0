/*
 * Represents the IpcWriteAdapter element as an LXDElement whose three string properties, Function,
 * Dll and Parameter, live in the inherited _attributes collection under the constant attribute
 * names. The constructor only sets the element name. Each getter reads its attribute directly.
 * Each setter adds the entry when the lookup yields null and otherwise overwrites it through the
 * indexer.
 */
namespace DorsaVo
{
    /// <summary>
    /// Liefert die Representation für das LXD-Element IpcWriteAdapter
    /// </summary>
    public class LXDIpcWriteAdapter : LXDElement
    {
        #region public Const

        /// <summary>
        /// das LXD-Element IpcWriteAdapter
        /// </summary>
        public const string LXD_LXDIPCWRITEADAPTER = "IpcWriteAdapter";
        /// <summary>
        /// Attribut Function
        /// </summary>
        public const string LXD_FUNCTION = "Function";
        /// <summary>
        /// Attribut Dll
        /// </summary>
        public const string LXD_DLL = "Dll";
        /// <summary>
        /// Attribut Parameter
        /// </summary>
        public const string LXD_PARAMETER = "Parameter";
        #endregion
        #region Konstruktor

        /// <summary>
        /// Standardkonstruktor
        /// </summary>
        /// <param name="parentLXDElement"></param>
        public LXDIpcWriteAdapter(LXDElement parentLXDElement) : base(parentLXDElement)
        {
            // Only the inherited element name is set here; Function, Dll and Parameter stay unset
            // until their setters run.
            _elementName = LXD_LXDIPCWRITEADAPTER;
        }
        #endregion
        #region Properties

        /// <summary>
        /// Function-Attribut
        /// </summary>
        public string Function
        {
            get
            {
                // No fallback is applied, unlike EncoderId in LXDEncoder, so a null lookup reaches
                // the caller unchanged.
                return _attributes[LXD_FUNCTION];
            }
            set
            {
                // A null lookup is treated as the attribute being absent, so Add creates it; an
                // existing entry is replaced instead.
                if (_attributes[LXD_FUNCTION] == null)
                {
                    _attributes.Add(LXD_FUNCTION, value);
                }
                else
                {
                    _attributes[LXD_FUNCTION] = value;
                }
            }
        }

        /// <summary>
        /// Dll-Attribut
        /// </summary>
        public string Dll
        {
            get
            {
                // Returns the lookup result as is, including null.
                return _attributes[LXD_DLL];
            }
            set
            {
                if (_attributes[LXD_DLL] == null)
                {
                    _attributes.Add(LXD_DLL, value);
                }
                else
                {
                    _attributes[LXD_DLL] = value;
                }
            }
        }

        /// <summary>
        /// Parameter-Attribut
        /// </summary>
        public string Parameter
        {
            get
            {
                return _attributes[LXD_PARAMETER];
            }
            set
            {
                // Same add-or-replace pattern as Function and Dll, keyed by the Parameter
                // constant.
                if (_attributes[LXD_PARAMETER] == null)
                {
                    _attributes.Add(LXD_PARAMETER, value);
                }
                else
                {
                    _attributes[LXD_PARAMETER] = value;
                }
            }
        }
        #endregion
    }
}
