namespace ElviLia.Model
{
    /// <summary>
    /// Class representing "Authentication" element.
    /// </summary>
    public class LDAAuthentication : LDAElement
    {
        /// <summary>
        /// The name of the "Authentication" element.
        /// </summary>
        public const string AuthenticationElementName = "Authentication";

        /// <summary>
        /// The name of the "UserName" attribute.
        /// </summary>
        public const string UserNameAttributeName = "UserName";

        /// <summary>
        /// The name of the "Password" attribute.
        /// </summary>
        public const string PasswordAttributeName = "Password";

        /// <summary>
        /// Constructs a new empty unnamed "Authentication" element.
        /// </summary>
        /// <param name="parentLdaElement">The parent element of the document.</param>
        public LDAAuthentication(LDAElement parentLdaElement)
            : base(parentLdaElement)
        {
            // The named overload does not set the name, so the caller must pass "Authentication"
            // for the element to be found through LDACommunicationPath.Authentication.
            ElementName = AuthenticationElementName;
        }

        /// <summary>
        /// Constructs a new empty named "Authentication" element.
        /// </summary>
        /// <param name="parentLdaElement">The parent element of the document.</param>
        /// <param name="name">The name of the element.</param>
        public LDAAuthentication(LDAElement parentLdaElement, string name)
            : base(parentLdaElement, name)
        {
        }

        /// <summary>
        /// Gets or sets username.
        /// </summary>
        public string UserName
        {
            // The value comes back exactly as stored in the attribute text, with no
            // transformation.
            get { return GetAttribute(UserNameAttributeName); }
            set { SetAttribute(UserNameAttributeName, value); }
        }

        /// <summary>
        /// Gets or sets password.
        /// </summary>
        public string Password
        {
            // The password is read from and written to a plain XML attribute, so it ends up in the
            // archive file as plain text.
            get { return GetAttribute(PasswordAttributeName); }
            set { SetAttribute(PasswordAttributeName, value); }
        }
    }
}
