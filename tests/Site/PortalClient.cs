/*
 * Acts as a small browser against the site over HttpWebRequest: one CookieContainer carries the
 * login across requests, and every response replaces Html, Url and StatusCode. PostBack depends on
 * that state, because it rebuilds the form from the last Html and resolves the form action against
 * the last Url, so a page must be fetched before any post. Inputs and Options are static regex
 * readers of markup that the tests also call directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace Tests.Site
{
	/// <summary>A browser's part: cookies, redirects, and posting a page's form back.</summary>
	public class PortalClient
	{
		private readonly CookieContainer cookies = new CookieContainer();
		private readonly string baseUrl;

		public PortalClient(string baseUrl, string username = null)
		{
			this.baseUrl = baseUrl;
			// With a username, the login page is fetched at once, so whatever cookies it sets are
			// in the container before the first test request.
			if (username != null)
				Get("Login.aspx?username=" + username);
		}

		public string Html { get; private set; }

		public Uri Url { get; private set; }

		public void SetCookie(string name, string value)
		{
			cookies.Add(new Cookie(name, value, "/", new Uri(baseUrl).Host));
		}

		public string Get(string path)
		{
			return Send(path, null);
		}

		/// <summary>Posts the last page's form: its inputs, changed by the given fields, as __doPostBack(target, argument) would.</summary>
		public string PostBack(string eventTarget, string eventArgument, IDictionary<string, string> fields = null)
		{
			// Only fields that Inputs finds are sent back; the given fields are added to them or
			// replace their values.
			var form = Inputs(Html);
			form["__EVENTTARGET"] = eventTarget;
			form["__EVENTARGUMENT"] = eventArgument;
			foreach (var field in fields ?? new Dictionary<string, string>())
				form[field.Key] = field.Value;
			// The action is HTML-decoded because attribute values encode & as &amp;, and it is
			// resolved against the last Url so that a relative action still works after redirects.
			var action = HttpUtility.HtmlDecode(Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
			return Send(new Uri(Url, action).ToString(), string.Join("&", form.Select(f => HttpUtility.UrlEncode(f.Key) + "=" + HttpUtility.UrlEncode(f.Value))));
		}

		/// <summary>The hidden and text inputs, text areas and each select's selected option.</summary>
		public static Dictionary<string, string> Inputs(string html)
		{
			var inputs = new Dictionary<string, string>();
			foreach (Match input in Regex.Matches(html, "<input[^>]*>"))
			{
				var type = Attribute(input.Value, "type");
				// Only hidden and text inputs with a name are kept; a later input with the same
				// name overwrites an earlier one.
				if ((type == "hidden" || type == "text") && Attribute(input.Value, "name") != null)
					inputs[Attribute(input.Value, "name")] = Attribute(input.Value, "value") ?? "";
			}
			foreach (Match area in Regex.Matches(html, "<textarea[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline))
				inputs[area.Groups[1].Value] = HttpUtility.HtmlDecode(area.Groups[2].Value.TrimStart('\r', '\n'));
			foreach (Match select in Regex.Matches(html, "<select[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
			{
				// The selected option wins, and the first option is used otherwise; a select with
				// no options is skipped.
				var selected = Regex.Match(select.Groups[2].Value, "<option[^>]*selected[^>]*>");
				var first = Regex.Match(select.Groups[2].Value, "<option[^>]*>");
				if (first.Success)
					inputs[select.Groups[1].Value] = Attribute(selected.Success ? selected.Value : first.Value, "value");
			}
			return inputs;
		}

		/// <summary>The options of a select as value and text.</summary>
		public static List<KeyValuePair<string, string>> Options(string html, string nameEnd)
		{
			// The select is found by the end of its name, so ddlCategories matches
			// ctr1$ddlCategories; only the first such select is read, and with none the result is
			// empty.
			var select = Regex.Match(html, "<select[^>]*name=\"[^\"]*" + Regex.Escape(nameEnd) + "\"[^>]*>(.*?)</select>", RegexOptions.Singleline);
			return Regex.Matches(select.Groups[1].Value, "<option[^>]*value=\"([^\"]*)\"[^>]*>(.*?)</option>")
				.Cast<Match>().Select(m => new KeyValuePair<string, string>(m.Groups[1].Value, HttpUtility.HtmlDecode(m.Groups[2].Value))).ToList();
		}

		private static string Attribute(string tag, string name)
		{
			// Only double-quoted values are found, and the first match in the tag is taken.
			var match = Regex.Match(tag, "\\b" + name + "=\"([^\"]*)\"");
			return match.Success ? HttpUtility.HtmlDecode(match.Groups[1].Value) : null;
		}

		private string Send(string path, string body)
		{
			// Paths are resolved against the base URL, so the absolute URL that PostBack builds is
			// used as it stands.
			var request = (HttpWebRequest)WebRequest.Create(new Uri(new Uri(baseUrl), path));
			request.CookieContainer = cookies;
			request.Timeout = 120000;
			if (body != null)
			{
				request.Method = "POST";
				request.ContentType = "application/x-www-form-urlencoded";
				var bytes = Encoding.UTF8.GetBytes(body);
				using (var stream = request.GetRequestStream())
					stream.Write(bytes, 0, bytes.Length);
			}
			HttpWebResponse response;
			try
			{
				response = (HttpWebResponse)request.GetResponse();
			}
			catch (WebException e) when (e.Response != null)
			{
				response = (HttpWebResponse)e.Response;
			}
			using (response)
			using (var reader = new StreamReader(response.GetResponseStream()))
			{
				// ResponseUri is the address after any redirects.
				Url = response.ResponseUri;
				Html = reader.ReadToEnd();
				StatusCode = response.StatusCode;
			}
			return Html;
		}

		public HttpStatusCode StatusCode { get; private set; }
	}
}
