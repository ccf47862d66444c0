// ComplexInputsCache.cs

using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// Caches the installed complex inputs by their function block name
    /// </summary>
    internal class ComplexInputsCache
    {
        /// <summary>
        /// Keys compare ignoring case, so "Visu_X" and "VISU_X" share one entry. Values may be
        /// null: a name for which no usable input was found is stored with null, so later calls
        /// return null without asking the repository again.
        /// </summary>
        private Dictionary<string, ComplexInputFbWrapper> _typeName2ComplexInput = new Dictionary<string, ComplexInputFbWrapper>(StringComparer.OrdinalIgnoreCase);

        public ComplexInputsCache()
        {
        }

        /// <summary>
        /// Returns the cached wrapper; on the first request for a name it asks the repository and
        /// wraps the result. The result is null when no input is installed under that name, or when
        /// the returned information does not implement IVisualElementInputInformation2, because the
        /// `as` cast then yields null. A null stFb makes the dictionary lookup throw
        /// ArgumentNullException.
        /// </summary>
        public ComplexInputFbWrapper GetByFbName(string stFb)
        {
            ComplexInputFbWrapper wrapper;
            if (_typeName2ComplexInput.TryGetValue(stFb, out wrapper))
            {
                return wrapper;
            }

            IVisualElementInputInformation2 inputInfo = APEnvironment.VisualElementRepository.FindInstalledInput(stFb) as IVisualElementInputInformation2;
            if (inputInfo != null)
            {
                wrapper = CreateWrapper(inputInfo);
            }

            // Runs only after a cache miss, and it also stores a null wrapper, so a missing input
            // is looked up in the repository only once per cache instance.
            _typeName2ComplexInput.Add(stFb, wrapper);
            return wrapper;
        }

        /// <summary>
        /// Overridable factory; it is only reached with non-null input information.
        /// </summary>
        protected virtual ComplexInputFbWrapper CreateWrapper(IVisualElementInputInformation2 inputInfo)
        {
            return new ComplexInputFbWrapper(inputInfo);
        }
    }

    /// <summary>
    /// Gives access to the methods a complex input function block implements
    /// </summary>
    internal class ComplexInputFbWrapper
    {
        /// <summary>
        /// True only when the input's type name is "Visu_ToggleInput", compared ignoring case.
        /// </summary>
        private bool _bCompatibilityHasOwningElementParameter;
        /// <summary>
        /// For plain methods the key is the method's own name. For event methods the key is the
        /// method that GetMethodByEvent returns for the event, not the event method's own name.
        /// </summary>
        private Dictionary<string, IVisualElementInputMethod> _dictAllMethods = new Dictionary<string, IVisualElementInputMethod>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Maps that derived method name to the implemented event method's own name, which is the
        /// sink the generated code calls.
        /// </summary>
        private Dictionary<string, string> _dictEventMethod2Sink = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<string, IVisualElementInputMethod> _dictEventMethod2MethodInfo = new Dictionary<string, IVisualElementInputMethod>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Init runs before the compatibility flag is set; both work only on the argument.
        /// </summary>
        public ComplexInputFbWrapper(IVisualElementInputInformation2 cmplxInput)
        {
            if (cmplxInput == null)
            {
                throw new ArgumentNullException("cmplxInput");
            }

            Init(cmplxInput);
            _bCompatibilityHasOwningElementParameter = string.Compare(((IVisualElementInputInformation)cmplxInput).TypeName, "Visu_ToggleInput", StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// Example: an event method "OnX" whose ToCallInEvent maps to "M" is stored as
        /// _dictAllMethods["M"], sink["M"] = "OnX" and methodInfo["M"]. A method whose event maps
        /// to null is skipped entirely. Two methods that map to the same name make Add throw
        /// ArgumentException, and construction fails.
        /// </summary>
        private void Init(IVisualElementInputInformation2 cmplxInput)
        {
            foreach (IVisualElementInputMethod method in cmplxInput.ImplementedMethods)
            {
                string stMethodName = method.MethodName;
                if (method.EventMethod)
                {
                    stMethodName = GetMethodByEvent(method.ToCallInEvent);
                }

                if (stMethodName != null)
                {
                    _dictAllMethods.Add(stMethodName, method);
                    if (method.EventMethod)
                    {
                        _dictEventMethod2Sink.Add(stMethodName, method.MethodName);
                        _dictEventMethod2MethodInfo.Add(stMethodName, method);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new array on each read, so callers may change it without touching the wrapper.
        /// The order is the dictionary's enumeration order.
        /// </summary>
        public string[] NeededEventMethods
        {
            get
            {
                string[] methods = new string[_dictEventMethod2Sink.Count];
                _dictEventMethod2Sink.Keys.CopyTo(methods, 0);
                return methods;
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for a name that is not among NeededEventMethods.
        /// </summary>
        public IVisualElementInputMethod GetMethodInfoToCallInEventMethod(string stEventMethod)
        {
            return _dictEventMethod2MethodInfo[stEventMethod];
        }

        /// <summary>
        /// Takes the derived method name, not the event method's own name, and throws
        /// KeyNotFoundException for an unknown one.
        /// </summary>
        public string GetMethodToCallInEventMethod(string stInputBaseMethod)
        {
            return _dictEventMethod2Sink[stInputBaseMethod];
        }

        public bool HasMethod(string stMth)
        {
            return _dictAllMethods.ContainsKey(stMth);
        }

        public bool HasOwningElementInitializeParameter()
        {
            return _bCompatibilityHasOwningElementParameter;
        }

        /// <summary>
        /// Overridable so that a different event-to-method mapping can replace the template's.
        /// </summary>
        protected virtual string GetMethodByEvent(string eventName)
        {
            return FunctionBlockTemplates.InputHandlingTemplate.MethodByEvent(eventName);
        }
    }
}
