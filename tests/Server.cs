/*
 * Starts a real web server for the Browser-driven tests and drives it as a user would. Server
 * copies the module for a second application with reduced rights and writes an nginx config. It
 * then starts fastcgi-mono-server4 and nginx on free loopback ports and waits until the start page
 * answers. Browser keeps its own cookies, so each instance is one session. It turns pages into
 * form posts by gathering the fields a browser would send, applying a test's changes, and adding
 * the pressed button's action as __do.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Welririx.Property.Tests
{
	/// <summary>
	/// Serves src/ as the README's start command does (fastcgi-mono-server4 behind nginx on
	/// 127.0.0.1), plus the same module under /limited for a user who lacks some rights.
	/// </summary>
	public sealed class Server : IDisposable
	{
		/// <summary>The limited user lacks 3132 (view property), 3133 (create), 3135 / 3137 (categories), 3150 (create materials) and 3154 (view occupancies).</summary>
		const string LimitedRights = "3138-3149,3151-3153,3155-3158,30209";
		readonly List<Process> processes = new List<Process>();
		readonly string run;

		public int Port { get; private set; }

		public Server()
		{
			string root = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(root, "src", "web.config"))) root = Path.GetDirectoryName(root);
			string src = Path.Combine(root, "src");
			run = Path.Combine(Path.GetTempPath(), "welririx-test-" + Guid.NewGuid().ToString("N"));
			string limited = Path.Combine(run, "limited");
			Copy(Path.Combine(src, "bin"), Path.Combine(limited, "bin"));
			Copy(Path.Combine(src, "Welririx"), Path.Combine(limited, "Welririx"));
			// Only the Welririx.Rights value differs: ${1} keeps the text up to value=" and the
			// rest, up to the closing quote, is replaced. If no attribute has that exact form, the
			// file is copied unchanged.
			File.WriteAllText(Path.Combine(limited, "web.config"),
				Regex.Replace(File.ReadAllText(Path.Combine(src, "web.config")), "(key=\"Welririx.Rights\" value=\")[^\"]*", "${1}" + LimitedRights));
			Port = FreePort();
			int fcgi = FreePort();
			// {0} is the run folder, {1} the public port, {2} the FastCGI port and {3} the src
			// root; doubled braces are nginx's own. daemon off and master_process off keep nginx a
			// single foreground process, so Dispose can kill it.
			File.WriteAllText(Path.Combine(run, "nginx.conf"), string.Format(
				"daemon off; master_process off; pid {0}/nginx.pid; error_log {0}/error.log; events {{}} http {{ access_log off; client_body_temp_path {0}/b; " +
				"fastcgi_temp_path {0}/f; proxy_temp_path {0}/p; uwsgi_temp_path {0}/u; scgi_temp_path {0}/s; server {{ listen 127.0.0.1:{1}; root {3}; " +
				"location / {{ include /etc/nginx/fastcgi_params; fastcgi_param PATH_INFO \"\"; fastcgi_param SCRIPT_FILENAME $document_root$fastcgi_script_name; " +
				"fastcgi_pass 127.0.0.1:{2}; }} }} }}", run, Port, fcgi, src));
			Start("fastcgi-mono-server4", "/applications=/:" + src + ",/limited:" + limited + " /socket=tcp:127.0.0.1:" + fcgi);
			Start("nginx", "-c " + run + "/nginx.conf");
			var http = new HttpClient();
			// Polls the start page every 500 ms. A refused connection surfaces as
			// AggregateException from .Result, and a failure status just loops. After 122
			// attempts, about a minute, the processes are stopped and a timeout is thrown.
			for (int i = 0; ; i++)
			{
				try
				{
					if (http.GetAsync(Url("/start.axd")).Result.IsSuccessStatusCode) break;
				}
				catch (AggregateException) { }
				if (i > 120)
				{
					Dispose();
					throw new TimeoutException("The server did not start.");
				}
				Thread.Sleep(500);
			}
		}

		public string Url(string path) { return "http://127.0.0.1:" + Port + path; }

		static int FreePort()
		{
			// Port 0 lets the system choose a free loopback port, which is read and released for
			// nginx or the mono server.
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		static void Copy(string from, string to)
		{
			Directory.CreateDirectory(to);
			foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
			foreach (string d in Directory.GetDirectories(from)) Copy(d, Path.Combine(to, Path.GetFileName(d)));
		}

		void Start(string file, string args)
		{
			processes.Add(Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true }));
		}

		public void Dispose()
		{
			foreach (Process p in processes)
			{
				// Kill throws InvalidOperationException for an exited process; this is ignored so
				// the other processes and the folder are still cleaned up.
				try { p.Kill(); p.WaitForExit(5000); } catch (InvalidOperationException) { }
			}
			try { Directory.Delete(run, true); } catch (IOException) { }
		}
	}

	/// <summary>
	/// xUnit builds one Server for every class in this collection, passes it to their constructors,
	/// runs those classes one after another, and disposes the Server at the end.
	/// </summary>
	[CollectionDefinition("server")]
	public class ServerCollection : ICollectionFixture<Server> { }

	/// <summary>A user at a browser: opens jobs from the start page, fills in the form and presses its buttons.</summary>
	public class Browser
	{
		readonly Server server;
		/// <summary>
		/// Each Browser has its own cookie container and so its own server session; HttpClient
		/// follows the start page's redirect to the opened screen.
		/// </summary>
		readonly HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
		readonly string app;
		Uri url;

		public string Html { get; private set; }

		public Browser(Server server, bool limited = false)
		{
			this.server = server;
			app = limited ? "/limited" : "";
		}

		Browser Load(HttpResponseMessage r)
		{
			// After a redirect, RequestMessage is the final request, so form actions resolve
			// against the page actually shown. The body is read before the assert so that a
			// failure prints the page.
			url = r.RequestMessage.RequestUri;
			Html = r.Content.ReadAsStringAsync().Result;
			Assert.True(r.IsSuccessStatusCode, Html);
			return this;
		}

		/// <summary>Opens a job from the start page with the key (and choice) typed into its row.</summary>
		public Browser Open(string job, object key = null, string kind = null)
		{
			// Only kind is escaped: Open("J16", 3, "CreateGroup,Group2Group") asks for
			// ?open=J16&key=3&kind=CreateGroup%2CGroup2Group. A null key or kind leaves the
			// parameter out, while "" still sends it.
			string q = "?open=" + job + (key == null ? "" : "&key=" + key) + (kind == null ? "" : "&kind=" + Uri.EscapeDataString(kind));
			return Load(http.GetAsync(server.Url(app + "/start.axd" + q)).Result);
		}

		static string Decode(string s) { return WebUtility.HtmlDecode(s); }

		static string Attr(string tag, string name)
		{
			Match m = Regex.Match(tag, "\\b" + name + "=\"([^\"]*)\"");
			return m.Success ? Decode(m.Groups[1].Value) : null;
		}

		/// <summary>What the form would send: enabled inputs, checked boxes and chosen options.</summary>
		List<KeyValuePair<string, string>> Fields()
		{
			var fields = new List<KeyValuePair<string, string>>();
			foreach (Match m in Regex.Matches(Html, "<select([^>]*)>(.*?)</select>|<input([^>]*)>", RegexOptions.Singleline))
			{
				bool select = m.Groups[1].Success;
				string tag = select ? m.Groups[1].Value : m.Groups[3].Value, name = Attr(tag, "name"), type = Attr(tag, "type") ?? "text";
				if (name == null || name == "__VIEWSTATE" || tag.Contains("disabled=")) continue;
				if (select)
				{
					// Only an option written as selected="selected" counts; where none is marked,
					// this helper sends an empty value. Checkboxes and radios are sent only when
					// checked, with "on" if they have no value.
					Match sel = Regex.Match(m.Groups[2].Value, "<option selected=\"selected\">([^<]*)");
					fields.Add(new KeyValuePair<string, string>(name, sel.Success ? Decode(sel.Groups[1].Value) : ""));
				}
				else if ((type != "checkbox" && type != "radio") || tag.Contains("checked="))
					fields.Add(new KeyValuePair<string, string>(name, Attr(tag, "value") ?? "on"));
			}
			return fields;
		}

		/// <summary>Posts the form with the button's action; "name=value" sets a field, "name=" clears it, "-name" unticks it.</summary>
		public Browser Post(string action, params string[] set)
		{
			List<KeyValuePair<string, string>> fields = Fields();
			foreach (string s in set)
			{
				// "ebName=Test Eleven" replaces ebName with Test Eleven, and "ebName=" with an
				// empty value, while "-cbSteam" only removes the field. Substring keeps any later
				// = inside the value.
				string name = s.TrimStart('-').Split('=')[0];
				fields.RemoveAll(f => f.Key == name);
				if (!s.StartsWith("-")) fields.Add(new KeyValuePair<string, string>(name, s.Substring(name.Length + 1)));
			}
			fields.Add(new KeyValuePair<string, string>("__do", action));
			string action2 = Attr(Regex.Match(Html, "<form[^>]*>").Value, "action");
			return Load(http.PostAsync(new Uri(url, action2), new FormUrlEncodedContent(fields)).Result);
		}

		/// <summary>Presses the button with this text (the first one, or the one whose action contains "near").</summary>
		public Browser Press(string text, string near = "", params string[] set)
		{
			// Buttons carry their action in value. An empty near matches any button; otherwise,
			// for example, near "grdChildren|-17" picks the Delete button of the row with key 17.
			Match b = Regex.Matches(Html, "<button[^>]*value=\"([^\"]*)\"[^>]*>([^<]*)</button>").Cast<Match>()
				.FirstOrDefault(m => Decode(m.Groups[2].Value) == text && Decode(m.Groups[1].Value).Contains(near));
			Assert.True(b != null, "No button " + text + " " + near + " on\n" + Text);
			return Post(Decode(b.Groups[1].Value), set);
		}

		public string Text { get { return Decode(Regex.Replace(Regex.Replace(Html, "<style>.*?</style>", "", RegexOptions.Singleline), "<[^>]+>", " ")); } }

		public List<string> Messages
		{
			// Message and question paragraphs are read up to their first button or closing tag, so
			// a question's buttons stay out of its text.
			get { return Regex.Matches(Html, "<p class=\"(?:msg|question)\">(.*?)(?:<button|</p>)").Cast<Match>().Select(m => Decode(m.Groups[1].Value).Trim()).ToList(); }
		}

		public string Value(string name)
		{
			Match m = Regex.Match(Html, "<input[^>]*name=\"" + Regex.Escape(name) + "\"[^>]*>");
			return m.Success ? Attr(m.Value, "value") : null;
		}

		public bool Checked(string name)
		{
			return Regex.Match(Html, "<input[^>]*name=\"" + Regex.Escape(name) + "\"[^>]*>").Value.Contains("checked=");
		}

		/// <summary>The text cells of a grid's rows, with an editable cell's value as its text.</summary>
		public List<string[]> Rows(string grid)
		{
			Match set = Regex.Match(Html, "<fieldset id=\"" + Regex.Escape(grid) + "\">(.*?)</fieldset>", RegexOptions.Singleline);
			Assert.True(set.Success, "No grid " + grid + " on\n" + Text);
			// Rows are table rows that open with a radio cell. Skip(1) drops that cell and button
			// cells are dropped too; an input cell gives its value and any other cell its text
			// without tags.
			return Regex.Matches(set.Groups[1].Value, "<tr><td><input type=\"radio\".*?</tr>", RegexOptions.Singleline).Cast<Match>()
				.Select(r => Regex.Matches(r.Value, "<td>(.*?)</td>", RegexOptions.Singleline).Cast<Match>().Skip(1)
					.Where(c => !c.Groups[1].Value.StartsWith("<button"))
					.Select(c => c.Groups[1].Value.StartsWith("<input") ? Attr(c.Groups[1].Value, "value") : Decode(Regex.Replace(c.Groups[1].Value, "<[^>]+>", ""))).ToArray())
				.ToList();
		}

		public string Title { get { return Decode(Regex.Match(Html, "<h3>(.*?)</h3>").Groups[1].Value); } }

		/// <summary>Presses the Delete button of a grid's row.</summary>
		public Browser Delete(string grid, int row) { return Press("Delete", grid + "|-" + Value(grid + "$k" + row)); }

		/// <summary>
		/// The key of the newest version of a property that the property search (J1) lists: the
		/// current one.
		/// </summary>
		public static string KeyOf(Server server, string propertyId)
		{
			Browser search = new Browser(server).Open("J1").Press("Search", "", "ebPropertyID=" + propertyId);
			return Regex.Matches(search.Html, "__open\\|\\|(\\d+)").Cast<Match>().Last().Groups[1].Value;
		}
	}
}
