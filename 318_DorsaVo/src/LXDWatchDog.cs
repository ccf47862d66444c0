/*
 * Holds a watchdog's settings as typed properties over the inherited _attributes store. There are
 * two flags that read as false when absent, plus a time and a sensitivity number formatted with
 * LXD.NUMERICFORMATPROVIDER. LXDTask creates this element for its "WatchDog" child and returns it
 * through its WatchDog property.
 */
using System;

namespace DorsaVo
{
    public class LXDWatchDog : LXDElement
    {
        public const string LXD_WATCHDOG = "WatchDog";
        public const string LXD_ACTIVATE = "Activate";
        public const string LXD_TIME = "Time";
        public const string LXD_SENSITIVITY = "Sensitivity";
        public const string LXD_INMICROSECONDS = "InMicroSeconds";

        public LXDWatchDog(LXDElement parentLXDElement)
            : base(parentLXDElement)
        {
            this._elementName = LXD_WATCHDOG;
        }

        #region Properties

        public bool Activate
        {
            get
            {
                // A missing attribute means false; stored text is parsed with Boolean.Parse
                // without regard to case.
                if (this._attributes[LXDWatchDog.LXD_ACTIVATE] == null)
                {
                    return false;
                }
                else
                {
                    return Boolean.Parse(this._attributes[LXDWatchDog.LXD_ACTIVATE]);
                }
            }
            set
            {
                if (this._attributes[LXDWatchDog.LXD_ACTIVATE] == null)
                {
                    // Stored in lowercase, so true becomes "true", which Boolean.Parse reads back.
                    this._attributes.Add(LXDWatchDog.LXD_ACTIVATE, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
                }
                else
                {
                    this._attributes[LXDWatchDog.LXD_ACTIVATE] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
                }
            }
        }

        public long Time
        {
            get
            {
                // Parsed as Int64 with the shared provider, with no default for an absent
                // attribute; "250" reads as 250.
                return Int64.Parse(this._attributes[LXDWatchDog.LXD_TIME], LXD.NUMERICFORMATPROVIDER);
            }
            set
            {
                if (this._attributes[LXDWatchDog.LXD_TIME] == null)
                {
                    this._attributes.Add(LXDWatchDog.LXD_TIME, Convert.ToString(value, LXD.NUMERICFORMATPROVIDER));
                }
                else
                {
                    this._attributes[LXDWatchDog.LXD_TIME] = Convert.ToString(value, LXD.NUMERICFORMATPROVIDER);
                }
            }
        }

        public int Sensitivity
        {
            get
            {
                // Parsed as Int32. The setter writes int.ToString with the same provider, which
                // gives the same text as Convert.ToString, so 3 becomes "3".
                return Int32.Parse(this._attributes[LXDWatchDog.LXD_SENSITIVITY], LXD.NUMERICFORMATPROVIDER);
            }
            set
            {
                if (this._attributes[LXDWatchDog.LXD_SENSITIVITY] == null)
                {
                    this._attributes.Add(LXDWatchDog.LXD_SENSITIVITY, value.ToString(LXD.NUMERICFORMATPROVIDER));
                }
                else
                {
                    this._attributes[LXDWatchDog.LXD_SENSITIVITY] = value.ToString(LXD.NUMERICFORMATPROVIDER);
                }
            }
        }

        public bool InMicroSeconds
        {
            get
            {
                // An absent attribute reads as false; present text is parsed case-insensitively by
                // Boolean.Parse.
                if (this._attributes[LXDWatchDog.LXD_INMICROSECONDS] == null)
                {
                    return false;
                }
                else
                {
                    return Boolean.Parse(this._attributes[LXDWatchDog.LXD_INMICROSECONDS]);
                }
            }
            set
            {
                if (this._attributes[LXDWatchDog.LXD_INMICROSECONDS] == null)
                {
                    this._attributes.Add(LXDWatchDog.LXD_INMICROSECONDS, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
                }
                else
                {
                    this._attributes[LXDWatchDog.LXD_INMICROSECONDS] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
                }
            }
        }

        #endregion
    }
}
