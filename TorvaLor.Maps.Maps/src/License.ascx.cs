/*
 * Fills in the license admin control when the page loads, giving it the license key set as text
 * plus this module's folder and definition names.
 */
using System;
using TorvaLor.Maps.Common;

namespace TorvaLor.Maps.Maps
{
    public class License : ModuleBase
    {
        protected TorvaLor.Licensing.Client.WebControls.ModuleLicenseAdminControl licenseControl;

		protected void Page_Load(object sender, EventArgs e)
		{
		    // The control takes the key set identifier as a string.
		    licenseControl.LicenseKeySetGuid = Default.LicenseKeySet.ToString();
			licenseControl.ModuleFolderName = ModuleConfiguration.FolderName;
			licenseControl.ModuleDefinitionName = ModuleConfiguration.ModuleName;
		}
    }
}
