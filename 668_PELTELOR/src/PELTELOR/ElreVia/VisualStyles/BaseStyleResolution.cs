/*
 * Pairs a resolution state with the base style it found. The four static properties cover the
 * outcomes without a base and always pass a null base, so only the internal constructor can attach
 * an actual base style.
 */
namespace PELTELOR.ElreVia.VisualStyles
{
    internal class BaseStyleResolution : IBaseStyleResolutionInfo
    {
        private readonly BaseStyleResolutionInfo _state;
        private readonly IVisualizationStyle2 _base;

        internal BaseStyleResolution(BaseStyleResolutionInfo state, IVisualizationStyle2 baseStyle)
        {
            this._state = state;
            this._base = baseStyle;
        }

        /// <summary>
        /// Each access builds a new instance rather than returning a cached one, so two results
        /// never compare equal by reference.
        /// </summary>
        internal static BaseStyleResolution Unknown
        {
            get { return new BaseStyleResolution(BaseStyleResolutionInfo.Unknown, null); }
        }

        internal static BaseStyleResolution NoBase
        {
            get { return new BaseStyleResolution(BaseStyleResolutionInfo.NoBase, null); }
        }

        internal static BaseStyleResolution CyclicDependency
        {
            get { return new BaseStyleResolution(BaseStyleResolutionInfo.CyclicDependency, null); }
        }

        internal static BaseStyleResolution DirectBaseMissing
        {
            get { return new BaseStyleResolution(BaseStyleResolutionInfo.DirectBaseMissing, null); }
        }

        #region IBaseStyleResolutionInfo Members

        public BaseStyleResolutionInfo State
        {
            get { return _state; }
        }

        /// <summary>
        /// Null for every instance built by the static properties; only set when a caller passes a
        /// base to the constructor.
        /// </summary>
        public IVisualizationStyle2 Base
        {
            get { return _base; }
        }

        #endregion
    }
}
