// Stand-in for the DotNetNuke host program: module controls, their configuration and the module
// lookups, as the module's code calls them.
using System.Web.UI;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;

namespace DotNetNuke.Entities.Modules
{
	public class ModuleInfo
	{
		public int ModuleID { get; set; }
		public int TabID { get; set; }
		public int PortalID { get; set; }
		public string FolderName { get; set; }
		public string ModuleName { get; set; }
		public string AuthorizedEditRoles { get; set; }
	}

	public class ModuleController
	{
		public ModuleInfo GetModuleByDefinition(int portalId, string definitionName)
		{
			var module = PortalConfig.FindModule(m => (string)m.Attribute("definition") == definitionName);
			return module == null ? null : PortalConfig.Module(module);
		}

		public ModuleInfo GetModule(int moduleId)
		{
			var module = PortalConfig.FindModule(m => (int)m.Attribute("id") == moduleId);
			return module == null ? null : PortalConfig.Module(module);
		}
	}

	/// <summary>A module control; the host page hands it its ModuleConfiguration.</summary>
	public class PortalModuleBase : UserControl
	{
		public ModuleInfo ModuleConfiguration { get; set; }
		public int ModuleId { get { return ModuleConfiguration.ModuleID; } }
		public int TabId { get { return ModuleConfiguration.TabID; } }
		public int PortalId { get { return ModuleConfiguration.PortalID; } }
		public UserInfo UserInfo { get { return UserController.GetCurrentUserInfo(); } }
		public int UserId { get { return UserInfo.UserID; } }
	}
}
