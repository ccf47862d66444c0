using System;
using System.Collections.Generic;
using System.Reflection;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Contracts.Dependencies;

namespace Lanrovel.Implementations.Parameter.Dependencies
{
    /// <summary>
    /// This abstraction hides access to the IDependencyManager and the IParameterManger as well as access to the 
    /// internal representation of parameter values and their IDs.
    /// </summary>
    internal class PostChangeFunctionDependency : IDependency, IDependencyFacade
    {
        #region fields
        /// <summary>
        /// Follow-up values set during one Execute call, keyed by parameter id so a repeated
        /// SetValue for the same parameter keeps only the last value.
        /// </summary>
        private readonly Dictionary<ParameterId, IParameterValue> dependencyValues = new Dictionary<ParameterId, IParameterValue>(); 
        #endregion

        #region constructors and destructors
        /// <summary>
        /// Constructor of the class.
        /// </summary>
        /// <param name="lib">The library where the function is implemented.</param>
        /// <param name="call">The callable class and function.</param>
        public PostChangeFunctionDependency(string lib, string call)
        {
            this.Lib = lib;
            this.Call = call;

            this.ParameterManager = SystemManager.GetService<IParameterManager>();
            this.DependencyManager = SystemManager.GetService<IDependencyManager>();
        }
        #endregion

        #region properties
        private IParameterManager ParameterManager { get; set; }

        private IDependencyManager DependencyManager { get; set; }

        public string Lib { get; private set; }

        public string Call { get; private set; }

        private MethodInfo Method { get; set; }

        private ParameterBase Parameter { get; set; }
        #endregion

        #region methods
        /// <summary>
        /// This methods executes the dependency.
        /// </summary>
        /// <param name="parameter">The parameter value which is currently set (and triggered this dependency).</param>
        /// <param name="parameterValue">The new value of <see cref="parameter"/>.</param>
        /// <returns>The list of dependent parameter values.</returns>
        public List<IParameterValue> Execute(ParameterBase parameter, IParameterValue parameterValue)
        {
            // Parameter, NewValue, Code and SubCode must be set before the invoke, because the
            // device method reads them through this object.
            this.Parameter = parameter;
            this.NewValue = parameterValue.Value;
            var codeParameter = parameter as ICodeParameter;
            if (codeParameter != null)
            {
                this.Code = codeParameter.Code;
                this.SubCode = codeParameter.SubCode;
            }

            var indexParameter = parameter as IIndexParameter;
            if (indexParameter != null)
            {
                // Index parameters are mapped into the code space by mirroring below 24576: index
                // 0 becomes code 24575, index 100 becomes code 24475. GetValue, SetValue and
                // IsVerified undo the same mapping.
                this.Code = 24576 - 1 - indexParameter.Index;
                this.SubCode = indexParameter.SubIndex;
            }

            try
            {
                // The method is resolved once on first use and reused for later calls.
                if (Method == null)
                {
                    // prepare the dependency:
                    this.Method = DependencyManager.GetDependencyMethod(parameter.Device, this.Lib, this.Call);

                }
                // Static method taking this object as its only argument.
                this.Method.Invoke(null, new[] { this });
            }
            catch (Exception ex)
            {
                SystemManager.GetTracing(this).Exception(String.Format("Error executing dependency {0}.{1}", this.Lib, this.Call), ex);
            }

            // Copied before clearing so the next Execute starts empty.
            var result = new List<IParameterValue>(this.dependencyValues.Values);
            this.dependencyValues.Clear();

            return result;
        }

        #region properties of dependency
        /// <summary>
        /// Gets the new value of the currently set parameter.
        /// </summary>
        public object NewValue { get; private set; }

        /// <summary>
        /// Gets the Code of the currently set parameter (only valid, if the currently set parameter is a <see cref="CodeParameter"/>.
        /// </summary>
        public int Code { get; private set; }

        /// <summary>
        /// Gets the SubCode of the currently set parameter (only valid, if the currently set parameter is a <see cref="CodeParameter"/>.
        /// </summary>
        public int SubCode { get; private set; }
        #endregion

        #region methods of dependency
        /// <summary>
        /// This method return the verified value of a specific parameter identified by code and subCode.
        /// </summary>
        /// <param name="code">The code of the parameter.</param>
        /// <param name="subCode">The subcode of the parameter.</param>
        /// <returns>The verified parameter value.</returns>
        public object GetValue(int code, int subCode)
        {
            // Code ids are tried first; only if none matches is the code read as a mirrored index
            // id.
            var parameter = this.ParameterManager.GetParameter(this.Parameter.Device, new CodeId(code, subCode));
            if (parameter == null)
            {
                parameter = this.ParameterManager.GetParameter(this.Parameter.Device, new IndexId(24576- 1 - code, subCode));
            }

            // An unknown parameter or a cached read with an error both yield null, so the caller
            // cannot tell them apart.
            if (parameter == null)
                return null;
            var result = this.ParameterManager.Read(parameter, ParameterValueDataSource.CachedValue);
            if (result.HasError)
                return null;

            return result.ParameterValue.Value;
        }

        /// <summary>
        /// This method schedules a setting of a specific parameter identified by code and subCode.
        /// </summary>
        /// <param name="code">The code of the parameter.</param>
        /// <param name="subCode">The subcode of the parameter.</param>
        /// <param name="value">The value to be set.</param>
        public void SetValue(int code, int subCode, object value)
        {
            // Set requests are only collected here; nothing is written until the caller applies
            // the returned list.
            IParameter parameter = this.ParameterManager.GetParameter(this.Parameter.Device, new CodeId(code, subCode));
            if (parameter == null)
            {
                parameter = this.ParameterManager.GetParameter(this.Parameter.Device, new IndexId(24576- 1 - code, subCode));
            }
            if (parameter == null)
                return;


            // Converts to the target parameter's value type; an inconvertible value throws to the
            // device method.
            var convertedValue = Convert.ChangeType(value, parameter.ValueDataType);
            this.dependencyValues[parameter.Id] = this.ParameterManager.CreateParameterValue(parameter, convertedValue);
        }

        public bool IsVerified(int code, int subCode)
        {
            var parameter = this.ParameterManager.GetParameter(this.Parameter.Device, new CodeId(code, subCode));
            if (parameter == null)
            {
                parameter = this.ParameterManager.GetParameter(this.Parameter.Device, new IndexId(24576 - 1 - code, subCode));
            }

            if (parameter == null)
                return false;
            var result = this.ParameterManager.Read(parameter, ParameterValueDataSource.CachedValue);
            if (result.HasError)
                return false;

            return result.ParameterValue.IsVerified;
        } 
        #endregion
        #endregion
    }
}
