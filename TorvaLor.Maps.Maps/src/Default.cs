using System;

namespace TorvaLor.Maps.Maps
{
    public class Default
    {
        /// <summary>
        /// The Maps module's licence key set.
        /// </summary>
        public static readonly Guid LicenseKeySet = new Guid("6f1c2a3e-8d4b-4c7a-9e21-3b5d7f9a0c42");
    }
}
