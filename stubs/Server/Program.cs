// Replacement of the app's backend: an HTTP server on 127.0.0.1 answering every call ModelInfo makes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;

namespace Server
{
	/// <summary>What a call answers: an HTTP status and, on success, the JSON of the envelope's body.</summary>
	public sealed class Reply
	{
		public int Status;
		public string Body;
		public string Message;

		public static Reply Ok(string bodyJson) { return new Reply { Status = 200, Body = bodyJson, Message = "ok" }; }
		public static Reply Fail(int status, string message) { return new Reply { Status = status, Body = "null", Message = message }; }
	}

	public static class Program
	{
		/// <summary>The path of AppConfig.kInterfaceURL: the endpoint list the app loads first.</summary>
		public const string InterfacesPath = "/app/simple/api/v1/vrinterfaces/getInterfacesList";

		/// <summary>JSON as written to replies and data files: Chinese text kept readable.</summary>
		public static readonly JsonSerializerOptions Json = new JsonSerializerOptions
		{
			IncludeFields = true,
			WriteIndented = true,
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
		};

		static readonly object sGate = new object();
		static readonly Dictionary<string, Func<Dictionary<string, string>, Reply>> sRoutes = new Dictionary<string, Func<Dictionary<string, string>, Reply>>();
		static string sBaseUrl;
		static string sData;
		static Catalogue sCatalogue;

		/// <summary>
		/// Options: --port N (default 8080; 0 picks a free port) and --data DIR (default
		/// ./server-data). Files shipped in data/ beside the program seed the
		/// data folder (existing files are kept).
		/// </summary>
		public static int Main(string[] args)
		{
			int port = int.Parse(Option(args, "--port", "8080"));
			sData = Path.GetFullPath(Option(args, "--data", "server-data"));
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			sBaseUrl = "http://127.0.0.1:" + port;

			Seed(Path.Combine(AppContext.BaseDirectory, "data"), sData);
			Accounts accounts = new Accounts(sData);
			sCatalogue = new Catalogue(sData, sBaseUrl, accounts);

			sRoutes["login"] = accounts.Login;
			sRoutes["get_visitor"] = accounts.Visitor;
			sRoutes["get_identifying_code"] = accounts.IdentifyingCode;
			sRoutes["register"] = accounts.Register;
			sRoutes["edit_user_password"] = accounts.EditUserPassword;
			sRoutes["edit_user_message"] = accounts.EditUserMessage;
			sRoutes["update_client"] = sCatalogue.UpdateClient;
			sRoutes["offcial_resource_dir"] = sCatalogue.OfficialResourceDir;
			foreach (string name in Catalogue.ListNames)
			{
				string file = name;
				sRoutes[name] = form => sCatalogue.List(file);
			}
			sRoutes["panorama"] = sCatalogue.Panorama;
			sRoutes["panorama_add"] = sCatalogue.PanoramaAdd;
			sRoutes["is_use_panorama"] = sCatalogue.IsUsePanorama;

			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(sBaseUrl + "/");
			listener.Start();
			Console.WriteLine("Server listening on " + sBaseUrl + "/ (data: " + sData + ")");
			Console.WriteLine("Endpoint list: " + sBaseUrl + InterfacesPath);
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				ThreadPool.QueueUserWorkItem(delegate { Handle(context); });
			}
		}

		static string Option(string[] args, string flag, string fallback)
		{
			int i = Array.IndexOf(args, flag);
			if (i >= 0 && i + 1 < args.Length)
			{
				return args[i + 1];
			}
			return fallback;
		}

		static void Seed(string from, string to)
		{
			Directory.CreateDirectory(to);
			if (!Directory.Exists(from))
			{
				return;
			}
			foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
			{
				string target = Path.Combine(to, Path.GetRelativePath(from, file));
				if (!File.Exists(target))
				{
					Directory.CreateDirectory(Path.GetDirectoryName(target));
					File.Copy(file, target);
				}
			}
		}

		static void Handle(HttpListenerContext context)
		{
			HttpListenerResponse response = context.Response;
			string path = context.Request.Url.AbsolutePath;
			try
			{
				if (path.StartsWith("/files/"))
				{
					ServeFile(response, path.Substring("/files/".Length));
				}
				else
				{
					Reply reply = Call(path, ReadForm(context.Request));
					string json = "{\"code\":" + (reply.Status == 200 ? 0 : reply.Status) + ",\"msg\":" + JsonSerializer.Serialize(reply.Message, Json) + ",\"body\":" + reply.Body + "}";
					Console.WriteLine(context.Request.HttpMethod + " " + path + " -> " + reply.Status + (reply.Status == 200 ? "" : " " + reply.Message));
					Send(response, reply.Status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json));
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("Error on " + path + ": " + e.Message);
				try { Send(response, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); } catch (Exception) { }
			}
		}

		static Reply Call(string path, Dictionary<string, string> form)
		{
			if (path == InterfacesPath)
			{
				Dictionary<string, string> list = new Dictionary<string, string>();
				foreach (string name in sRoutes.Keys)
				{
					list[name] = sBaseUrl + "/api/" + name;
				}
				return Reply.Ok(JsonSerializer.Serialize(list, Json));
			}
			Func<Dictionary<string, string>, Reply> route;
			if (path.StartsWith("/api/") && sRoutes.TryGetValue(path.Substring("/api/".Length), out route))
			{
				lock (sGate)
				{
					return route(form);
				}
			}
			return Reply.Fail(404, "no such call: " + path);
		}

		/// <summary>Query string and form fields (x-www-form-urlencoded) together.</summary>
		static Dictionary<string, string> ReadForm(HttpListenerRequest request)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			ParseUrlEncoded(request.Url.Query.TrimStart('?'), form);
			if (!request.HasEntityBody)
			{
				return form;
			}
			string body;
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
			{
				body = reader.ReadToEnd();
			}
			ParseUrlEncoded(body, form);
			return form;
		}

		static void ParseUrlEncoded(string text, Dictionary<string, string> form)
		{
			foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
				form[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
		}

		static void ServeFile(HttpListenerResponse response, string relative)
		{
			string root = Path.Combine(sData, "files");
			string file = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(relative)));
			if (!file.StartsWith(root + Path.DirectorySeparatorChar) || !File.Exists(file))
			{
				Console.WriteLine("GET /files/" + relative + " -> 404");
				Send(response, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
				return;
			}
			string ext = Path.GetExtension(file).ToLowerInvariant();
			string type = ext == ".png" ? "image/png" : ext == ".jpg" ? "image/jpeg" : ext == ".json" ? "application/json" : "application/octet-stream";
			Send(response, 200, type, File.ReadAllBytes(file));
		}

		static void Send(HttpListenerResponse response, int status, string type, byte[] bytes)
		{
			response.StatusCode = status;
			response.ContentType = type;
			response.ContentLength64 = bytes.Length;
			response.OutputStream.Write(bytes, 0, bytes.Length);
			response.OutputStream.Close();
		}
	}
}
