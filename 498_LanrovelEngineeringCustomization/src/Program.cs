using Lanrovel.Engineering.Customization.Contracts.Model;

namespace Lanrovel.Engineering.Customization.Lanrovel
{
    /// <summary>
    /// A built-in program: its Lanrovel title only, with no splash screen of its own.
    /// </summary>
    internal class Program : IProgram
    {
        public Program(string title)
        {
            Title = title;
        }

        public string Title { get; }

        /// <summary>
        /// Null, so the program shows the default splash screen from its resources.
        /// </summary>
        public SplashScreenInfo GetSplashScreenInfo(string mode = null) => null;
    }
}
