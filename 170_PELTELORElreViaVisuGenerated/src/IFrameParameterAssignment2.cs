using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.IECCodeConverter;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>
    /// Extensions for IFrameParameterAssignment. 
    /// </summary>
    [ReleasedInterface]
    [RegisterIdentifiers(registerIdentifiers: false)]
    public interface IFrameParameterAssignment2 : IFrameParameterAssignment
    {
        /// <summary>
        /// Initializes the frame parameter assignment
        /// </summary>
        /// <param name="stName">parameter name</param>
        /// <param name="stValue">value</param>
        /// <param name="type">automatically learnt value of <see cref="Type"/> property</param>
        void Initialize( string stName, string stValue, BasicTypeNodeFlags type );

        /// <summary>
        /// Initializes the frame parameter assignment
        /// </summary>
        /// <param name="stName">parameter name</param>
        /// <param name="stValue">value</param>
        /// <param name="type">automatically learnt value of <see cref="Type"/> property</param>
        /// <param name="stType">IEC type name. Used when <see cref="Type"/> is <b>ENUM</b> 
        /// or <b>STRUCT</b> or <b>VARIABLE</b></param>
        void Initialize( string stName, string stValue, BasicTypeNodeFlags type, string stType );

        /// <summary>
        /// Sets a new value.
        /// </summary>
        /// <param name="stValue">new value</param>
        void SetValue( string stValue );

        /// <summary>
        /// The IEC type name in case that <see cref="Type"/> has the <see cref="BasicTypeNodeFlags.ENUM" />,
        /// <see cref="BasicTypeNodeFlags.STRUCT" /> or <see cref="BasicTypeNodeFlags.VARIABLE" /> flags set.
        /// </summary>
        string IECType { get; }


        /// <summary>
        /// Sets the type class ( if different from set by Initialize function or set by local
        /// operator overloading.)
        /// <para>
        /// This function was created to allow automatic type class (<see cref="TypeClass"/>) assignment
        /// in the memory for variable type, which is present among IEC FB parameters of assigmnent
        /// <see cref="BasicTypeNodeFlags.VARIABLE"/>.
        /// </para>
        /// </summary>
        /// <param name="typeClass">the type class</param>
        void SetTypeClass(TypeClass typeClass);
    }
}
