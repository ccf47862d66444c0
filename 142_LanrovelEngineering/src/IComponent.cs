namespace Lanrovel.Engineering
{
    /// <summary>
    /// Represents a unit/component of a module.
    /// </summary>
    public interface IComponent
    {
        /// <summary>
        /// Called once the component should begin its work.
        /// </summary>
        void StartUp();
    }
}
