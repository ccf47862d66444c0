/*
 * Keeps the Call and Lib attributes of a PostChangeFunction element as plain strings that read
 * null when absent; nothing here resolves or runs them.
 */
namespace DorsaVo
{
    public class LXDPostChangeFunction : LXDElement
    {
        public LXDPostChangeFunction(LXDElement parentLXDElement)
        : base(parentLXDElement)
        {
            _elementName = LXD_POSTCHANGEFUNCTION;
        }

        public const string LXD_POSTCHANGEFUNCTION   = "PostChangeFunction";
        public const string LXD_CALL                 = "Call";
        public const string LXD_LIB                  = "Lib";

        /// <summary>
        /// The setter adds the attribute on first use and overwrites it afterwards, the same as Lib
        /// below.
        /// </summary>
        public string Call
        { get { return _attributes[LXD_CALL];  }
          set { if (_attributes[LXD_CALL] == null)
                    _attributes.Add(LXD_CALL, value);
                else
                    _attributes[LXD_CALL] = value;
        } } // Call

        public string Lib
        { get { return _attributes[LXD_LIB];  }
          set { if (_attributes[LXD_LIB] == null)
                    _attributes.Add(LXD_LIB, value);
                else
                    _attributes[LXD_LIB] = value;
        } } // Lib
    } // class LXDPostChangeFunction
} // namespace DorsaVo
