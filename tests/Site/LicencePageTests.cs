/*
 * Fetches tab 3 logged in as host on the shared site and checks that the page shows the
 * licence-key state read from Maps.Default.LicenseKeySet, the module folder and definition, and an
 * unlicensed status.
 */
using Xunit;

namespace Tests.Site
{
	[Collection("Site")]
	public class LicencePageTests
	{
		private readonly SiteFixture site;

		public LicencePageTests(SiteFixture site)
		{
			this.site = site;
		}

		[Fact]
		public void MapsLicencePageShowsTheModuleAsNotLicensed()
		{
			var html = new PortalClient(site.BaseUrl, "host").Get("Default.aspx?tabid=3");
			Assert.Contains("Licence key set: " + TorvaLor.Maps.Maps.Default.LicenseKeySet, html);
			Assert.Contains("Module folder: TorvaLor-Maps", html);
			Assert.Contains("Module definition: TorvaLor-Maps", html);
			Assert.Contains("Not licensed", html);
		}
	}
}
