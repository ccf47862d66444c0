/*
 * Holds one request to add a placeholder (name, default resolution, redirection and the namespace
 * kept by the base class) and converts it to and from a batch argument array. The array has five
 * elements; the first is always "AddPlaceholderInfo". The array constructor reads back what
 * CreateBatchArguments writes.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary
{
    internal class AddPlaceholderInfo : AbstractAddInfo
    {
        public static readonly int NUM_BATCH_ARGUMENTS = 5;

        public string Placeholder { get; private set; }
        public string DefaultResolution { get; private set; }
        public string Redirection { get; private set; }

        public AddPlaceholderInfo(string placeholder, string defaultResolution, string redirection, string ns)
           : base(ns)
        {
            Placeholder = placeholder;
            DefaultResolution = defaultResolution;
            Redirection = redirection;
        }

        /// <summary>
        /// The length must be exactly five. Element 0, the command name, is neither checked nor
        /// stored. Namespace is set here because the base constructor got null.
        /// </summary>
        public AddPlaceholderInfo(string[] batchCommand, string[] batchArguments)
            : base(null)
        {
            if (batchArguments == null)
            {
                throw new ArgumentNullException("batchArguments");
            }
            if (batchArguments.Length < NUM_BATCH_ARGUMENTS)
            {
                throw new BatchTooFewArgumentsException(batchCommand, batchArguments.Length, NUM_BATCH_ARGUMENTS);
            }
            if (batchArguments.Length > NUM_BATCH_ARGUMENTS)
            {
                throw new BatchTooManyArgumentsException(batchCommand, batchArguments.Length, NUM_BATCH_ARGUMENTS);
            }

            Placeholder = batchArguments[1];
            DefaultResolution = batchArguments[2];
            Redirection = batchArguments[3];
            Namespace = batchArguments[4];
        }

        public override string[] CreateBatchArguments()
        {
            return new string[] { "AddPlaceholderInfo", Placeholder, DefaultResolution, Redirection, Namespace };
        }

        public override string ToString()
        {
            // For example, placeholder P, resolution R, redirection D and namespace N give
            // "AddPlaceholderInfo, P, R, D, N".
            return string.Join(", ", CreateBatchArguments());
        }
    }
}
