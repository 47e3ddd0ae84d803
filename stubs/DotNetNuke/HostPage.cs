// Stand-in for the DotNetNuke host program: the host page (Default.aspx) that places the module
// control of a tab, or with ctl=KEY&mid=M the control registered under KEY for module M, and the
// sign-in stand-in (Login.aspx) that signs in as a Users row by its user name, without a password.
using System;
using System.Linq;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;

namespace DotNetNuke.Framework
{
	public class DefaultPage : Page
	{
		protected PlaceHolder ContentPane;
		protected Literal UserName;

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			int tabId;
			int.TryParse(Request.QueryString["tabid"], out tabId);
			var key = Request.QueryString["ctl"];
			var tab = PortalConfig.Root.Elements("tab").FirstOrDefault(t => (int)t.Attribute("id") == tabId);
			var module = tab == null ? null : string.IsNullOrEmpty(key)
				? tab.Elements("module").FirstOrDefault()
				: tab.Elements("module").FirstOrDefault(m => (string)m.Attribute("id") == Request.QueryString["mid"]);
			var src = module == null ? null : string.IsNullOrEmpty(key)
				? (string)module.Attribute("src")
				: module.Elements("control").Where(c => (string)c.Attribute("key") == key).Select(c => (string)c.Attribute("src")).FirstOrDefault();
			if (src == null)
			{
				Response.StatusCode = 404;
				ContentPane.Controls.Add(new LiteralControl("No module control here."));
				return;
			}
			var configuration = PortalConfig.Module(module);
			var control = (PortalModuleBase)LoadControl("~/DesktopModules/" + configuration.FolderName + "/" + src);
			control.ID = "ctr" + configuration.ModuleID;
			control.ModuleConfiguration = configuration;
			ContentPane.Controls.Add(control);
			// The module's scripts post back with __doPostBack, so the page always renders it.
			ClientScript.GetPostBackEventReference(this, "");
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			var user = UserController.GetCurrentUserInfo();
			UserName.Text = user.UserID > -1 ? Server.HtmlEncode(user.Username) : "not signed in";
		}
	}

	public class LoginPage : Page
	{
		protected Literal Message;

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			var returnUrl = Request.QueryString["ReturnUrl"] ?? "Default.aspx?tabid=1";
			if (Request.QueryString["logout"] != null)
			{
				FormsAuthentication.SignOut();
				Response.Redirect(returnUrl);
			}
			var username = Request.QueryString["username"];
			if (string.IsNullOrEmpty(username))
				return;
			if (UserController.FindByUsername(username) == null)
			{
				Message.Text = "No user named " + Server.HtmlEncode(username) + ".";
				return;
			}
			FormsAuthentication.SetAuthCookie(username, false);
			Response.Redirect(returnUrl);
		}
	}
}
