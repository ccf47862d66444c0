using System;
using Lanrovel.Motion.Contracts.Math;
using MathQuantity = Lanrovel.Motion.Contracts.Math.INumber;

namespace Lanrovel.Motion.Contracts.Presenter.Adapters
{
    /// <summary>
    /// Event arguments carrying information about a command.
    /// </summary>
    public class CommandInfoEventArgs : EventArgs
    {
        /// <summary>
        /// Unlike the other event args, every property here has a public setter, so any handler can
        /// change values that later handlers will see.
        /// </summary>
        private string name;
        private MathQuantity detail;
        private string description;
        private byte level;
        private int code;

        /// <summary>
        /// The name.
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>
        /// The detail.
        /// </summary>
        public MathQuantity Detail
        {
            get { return this.detail; }
            set { this.detail = value; }
        }

        /// <summary>
        /// The description.
        /// </summary>
        public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        /// <summary>
        /// The level.
        /// </summary>
        public byte Level
        {
            get { return this.level; }
            set { this.level = value; }
        }

        /// <summary>
        /// The code.
        /// </summary>
        public int Code
        {
            get { return this.code; }
            set { this.code = value; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="detail">The detail.</param>
        /// <param name="description">The description.</param>
        /// <param name="level">The level.</param>
        /// <param name="code">The code.</param>
        public CommandInfoEventArgs(string name, MathQuantity detail, string description, byte level, int code)
        {
            // Values are assigned through the public setters with no validation. Null name, detail
            // or description are accepted.
            this.Name = name;
            this.Detail = detail;
            this.Description = description;
            // Level is a byte, so callers must keep it in the range 0 to 255. A wider int needs an
            // explicit cast, which under the default unchecked context wraps, for example 300
            // becomes 44.
            this.Level = level;
            this.Code = code;
        }
    }
}
