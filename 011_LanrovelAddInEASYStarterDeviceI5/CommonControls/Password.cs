using System;

namespace Lanrovel.Common.Controls.Password
{
    /// <summary>
    /// A password a view edits (in no part, written from the extras view models): the first text
    /// set is the stored one; each later change is handed on through the callback given at
    /// construction (the view models set the stored text before they hold the password).
    /// </summary>
    public class Password
    {
        private readonly Action changed;
        private string text;
        private bool initialized;

        public Password(Action changed)
        {
            this.changed = changed;
        }

        public string Text
        {
            get
            {
                return this.text;
            }

            set
            {
                this.text = value;
                if (this.initialized)
                {
                    this.changed?.Invoke();
                }

                this.initialized = true;
            }
        }
    }
}
