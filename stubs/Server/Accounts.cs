// Replacement of the app's backend: accounts, visitors, SMS codes and login tokens (kept in accounts.json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text.Json;

namespace Server
{
	public sealed class Accounts
	{
		sealed class UserRecord
		{
			public string id;
			public string mobile;
			public string password;
		}

		sealed class VisitorRecord
		{
			public string id;
			public string sign;
		}

		sealed class Store
		{
			public int next_id = 1;
			public List<UserRecord> users = new List<UserRecord>();
			public List<VisitorRecord> visitors = new List<VisitorRecord>();
		}

		readonly string mFile;
		readonly Store mStore;
		/// <summary>SMS codes by "mobile|type"; the stand-in for the SMS gateway prints them.</summary>
		readonly Dictionary<string, string> mCodes = new Dictionary<string, string>();
		/// <summary>Login tokens to user ids. They last until the server stops.</summary>
		readonly Dictionary<string, string> mTokens = new Dictionary<string, string>();

		public Accounts(string dataDir)
		{
			mFile = Path.Combine(dataDir, "accounts.json");
			mStore = File.Exists(mFile) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(mFile), Program.Json) : new Store();
		}

		/// <summary>Whether a user or visitor has this id (panoramas are kept per id).</summary>
		public bool Exists(string id)
		{
			return mStore.users.Exists(u => u.id == id) || mStore.visitors.Exists(v => v.id == id);
		}

		/// <summary>login: mobile, password → {id, sign, token}.</summary>
		public Reply Login(Dictionary<string, string> form)
		{
			UserRecord user = Find(Field(form, "mobile"));
			if (user == null || user.password != Field(form, "password"))
			{
				return Reply.Fail(401, "wrong mobile or password");
			}
			string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
			mTokens[token] = user.id;
			return Reply.Ok(JsonSerializer.Serialize(new Dictionary<string, string> { { "id", user.id }, { "sign", user.mobile }, { "token", token } }, Program.Json));
		}

		/// <summary>get_visitor: sign (the device id, optional) → {id, sign}. The same sign gets the same visitor id.</summary>
		public Reply Visitor(Dictionary<string, string> form)
		{
			string sign = Field(form, "sign");
			VisitorRecord visitor = sign == "" ? null : mStore.visitors.Find(v => v.sign == sign);
			if (visitor == null)
			{
				visitor = new VisitorRecord { id = NextId(), sign = sign != "" ? sign : Convert.ToHexString(RandomNumberGenerator.GetBytes(8)).ToLowerInvariant() };
				mStore.visitors.Add(visitor);
				Save();
			}
			return Reply.Ok(JsonSerializer.Serialize(new Dictionary<string, string> { { "id", visitor.id }, { "sign", visitor.sign } }, Program.Json));
		}

		/// <summary>
		/// get_identifying_code: mobile, type ("register": the mobile must be new; "forget": it must
		/// be registered) → {mobile, type}. The 6-digit code goes to the console, as an SMS would.
		/// </summary>
		public Reply IdentifyingCode(Dictionary<string, string> form)
		{
			string mobile = Field(form, "mobile");
			string type = Field(form, "type");
			if (mobile == "" || (type != "register" && type != "forget"))
			{
				return Reply.Fail(400, "mobile and type (register or forget) are needed");
			}
			if (type == "register" && Find(mobile) != null)
			{
				return Reply.Fail(409, "mobile already registered");
			}
			if (type == "forget" && Find(mobile) == null)
			{
				return Reply.Fail(404, "mobile not registered");
			}
			string code = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
			mCodes[mobile + "|" + type] = code;
			Console.WriteLine("SMS code for " + mobile + " (" + type + "): " + code);
			return Reply.Ok(JsonSerializer.Serialize(new Dictionary<string, string> { { "mobile", mobile }, { "type", type } }, Program.Json));
		}

		/// <summary>register: mobile, password, vcode (a "register" code) → {id, sign, token}.</summary>
		public Reply Register(Dictionary<string, string> form)
		{
			string mobile = Field(form, "mobile");
			string password = Field(form, "password");
			if (mobile == "" || password == "")
			{
				return Reply.Fail(400, "mobile and password are needed");
			}
			if (Find(mobile) != null)
			{
				return Reply.Fail(409, "mobile already registered");
			}
			if (!TakeCode(mobile, "register", Field(form, "vcode")))
			{
				return Reply.Fail(403, "wrong verification code");
			}
			UserRecord user = new UserRecord { id = NextId(), mobile = mobile, password = password };
			mStore.users.Add(user);
			Save();
			Console.WriteLine("Registered user " + user.id + " (" + mobile + ")");
			return Reply.Ok(JsonSerializer.Serialize(new Dictionary<string, string> { { "id", user.id }, { "sign", user.mobile }, { "token", "" } }, Program.Json));
		}

		/// <summary>edit_user_password: mobile, password, vcode (a "forget" code) → {result: true}.</summary>
		public Reply EditUserPassword(Dictionary<string, string> form)
		{
			UserRecord user = Find(Field(form, "mobile"));
			string password = Field(form, "password");
			if (user == null || password == "")
			{
				return Reply.Fail(user == null ? 404 : 400, user == null ? "mobile not registered" : "password is needed");
			}
			if (!TakeCode(user.mobile, "forget", Field(form, "vcode")))
			{
				return Reply.Fail(403, "wrong verification code");
			}
			user.password = password;
			Save();
			return Reply.Ok("{\"result\":true}");
		}

		/// <summary>edit_user_message: token (from login), password → {result: true}.</summary>
		public Reply EditUserMessage(Dictionary<string, string> form)
		{
			string id;
			UserRecord user = mTokens.TryGetValue(Field(form, "token"), out id) ? mStore.users.Find(u => u.id == id) : null;
			if (user == null)
			{
				return Reply.Fail(401, "unknown token");
			}
			string password = Field(form, "password");
			if (password == "")
			{
				return Reply.Fail(400, "password is needed");
			}
			user.password = password;
			Save();
			return Reply.Ok("{\"result\":true}");
		}

		static string Field(Dictionary<string, string> form, string name)
		{
			string value;
			return form.TryGetValue(name, out value) && value != null ? value : "";
		}

		UserRecord Find(string mobile)
		{
			return mobile == "" ? null : mStore.users.Find(u => u.mobile == mobile);
		}

		/// <summary>A code is good for one use.</summary>
		bool TakeCode(string mobile, string type, string code)
		{
			string key = mobile + "|" + type;
			string expected;
			if (code == "" || !mCodes.TryGetValue(key, out expected) || expected != code)
			{
				return false;
			}
			mCodes.Remove(key);
			return true;
		}

		string NextId()
		{
			return (mStore.next_id++).ToString();
		}

		void Save()
		{
			File.WriteAllText(mFile, JsonSerializer.Serialize(mStore, Program.Json));
		}
	}
}
