using System.IO;

namespace com.quavalia.fenmero
{
	/// <summary>
	/// The last login, kept as JSON in AppConfig.ServerDataDirectory + "LoginInfo.json", which a logout clears. A user
	/// login keeps the account and password; a visitor login keeps the id and sign it was given.
	/// </summary>
	public class LoginInfo
	{
		public string Id { get; set; }
		public string Account { get; set; }
		public string Password { get; set; }
		public bool KeepPassword { get; set; }
		public string Sign { get; set; }
		/// <summary>
		/// The lower-case UserType name: "user" or "visitor".
		/// </summary>
		public string CurUserType { get; set; }

		public LoginInfo()
		{
		}

		public LoginInfo(string id, string account, string password, bool keepPassword, UserType type)
		{
			Id = id;
			Account = account;
			Password = password;
			KeepPassword = keepPassword;
			CurUserType = type.ToString().ToLower();
		}

		public LoginInfo(string id, string sign, UserType type)
		{
			Id = id;
			Sign = sign;
			CurUserType = type.ToString().ToLower();
		}

		private static string FilePath
		{
			get { return AppConfig.ServerDataDirectory + "LoginInfo.json"; }
		}

		public static bool ExsitLoginFile()
		{
			return File.Exists(FilePath);
		}

		/// <summary>
		/// The saved login, or an empty one (every member null or false) when none is saved.
		/// </summary>
		public static LoginInfo Read()
		{
			if (!ExsitLoginFile())
			{
				return new LoginInfo();
			}
			return FileUtility.LoadObjectFromJsonFile<LoginInfo>(FilePath);
		}

		public static void Save(LoginInfo info)
		{
			FileUtility.SaveObjectToJsonFile(FilePath, info);
		}

		/// <summary>
		/// A visitor can always log in again; a user only when the password was kept.
		/// </summary>
		public static bool CanAutoLogin()
		{
			LoginInfo info = Read();
			if (info.CurUserType == UserType.VISITOR.ToString().ToLower())
			{
				return true;
			}
			return info.CurUserType == UserType.USER.ToString().ToLower() && info.KeepPassword
				&& !string.IsNullOrEmpty(info.Account) && !string.IsNullOrEmpty(info.Password);
		}

		/// <summary>
		/// Whether the saved login is a visitor's.
		/// </summary>
		public static bool VisitorStatus()
		{
			return Read().CurUserType == UserType.VISITOR.ToString().ToLower();
		}
	}
}
