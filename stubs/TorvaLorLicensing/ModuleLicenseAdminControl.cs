// Stand-in for the licensing client of the Maps module: the licence admin control shows the
// module's licence state as the licence server gives it. The licence server stand-in always
// refuses, so every module shows as not licensed; no key is made here.
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace TorvaLor.Licensing.Client.WebControls
{
	public class ModuleLicenseAdminControl : WebControl
	{
		public string LicenseKeySetGuid { get; set; }
		public string ModuleFolderName { get; set; }
		public string ModuleDefinitionName { get; set; }

		protected override HtmlTextWriterTag TagKey
		{
			get { return HtmlTextWriterTag.Div; }
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			var state = LicenseServer.Check(LicenseKeySetGuid, ModuleFolderName, ModuleDefinitionName);
			writer.Write("<p>Licence key set: " + HttpUtility.HtmlEncode(LicenseKeySetGuid) + "</p>");
			writer.Write("<p>Module folder: " + HttpUtility.HtmlEncode(ModuleFolderName) + "</p>");
			writer.Write("<p>Module definition: " + HttpUtility.HtmlEncode(ModuleDefinitionName) + "</p>");
			writer.Write("<p class=\"licence-state\">" + (state.IsLicensed ? "Licensed" : "Not licensed: " + HttpUtility.HtmlEncode(state.Message)) + "</p>");
		}
	}

	internal class LicenseState
	{
		public bool IsLicensed { get; set; }
		public string Message { get; set; }
	}

	/// <summary>Stand-in for the licence server: it refuses every request.</summary>
	internal static class LicenseServer
	{
		internal static LicenseState Check(string licenseKeySetGuid, string moduleFolderName, string moduleDefinitionName)
		{
			return new LicenseState { IsLicensed = false, Message = "the licence server refused the request." };
		}
	}
}
