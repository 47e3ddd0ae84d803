// Stand-in for the DotNetNuke host program: the portal as one plain config file (Portal.config in
// the site's root) gives it: the portal id and e-mail, and each tab's module with its controls.
using System;
using System.Linq;
using System.Web;
using System.Web.Hosting;
using System.Xml.Linq;
using DotNetNuke.Entities.Modules;

namespace DotNetNuke.Entities.Portals
{
	public class PortalSettings
	{
		public int PortalId { get; set; }
		public string Email { get; set; }
	}

	public class PortalController
	{
		public static PortalSettings GetCurrentPortalSettings()
		{
			var portal = PortalConfig.Root;
			return new PortalSettings { PortalId = (int)portal.Attribute("id"), Email = (string)portal.Attribute("email") };
		}
	}

	internal static class PortalConfig
	{
		private static XElement root;

		internal static XElement Root
		{
			get { return root ?? (root = XElement.Load(HostingEnvironment.MapPath("~/Portal.config"))); }
		}

		internal static ModuleInfo Module(XElement module)
		{
			return new ModuleInfo
			{
				ModuleID = (int)module.Attribute("id"),
				TabID = (int)module.Parent.Attribute("id"),
				FolderName = (string)module.Attribute("folder"),
				ModuleName = (string)module.Attribute("definition"),
				AuthorizedEditRoles = (string)module.Attribute("editRoles") ?? "",
				PortalID = (int)Root.Attribute("id")
			};
		}

		internal static XElement FindModule(Func<XElement, bool> match)
		{
			return Root.Elements("tab").Elements("module").FirstOrDefault(match);
		}
	}
}
