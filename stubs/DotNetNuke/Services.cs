// Stand-in for the DotNetNuke host program: links, host settings, mail, the event log, and the
// namespaces that the module imports.
using System;
using System.Configuration;
using System.Linq;
using System.Net.Configuration;
using System.Net.Mail;
using System.Web;

namespace DotNetNuke.Common
{
	public static class Globals
	{
		/// <summary>The site's virtual path, "" at the root.</summary>
		public static string ApplicationPath
		{
			get { return HttpRuntime.AppDomainAppVirtualPath == null ? "" : HttpRuntime.AppDomainAppVirtualPath.TrimEnd('/'); }
		}

		/// <summary>A link to the host page for the tab.</summary>
		public static string NavigateURL(int tabId)
		{
			return ApplicationPath + "/Default.aspx?tabid=" + tabId;
		}

		/// <summary>A link to the control under controlKey; each parameter is "name=value".</summary>
		public static string NavigateURL(int tabId, string controlKey, params string[] additionalParameters)
		{
			return NavigateURL(tabId) + (string.IsNullOrEmpty(controlKey) ? "" : "&ctl=" + HttpUtility.UrlEncode(controlKey))
				+ string.Concat(additionalParameters.Select(p => "&" + p));
		}
	}
}

namespace DotNetNuke.Entities.Host
{
	public class HostSettings
	{
		/// <summary>The web.config appSetting of that name, "" when there is none.</summary>
		public static string GetHostSetting(string key)
		{
			return ConfigurationManager.AppSettings[key] ?? "";
		}
	}
}

namespace DotNetNuke.Services.Mail
{
	public class Mail
	{
		/// <summary>Sends through System.Net.Mail as web.config's mailSettings say; "" on success, else the error.</summary>
		public static string SendMail(string mailFrom, string mailTo, string cc, string subject, string body, string attachment,
			string bodyType, string smtpServer, string smtpAuthentication, string smtpUsername, string smtpPassword)
		{
			try
			{
				using (var message = new MailMessage(mailFrom, mailTo, subject, body))
				{
					if (!string.IsNullOrEmpty(cc))
						message.CC.Add(cc);
					message.IsBodyHtml = string.Equals(bodyType, "HTML", StringComparison.OrdinalIgnoreCase);
					// Mono's SmtpClient does not take the delivery method from the config, so it is set here.
					var settings = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
					var client = new SmtpClient { DeliveryMethod = settings.DeliveryMethod };
					if (settings.DeliveryMethod == SmtpDeliveryMethod.SpecifiedPickupDirectory)
						client.PickupDirectoryLocation = settings.SpecifiedPickupDirectory.PickupDirectoryLocation;
					client.Send(message);
				}
				return "";
			}
			catch (Exception e)
			{
				return e.Message;
			}
		}
	}
}

namespace DotNetNuke.Services.Log.EventLog
{
	public class EventLogController
	{
	}
}

// Placeholders of the namespaces that the module imports and uses nothing of.
namespace DotNetNuke { public static class Namespace { } }
namespace DotNetNuke.Common.Lists { public static class Namespace { } }
namespace DotNetNuke.Common.Utilities { public static class Namespace { } }
namespace DotNetNuke.UI.Utilities { public static class Namespace { } }
namespace DotNetNuke.Entities.Tabs { public static class Namespace { } }
namespace DotNetNuke.Services.Exceptions { public static class Namespace { } }
namespace DotNetNuke.Services.Localization { public static class Namespace { } }
