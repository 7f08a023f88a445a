// Replacement of the app's backend: the catalogue (JSON files in catalogue/), client update setting,
// resource folders, panoramas per user and scene, and blank placeholder images.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace Server
{
	public sealed class Catalogue
	{
		/// <summary>Calls answered with the list in catalogue/&lt;name&gt;.json as it stands.</summary>
		public static readonly string[] ListNames =
		{
			"scene_style_List", "scene_space_list", "scene_list", "model_type_list",
			"get_new_model_list", "get_hotspot_scene", "get_model_group", "get_material_group"
		};

		/// <summary>The seven images of a panorama, as panorama_add sends them and as the app saves them.</summary>
		static readonly string[] sFaces = { "thumbnail", "front", "back", "left", "right", "up", "down" };

		sealed class PanoramaRecord
		{
			public string user_id;
			public string scene_id;
			public string name;
			public string product_ids;
			public string create_time;
		}

		readonly string mData;
		readonly string mBaseUrl;
		readonly Accounts mAccounts;
		readonly string mPanoramaFile;
		readonly List<PanoramaRecord> mPanoramas;

		public Catalogue(string dataDir, string baseUrl, Accounts accounts)
		{
			mData = dataDir;
			mBaseUrl = baseUrl;
			mAccounts = accounts;
			mPanoramaFile = Path.Combine(dataDir, "panoramas.json");
			mPanoramas = File.Exists(mPanoramaFile) ? JsonSerializer.Deserialize<List<PanoramaRecord>>(File.ReadAllText(mPanoramaFile), Program.Json) : new List<PanoramaRecord>();
			MakePlaceholderImages();
		}

		public Reply List(string name)
		{
			string text = Read(Path.Combine("catalogue", name + ".json"));
			return text == null ? Reply.Fail(404, "no catalogue file " + name + ".json") : Reply.Ok(text);
		}

		/// <summary>offcial_resource_dir: platform → the base URLs of the file folders.</summary>
		public Reply OfficialResourceDir(Dictionary<string, string> form)
		{
			string files = mBaseUrl + "/files/";
			return Reply.Ok(JsonSerializer.Serialize(new Dictionary<string, string>
			{
				{ "paving_thumbnail", files + "paving_thumbnail" },
				{ "paving_mask", files + "paving_mask" },
				{ "scene_image", files + "scene_image" },
				{ "scene_asset", files + "scene_asset" },
				{ "model_asset", files + "model_asset" },
				{ "platform", Field(form, "platform") }
			}, Program.Json));
		}

		/// <summary>update_client: the newest build, from update_client.json in the data folder.</summary>
		public Reply UpdateClient(Dictionary<string, string> form)
		{
			string text = Read("update_client.json");
			return text == null ? Reply.Fail(404, "no update_client.json") : Reply.Ok(text);
		}

		/// <summary>panorama: scene_id, user_id → that user's panorama of the scene.</summary>
		public Reply Panorama(Dictionary<string, string> form)
		{
			PanoramaRecord panorama = FindPanorama(Field(form, "user_id"), Field(form, "scene_id"));
			return panorama == null ? Reply.Fail(404, "no panorama for this user and scene") : Reply.Ok(ToJson(panorama));
		}

		/// <summary>is_use_panorama: scene_id, user_id → {result: whether the user already made one for the scene}.</summary>
		public Reply IsUsePanorama(Dictionary<string, string> form)
		{
			string user = Field(form, "user_id");
			if (!mAccounts.Exists(user))
			{
				return Reply.Fail(403, "unknown user");
			}
			return Reply.Ok(FindPanorama(user, Field(form, "scene_id")) != null ? "{\"result\":true}" : "{\"result\":false}");
		}

		/// <summary>
		/// panorama_add: scene_id, name, user_id, model_ids and the seven Base64 images (data: URL
		/// prefix allowed). Stores them (a new one replaces the user's earlier panorama of the scene)
		/// and answers the panorama with its share URL.
		/// </summary>
		public Reply PanoramaAdd(Dictionary<string, string> form)
		{
			string user = Field(form, "user_id");
			string scene = Field(form, "scene_id");
			if (!mAccounts.Exists(user))
			{
				return Reply.Fail(403, "unknown user");
			}
			if (!SceneExists(scene))
			{
				return Reply.Fail(404, "unknown scene");
			}
			Dictionary<string, byte[]> images = new Dictionary<string, byte[]>();
			foreach (string face in sFaces)
			{
				string text = Field(form, face);
				int comma = text.IndexOf(',');
				try
				{
					images[face] = Convert.FromBase64String(text.StartsWith("data:") && comma > 0 ? text.Substring(comma + 1) : text);
				}
				catch (FormatException)
				{
					images[face] = null;
				}
				if (images[face] == null || images[face].Length == 0)
				{
					return Reply.Fail(400, "image " + face + " is missing or not Base64");
				}
			}
			string dir = Path.Combine(mData, "files", "panorama", user, scene);
			Directory.CreateDirectory(dir);
			foreach (KeyValuePair<string, byte[]> image in images)
			{
				File.WriteAllBytes(Path.Combine(dir, image.Key + ".jpg"), image.Value);
			}
			mPanoramas.RemoveAll(p => p.user_id == user && p.scene_id == scene);
			PanoramaRecord panorama = new PanoramaRecord
			{
				user_id = user,
				scene_id = scene,
				name = Field(form, "name"),
				product_ids = Field(form, "model_ids"),
				create_time = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString()
			};
			mPanoramas.Add(panorama);
			Save();
			Console.WriteLine("Panorama stored for user " + user + ", scene " + scene + ": " + ShareUrl(panorama));
			return Reply.Ok(ToJson(panorama));
		}

		PanoramaRecord FindPanorama(string user, string scene)
		{
			return mPanoramas.Find(p => p.user_id == user && p.scene_id == scene);
		}

		string Dir(PanoramaRecord panorama)
		{
			return mBaseUrl + "/files/panorama/" + Uri.EscapeDataString(panorama.user_id) + "/" + Uri.EscapeDataString(panorama.scene_id) + "/";
		}

		string ShareUrl(PanoramaRecord panorama)
		{
			return mBaseUrl + "/share/" + Uri.EscapeDataString(panorama.user_id) + "/" + Uri.EscapeDataString(panorama.scene_id);
		}

		/// <summary>A PanoramaItemModel: every field a string.</summary>
		string ToJson(PanoramaRecord panorama)
		{
			return JsonSerializer.Serialize(new Dictionary<string, string>
			{
				{ "scene_id", panorama.scene_id },
				{ "company_id", "" },
				{ "user_id", panorama.user_id },
				{ "product_ids", panorama.product_ids },
				{ "name", panorama.name },
				{ "clicks_number", "0" },
				{ "dir", Dir(panorama) },
				{ "thumbnail_url", Dir(panorama) + "thumbnail.jpg" },
				{ "create_time", panorama.create_time },
				{ "url", ShareUrl(panorama) }
			}, Program.Json);
		}

		bool SceneExists(string id)
		{
			string text = Read(Path.Combine("catalogue", "scene_list.json"));
			foreach (JsonNode scene in text == null ? new JsonArray() : JsonNode.Parse(text).AsArray())
			{
				if ((string)scene["id"] == id)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>A data file with $SERVER replaced by this server's address; null if missing.</summary>
		string Read(string relative)
		{
			string file = Path.Combine(mData, relative);
			return File.Exists(file) ? File.ReadAllText(file).Replace("$SERVER", mBaseUrl) : null;
		}

		void Save()
		{
			File.WriteAllText(mPanoramaFile, JsonSerializer.Serialize(mPanoramas, Program.Json));
		}

		static string Field(Dictionary<string, string> form, string name)
		{
			string value;
			return form.TryGetValue(name, out value) && value != null ? value : "";
		}

		/// <summary>
		/// Every image the catalogue names ($SERVER/files/….png or .jpg, and scene_large_image under
		/// files/scene_image) that is not in the data folder yet is written as a blank 4x4 PNG.
		/// </summary>
		void MakePlaceholderImages()
		{
			List<string> names = new List<string>();
			foreach (string name in ListNames)
			{
				string text = File.Exists(Path.Combine(mData, "catalogue", name + ".json")) ? File.ReadAllText(Path.Combine(mData, "catalogue", name + ".json")) : "";
				foreach (Match match in Regex.Matches(text, "\\$SERVER/files/([^\"]+\\.(?:png|jpg))\""))
				{
					names.Add(match.Groups[1].Value);
				}
				foreach (Match match in Regex.Matches(text, "\"scene_large_image\"\\s*:\\s*\"([^\"]+)\""))
				{
					names.Add("scene_image/" + match.Groups[1].Value);
				}
			}
			byte[] png = BlankPng(4);
			foreach (string name in names)
			{
				string file = Path.Combine(mData, "files", name);
				if (!File.Exists(file))
				{
					Directory.CreateDirectory(Path.GetDirectoryName(file));
					File.WriteAllBytes(file, png);
				}
			}
		}

		/// <summary>A white RGB PNG of size x size pixels.</summary>
		static byte[] BlankPng(int size)
		{
			MemoryStream raw = new MemoryStream();
			for (int y = 0; y < size; y++)
			{
				raw.WriteByte(0);
				for (int x = 0; x < size * 3; x++)
				{
					raw.WriteByte(255);
				}
			}
			MemoryStream packed = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(packed, CompressionLevel.Optimal, true))
			{
				raw.WriteTo(zlib);
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			Chunk(png, "IHDR", new byte[] { 0, 0, 0, (byte)size, 0, 0, 0, (byte)size, 8, 2, 0, 0, 0 });
			Chunk(png, "IDAT", packed.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(MemoryStream png, string type, byte[] data)
		{
			byte[] typed = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type).CopyTo(typed, 0);
			data.CopyTo(typed, 4);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in typed)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
				}
			}
			crc = ~crc;
			png.Write(new byte[] { (byte)(data.Length >> 24), (byte)(data.Length >> 16), (byte)(data.Length >> 8), (byte)data.Length });
			png.Write(typed);
			png.Write(new byte[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc });
		}
	}
}
