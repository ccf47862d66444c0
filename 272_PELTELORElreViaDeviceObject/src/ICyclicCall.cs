using System.Collections;
using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// A CyclicCall is an element in a list attached to the Device Object, indicating what methods are supposed to be executed in a certain task and when.
    /// </summary>
    /// <remarks>The interfaces ICyclicCall and ICyclicCallsList are representatives of the corresponding classes defined in TargetSettings.xml and generated during compilation</remarks>
    [ReleasedInterfaceAttribute]
    public interface ICyclicCall
    {
        /// <summary>
        /// Gets or sets the name of the method.
        /// </summary>
        /// <value>The name of the method.</value>
        string MethodName { get; set;}

        /// <summary>
        /// Gets or sets the task name.
        /// </summary>
        /// <value>The task.</value>
        string Task { get; set;}

        /// <summary>
        /// Gets or sets when to call the method, one of <c>Reset</c>, <c>Init</c>, <c>PreCall</c>, <c>Call</c>, <c>PostCall</c> and <c>Exit</c>.
        /// </summary>
        /// <value>When to call.</value>
        string WhenToCall { get; set;}
    }

    /// <summary>
    /// A List of CyclicCalls.
    /// </summary>
    /// <remarks>The interfaces ICyclicCall and ICyclicCallsList are representatives of the corresponding classes defined in TargetSettings.xml and generated during compilation</remarks>
    [ReleasedInterfaceAttribute]
    public interface ICyclicCallsList : ICollection
    {
        /// <summary>
        /// Gets the item with the index.
        /// </summary>
        ICyclicCall this[int nIndex] {get;}
    }


    /// <summary>
    /// Calls are matched on all three strings, so removal needs the same method name, timing and
    /// task that were used when adding.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface ICyclicCallsList2:ICyclicCallsList
    {
        /// <summary>
        /// Adds the cyclic call.
        /// </summary>
        /// <param name="_stMethodName">Name of the _ st method.</param>
        /// <param name="_stWhenToCall">Name of the _ st when to call, one of <c>Reset</c>, <c>Init</c>, <c>PreCall</c>, <c>Call</c>, <c>PostCall</c> or <c>Exit</c> .</param>
        /// <param name="_stTask">The _ st task.</param>
        void AddCyclicCall(string _stMethodName, string _stWhenToCall, string _stTask);
     
        /// <summary>
        /// Removes the cyclic call with the given parameters
        /// </summary>
        /// <param name="_stMethodName">Name of the method.</param>
        /// <param name="_stWhenToCall">Name when to call, one of <c>Reset</c>, <c>Init</c>, <c>PreCall</c>, <c>Call</c>, <c>PostCall</c> or <c>Exit</c>.</param>
        /// <param name="_stTask">The task name.</param>
        void RemoveCyclicCall(string _stMethodName, string _stWhenToCall, string _stTask);
    }
}
