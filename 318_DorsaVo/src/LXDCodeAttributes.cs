/*
 * Wraps the Attributes element of a code entry as typed boolean flags that are stored as string
 * attributes. Each flag has a Has property, which reports whether the attribute is present at all,
 * and a value property, which parses it and falls back to a fixed default when it is absent.
 * Writing a flag stores the lowercase text true or false, adding the attribute the first time and
 * overwriting it afterwards.
 */
namespace DorsaVo
{
    public class LXDCodeAttributes : LXDElement
    {
        /// <summary>
        /// Attribute names as they appear on the element; the same strings are the keys into
        /// _attributes.
        /// </summary>
        public const string LXD_ACCESSREAD                 = "AccessRead";
        public const string LXD_ACCESSWRITE                = "AccessWrite";
        public const string LXD_ATTRIBUTES                 = "Attributes";
        public const string LXD_CINHDEPENDEND              = "CinhDependend";
        public const string LXD_EXCLUDEFROMDOWNLOAD        = "ExcludeFromDownload";
        public const string LXD_INVISIBLE                  = "Invisible";
        public const string LXD_PARAMSET2                  = "ParamSet2";
        public const string LXD_PLCSTOPDEPENDEND           = "PlcStopDependend";
        public const string LXD_TRANSFERRESTRICTIONCOM     = "TransferRestrictionCom";
        public const string LXD_TRANSFERRESTRICTIONMCTRL   = "TransferRestrictionMctrl";

		public LXDCodeAttributes(LXDElement parentLXDElement)
		: base(parentLXDElement)
		{
			_elementName = LXD_ATTRIBUTES;
        }

        /// <summary>
        /// Reports presence only. This lets a caller tell an explicitly stored value apart from the
        /// default that AccessRead returns when the attribute is missing.
        /// </summary>
        public bool HasAccessRead
        { get { return (_attributes[LXD_ACCESSREAD] == null) ? false : true; } }

		/// <summary>
		/// A missing attribute reads as true, unlike most flags here, which default to false. A
		/// stored value goes through bool.Parse, which accepts true or false in any letter case and
		/// throws FormatException for anything else, such as 1 or yes.
		/// </summary>
		public bool AccessRead
        {
            get   { return (_attributes[LXD_ACCESSREAD] == null) ? true : bool.Parse(_attributes[LXD_ACCESSREAD]); }
            // ToString gives True or False and ToLowerInvariant turns that into true or false. The
            // Add branch runs only while the key is missing, and later sets overwrite the stored
            // text.
            set  {
                if (_attributes[LXD_ACCESSREAD] == null)
                     _attributes.Add(LXD_ACCESSREAD, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
                else
                    _attributes[LXD_ACCESSREAD] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
        } } // AccessRead


        public bool HasAccessWrite
        { get { return ( _attributes[LXD_ACCESSWRITE] == null) ? false : true; } }

        /// <summary>
        /// Also reads true when the attribute is missing, matching AccessRead; a stored value goes
        /// through the same bool.Parse rules.
        /// </summary>
        public bool AccessWrite
        { get   {
                    return ( _attributes[LXD_ACCESSWRITE] == null) ? true : bool.Parse(_attributes[LXD_ACCESSWRITE]);
                }
          set  {
                    if (_attributes[LXD_ACCESSWRITE] == null)
                        _attributes.Add(LXD_ACCESSWRITE, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
                    else
                        _attributes[LXD_ACCESSWRITE] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
        } } // AccessWrite

        public bool HasCinhDependend
        { get { return ( _attributes[LXD_CINHDEPENDEND] == null) ? false : true; } }

        /// <summary>
        /// Defaults to false when absent. The same false default applies to ExcludeFromDownload,
        /// PlcStopDependend, both TransferRestriction flags and Invisible.
        /// </summary>
        public bool CinhDependend
        { get { return ( _attributes[LXD_CINHDEPENDEND] == null) ? false : bool.Parse(_attributes[LXD_CINHDEPENDEND]); }
          set { if (_attributes[LXD_CINHDEPENDEND] == null)
                    _attributes.Add(LXD_CINHDEPENDEND, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
                else
                    _attributes[LXD_CINHDEPENDEND] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
        } } // CinhDependend

        public bool HasExcludeFromDownload
        { get { return ( _attributes[LXD_EXCLUDEFROMDOWNLOAD] == null) ? false : true; } }

        public bool ExcludeFromDownload
        { get { return ( _attributes[LXD_EXCLUDEFROMDOWNLOAD] == null) ? false : bool.Parse(_attributes[LXD_EXCLUDEFROMDOWNLOAD]); }
          set { if (_attributes[LXD_EXCLUDEFROMDOWNLOAD] == null)
                    _attributes.Add(LXD_EXCLUDEFROMDOWNLOAD, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
                else
                    _attributes[LXD_EXCLUDEFROMDOWNLOAD] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
        } } // ExcludeFromDownload

        public bool HasPlcStopDependend
        { get { return ( _attributes[LXD_PLCSTOPDEPENDEND] == null) ? false : true; } }

        /// <summary>
        /// An explicit false and a missing attribute read the same here; only HasPlcStopDependend
        /// tells them apart.
        /// </summary>
        public bool PlcStopDependend
        { get { return ( _attributes[LXD_PLCSTOPDEPENDEND] == null) ? false : bool.Parse(_attributes[LXD_PLCSTOPDEPENDEND]); }
          set { if (_attributes[LXD_PLCSTOPDEPENDEND] == null)
                    _attributes.Add(LXD_PLCSTOPDEPENDEND, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
                else
                    _attributes[LXD_PLCSTOPDEPENDEND] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
        } } // PlcStopDependend

        public bool HasTransferRestrictionCom
        { get { return ( _attributes[LXD_TRANSFERRESTRICTIONCOM] == null) ? false : true; } }

        public bool TransferRestrictionCom
        { get { return ( _attributes[LXD_TRANSFERRESTRICTIONCOM] == null) ? false : bool.Parse(_attributes[LXD_TRANSFERRESTRICTIONCOM]); }
          set { if (_attributes[LXD_TRANSFERRESTRICTIONCOM] == null)
                    _attributes.Add(LXD_TRANSFERRESTRICTIONCOM, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
                else
                    _attributes[LXD_TRANSFERRESTRICTIONCOM] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
        } } // TransferRestrictionCom

        public bool HasTransferRestrictionMctrl
        { get { return ( _attributes[LXD_TRANSFERRESTRICTIONMCTRL] == null) ? false : true; } }

        public bool TransferRestrictionMctrl
        { get { return ( _attributes[LXD_TRANSFERRESTRICTIONMCTRL] == null) ? false : bool.Parse(_attributes[LXD_TRANSFERRESTRICTIONMCTRL]); }
          set { if (_attributes[LXD_TRANSFERRESTRICTIONMCTRL] == null)
                    _attributes.Add(LXD_TRANSFERRESTRICTIONMCTRL, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
                else
                    _attributes[LXD_TRANSFERRESTRICTIONMCTRL] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
        } } // TransferRestrictionMctrl

        public bool HasInvisible
        { get { return ( _attributes[LXD_INVISIBLE] == null) ? false : true; } }

        /// <summary>
        /// Parsing is the same as for the other flags, so a stored text like off makes this getter
        /// throw instead of returning false.
        /// </summary>
        public bool Invisible
        { get { return ( _attributes[LXD_INVISIBLE] == null) ? false : bool.Parse(_attributes[LXD_INVISIBLE]); }
          set { if (_attributes[LXD_INVISIBLE] == null)
                    _attributes.Add(LXD_INVISIBLE, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
                else
                    _attributes[LXD_INVISIBLE] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
        } } // Invisible

        public bool HasParamSet2
        { get { return (_attributes[LXD_PARAMSET2] == null) ? false : true; } }

        /// <summary>
        /// This is the third flag, with AccessRead and AccessWrite, that reads true when absent.
        /// For example, a freshly created element gives ParamSet2 true while HasParamSet2 is false.
        /// </summary>
        public bool ParamSet2
        {
            get { return (_attributes[LXD_PARAMSET2] == null) ? true : bool.Parse(_attributes[LXD_PARAMSET2]); }
            set
            {
                // The setter only adds or overwrites. After any set, HasParamSet2 is true, even
                // when the stored value equals the default.
                if (_attributes[LXD_PARAMSET2] == null)
                    _attributes.Add(LXD_PARAMSET2, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
                else
                    _attributes[LXD_PARAMSET2] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
            }
        } // ParamSet2

    } // class LXDCodeAttributes
} // namespace DorsaVo
