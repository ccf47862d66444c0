namespace Lanrovel.Implementations.Licenses.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Lanrovel.Model.Licenses;

    /// <summary>
    /// Class containing product registration
    /// </summary>
    internal class ProductInfo
    {
        public ProductInfo(string name, int buildNumber, ProductState state)
        {
            this.Name = name;
            this.BuildNumber = buildNumber;
            this.State = state;
        }

        /// <summary>
        /// Gets the name of the product.
        /// </summary>
        /// <value>The name of the product.</value>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the build number of the product.
        /// </summary>
        /// <value>The build number of the product.</value>
        public int BuildNumber { get; private set; }

        /// <summary>
        /// Gets the state of product.
        /// </summary>
        /// <value>The state.</value>
        public ProductState State { get; internal set; }
    }

    /// <summary>
    /// Class containing a signature and product registrations.
    /// </summary>
    internal class LicenseSignature : ISignatureIdentity
    {
        #region Constant
        private const int SignatureVersion = 2;
        #endregion

        #region Instance Field
        private readonly List<ProductInfo> productInfos = new List<ProductInfo>();
        #endregion

        #region c´tors

        public LicenseSignature()
        {
            this.IsValid = true;
            this.MachineName = Environment.MachineName;
            this.UserName = Environment.UserName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseSignature"/> class.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="buildNumber">
        /// The build number.
        /// </param>
        /// <param name="state">
        /// State of the product.
        /// </param>
        public LicenseSignature(string name, int buildNumber, ProductState state)
            : this()
        {
            this.productInfos.Add(new ProductInfo(name, buildNumber, state));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseSignature"/> class.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="buildNumber">
        /// The build number.
        /// </param>
        /// <param name="state">
        /// State of the product.
        /// </param>
        /// <param name="machineName">
        /// Name of the machine.
        /// </param>
        /// <param name="userName">
        /// The user name.
        /// </param>
        public LicenseSignature(string name, int buildNumber, ProductState state, string machineName, string userName)
        {
            this.IsValid = true;
            this.productInfos.Add(new ProductInfo(name, buildNumber, state));
            this.MachineName = machineName;
            this.UserName = userName;
        }

        /// <summary>
        /// Parses the specified license data.
        /// </summary>
        /// <param name="licenseData">The license data.</param>
        /// <returns>The parsed signature file.</returns>
        public static LicenseSignature Parse(byte[] licenseData)
        {
            var licenseStream = new System.IO.MemoryStream(licenseData);
            var reader = new System.IO.BinaryReader(licenseStream);

            // version
            var version = reader.ReadInt32();
            if (version != SignatureVersion)
            {
                throw new System.IO.InvalidDataException("Invalid version number of signature file");
            }

            var signature = new LicenseSignature();

            // machine name
            int arrayLength = reader.ReadInt32();
            byte[] array = reader.ReadBytes(arrayLength);
            signature.MachineName = System.Text.Encoding.Unicode.GetString(array);

            // user name
            arrayLength = reader.ReadInt32();
            array = reader.ReadBytes(arrayLength);
            signature.UserName = System.Text.Encoding.Unicode.GetString(array);

            int countLevel = reader.ReadInt32();

            int count = 0;
            while (count < countLevel)
            {
                arrayLength = reader.ReadInt32();
                array = reader.ReadBytes(arrayLength);
                var name = System.Text.Encoding.Unicode.GetString(array);
                var buildNumber = reader.ReadInt32();
                var state = reader.ReadInt32();
                signature.AddProductInfo(name, buildNumber, (ProductState) state);
                count++;
            }

            return signature;
        }
        #endregion

        #region Internal Property

        internal string PrivateSignatureKey { get; set; }

        internal string PublicSignatureKey { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is valid.
        /// </summary>
        /// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
        [System.ComponentModel.DefaultValue(true)]
        internal bool IsValid { get; set; }
        #endregion

        /// <summary>
        /// Adds the product.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="buildNumber">The build number.</param>
        /// <param name="state">State of the product.</param>
        public void AddProductInfo(string name, int buildNumber, ProductState state)
        {
            this.productInfos.Add(new ProductInfo(name, buildNumber, state));
        }

        /// <summary>
        /// Converts the signature to byte arrays.
        /// </summary>
        /// <returns>The byte representation of the signature file.</returns>
        public byte[] ToArray()
        {
            using (var dataStream = new System.IO.MemoryStream())
            {
                var writer = new System.IO.BinaryWriter(dataStream);

                // version
                writer.Write(SignatureVersion);

                // machine name
                var buffer = System.Text.Encoding.Unicode.GetBytes(this.MachineName);
                writer.Write(buffer.Length);
                writer.Write(buffer);

                // user name
                buffer = System.Text.Encoding.Unicode.GetBytes(this.UserName);
                writer.Write(buffer.Length);
                writer.Write(buffer);

                // product info count
                writer.Write(this.ProductInfos.Count());
                foreach (ProductInfo productInfo in this.ProductInfos)
                {
                    buffer = System.Text.Encoding.Unicode.GetBytes(productInfo.Name);
                    writer.Write(buffer.Length);
                    writer.Write(buffer);
                    writer.Write(productInfo.BuildNumber);
                    writer.Write((int)productInfo.State);
                }

                dataStream.Seek(0, System.IO.SeekOrigin.Begin);
                var licenseBytes = dataStream.ToArray();

                return licenseBytes;
            }
        }
        #region ISignatureIdentity Member

        /// <summary>
        /// Gets the name of the machine.
        /// </summary>
        /// <value>The name of the machine.</value>
        public string MachineName { get; private set; }

        /// <summary>
        /// Gets the name of the user.
        /// </summary>
        /// <value>The name of the user.</value>
        public string UserName { get; private set; }

        /// <summary>
        /// Gets the product infos.
        /// </summary>
        /// <value>The product infos.</value>
        public IEnumerable<ProductInfo> ProductInfos
        {
            get { return this.productInfos; }
        }
        #endregion
    }
}
