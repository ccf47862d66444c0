namespace Lanrovel.Implementations.ApplicationLogic.DoubleAxisWindow
{
    /// <summary>
    /// Contains the eventHandler arguments when the user presses the Insert-Button
    /// </summary>
    public class DoubleAxisWindowEventArgs
    {
        /// <summary>
        /// Dialog shall open
        /// </summary>
        public bool doInsert { get; set; }

        /// <summary>
        /// A D2 module shall be available for selection
        /// </summary>
        public bool isDoubleAxisSelected { get; set; }
    }
}
