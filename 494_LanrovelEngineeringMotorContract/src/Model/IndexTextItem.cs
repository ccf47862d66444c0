using System.Globalization;

namespace Lanrovel.Engineering.Motor.Contracts.Model {
    /// <summary>
    /// Item in motor index that contains text.
    /// </summary>
    public class IndexTextItem {
        /// <summary>
        /// Initializes a new instance of the <see cref="IndexTextItem"/> class.
        /// </summary>
        /// <param name="name">Name of the attribute in <see cref="IMotorDescriptionIndex"/>.</param>
        /// <param name="culture">Culture of the item.</param>
        /// <param name="text">Content of the item.</param>
        public IndexTextItem(string name, CultureInfo culture, string text) {
            // No argument is checked, so Name, Culture and Text may each be null. The private
            // setters are only assigned here, so an item stays as it was built.
            Name = name;
            Culture = culture;
            Text = text;
        }

        /// <summary>
        /// Name of the attribute in <see cref="IMotorDescriptionIndex"/>.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Culture of the item.
        /// </summary>
        public CultureInfo Culture { get; private set; }

        /// <summary>
        /// Content of the item.
        /// </summary>
        public string Text { get; private set; }
    }
}
