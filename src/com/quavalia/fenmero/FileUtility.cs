using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace com.quavalia.fenmero
{
    public sealed class FileUtility
    {
        /// <summary>
        /// 保存文本到指定文件
        /// </summary>
        public static void SaveToFile(string path, string text)
        {
            // StreamWriter creates the file or truncates it, so any earlier content is replaced
            // rather than appended to.
            TextWriter writer = new StreamWriter(path);

            if (writer == null)
            {
                Debug.LogError("Cannot write to: " + path);
                return;
            }

            writer.Write(text);

            writer.Flush();
            writer.Close();
        }

        /// <summary>
        /// 从指定文件加载文本
        /// </summary>
        public static string LoadFromFile(string path)
        {
            TextReader reader = new StreamReader(path);

            if (reader == null)
            {
                Debug.LogError("Cannot find: " + path);
                return null;
            }

            string text = reader.ReadToEnd();

            if (text == null)
            {
                Debug.LogError("Cannot read data from: " + path);
            }

            reader.Close();

            return text;
        }

		/// <summary>
		/// 从指定路径读取引文文件转成对象
		/// </summary>
		/// <returns>The json file.</returns>
		/// <param name="path">Path.</param>
		public static T LoadObjectFromJsonFile<T>(string path)
		{
			// An empty path gives default(T), which is null for reference types, without opening
			// anything.
			if (string.IsNullOrEmpty(path))
			{
				return default(T);
			}

			TextReader reader = new StreamReader(path);

			if (reader == null)
			{
				Debug.LogError("Cannot find: " + path);
				return default(T);
			}

			string text = reader.ReadToEnd();
			// The file is closed before parsing, so malformed JSON leaves no handle open.
			reader.Close();

			// LitJson maps the JSON fields onto a new T.
			T data = JsonMapper.ToObject<T>(text);

            if (data == null)
            {
                Debug.LogError("Cannot read data from: " + path);
            }

			return data;
		}

		/// <summary>
		/// 将对象保存到指定路径的Json文件
		/// </summary>
		/// <param name="path">Path.</param>
		/// <param name="obj">Object.</param>
		public static void SaveObjectToJsonFile<T>(string path, T obj)
		{
			if (string.IsNullOrEmpty(path))
			{
				return;
			}

			// The object is serialized before the file is opened, so a failure leaves the file as it was.
			string jsonStr = JsonFormatter.PrettyPrint(JsonMapper.ToJson(obj));

			TextWriter writer = new StreamWriter(path);

			if (writer == null)
			{
				Debug.LogError("Cannot write to: " + path);
				return;
			}

            writer.Write(jsonStr);

			writer.Flush();
			writer.Close();
		}

		/// <summary>
		/// 在字符串前面添加file协议前缀 
		/// 例如："file:///D:/Test/Image/movies.*.png"
		/// 或者 "file://file:///D:/Test/Image/movies.*.png（手机端）"
		/// </summary>
		public static string AddFileProtocoPrefixTo(string path)
		{
			if (Application.platform == RuntimePlatform.WindowsPlayer ||
				Application.platform == RuntimePlatform.OSXPlayer ||
				Application.isEditor)
			{
				if (!path.StartsWith("file:///"))
				{
					path = "file:///" + path;
				}
			}
			else if (Application.isMobilePlatform)
			{
				//在应用运行的是移动设备平台时,如果file://前面没有添加就添加一下 
				if (!path.StartsWith("file://"))
				{
					path = "file://" + path;
				}
			}

			return path;
		}

		/// <summary>
		/// 字符串删除文件协议前缀
		/// </summary>
		public static string DeleteFileProtocoPrefixFrom(string path)
		{
			// Undoes AddFileProtocoPrefixTo with the same platform split; a path without the
			// prefix comes back as it was.
			if (Application.platform == RuntimePlatform.WindowsPlayer ||
				Application.platform == RuntimePlatform.OSXPlayer ||
				Application.isEditor)
			{
				if (path.StartsWith("file:///"))
				{
					path = path.Remove(0, "file:///".Length);
				}
			}
			else if (Application.isMobilePlatform)
			{
				if (path.StartsWith("file://"))
				{
					path = path.Remove(0, "file://".Length);
				}
			}

			return path;
		}

		/// <summary>
		/// 删除指定文件
		/// </summary>
		public static void Delete(string path)
		{
			// Accepts a plain path or a file URL; nothing happens when the file is absent.
			if (IsCached(path))
			{
				File.Delete(DeleteFileProtocoPrefixFrom(path));
			}
		}

		/// <summary>
		/// 指定文件是否已缓存
		/// </summary>
		public static bool IsCached(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return false;
			}

			path = DeleteFileProtocoPrefixFrom(path);

			return File.Exists(path);
		}

		public static bool IsCached(string dir, string filename, string version = null)
		{
			// The version goes in before each dot: "a.png" with version "3" checks "a_v3.png", and
			// a name with several dots gets the suffix before every one. A null version checks the
			// name unchanged.
			filename = version != null ? filename.Replace(".", string.Format("_v{0}.", version)) : filename;

			string path = Path.Combine(dir, filename);

			return File.Exists(path);
		}

		/// <summary>
		/// 把获取的数据byte存储到指定Path
		/// </summary>
		public static void WriteToCache(string path, byte[] bytes)
		{
			// Never overwrites: a path without an extension, or a file that already exists, is
			// left alone and the bytes are dropped.
			if (!string.IsNullOrEmpty(Path.GetExtension(path)) && !IsCached(path))
			{
				//如果拓展名不为空，并且文件在指定路径中不存在，就把下载的数据写到指定路径中
				File.WriteAllBytes(DeleteFileProtocoPrefixFrom(path), bytes); 
			}
		}



		/// <summary>
		/// 从指定缓存路径加载图片，拓展名可以是png，jpg
		/// </summary>
		public static Texture2D LoadImageFromCache(string path)
		{
			// An empty path returns null instead of a texture.
			if (string.IsNullOrEmpty(path))
			{
				Debug.LogError("Cannot find: " + path);
				return null;
			}
            
			// 128x128 is only a starting size; LoadImage resizes the texture to the decoded image.
			Texture2D texture = new Texture2D(128, 128, TextureFormat.RGB24, false);
			byte[] bytes = File.ReadAllBytes(path);

			texture.LoadImage(bytes);
			
			return texture;
		}

		/// <summary>
		/// 把图片写入指定的路径
		/// </summary>
		public static void SaveImageToCache(string path, Texture2D texture)
		{
			if (string.IsNullOrEmpty(Path.GetExtension(path)))
			{
				Debug.LogError("Invalid path: " + path);
				return;
			}

			//创建BYTE数组接收写入路径中的文件
			byte[] bytes = texture.format == TextureFormat.RGB24 ? 
				texture.EncodeToJPG() : texture.EncodeToPNG();
			File.WriteAllBytes(path, bytes);
		}

    }
}
