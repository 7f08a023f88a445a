using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using LitJson;
using UnityEngine;

namespace com.quavalia.fenmero
{
	/// <summary>
	/// Base of every request. The parameters are posted as a form, and the JSON answer is read
	/// into the response type.
	/// </summary>
	public class RequestModel
	{
		/// <summary>
		/// The form fields: each public field of the request that holds a value, named as the field.
		/// Requests that send something else override this.
		/// </summary>
		public virtual List<KeyValuePair<string, string>> GetParams()
		{
			var list = new List<KeyValuePair<string, string>>();
			foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				object value = field.GetValue(this);
				if (value != null)
				{
					list.Add(new KeyValuePair<string, string>(field.Name, value.ToString()));
				}
			}
			return list;
		}

		/// <summary>
		/// Posts the request's parameters to url in a coroutine and calls back on the main thread:
		/// (true, response) when the server answered without error and the JSON could be read into
		/// R, otherwise (false, null). A success is also saved as
		/// AppConfig.ServerDataDirectory + typeof(R).Name + ".json", the file ModelInfo reads back
		/// when a call is not an update.
		/// </summary>
		public void Send<T, R>(string url, T request, Action<KeyValuePair<bool, R>> callback) where T : RequestModel where R : ResponseModel, new()
		{
			CoroutineManager.Excute(_Send<T, R>(url, request, callback));
		}

		private IEnumerator _Send<T, R>(string url, T request, Action<KeyValuePair<bool, R>> callback) where T : RequestModel where R : ResponseModel, new()
		{
			WWWForm form = new WWWForm();
			foreach (KeyValuePair<string, string> param in request.GetParams())
			{
				form.AddField(param.Key, param.Value);
			}

			WWW www = new WWW(url, form);
			yield return www;

			R response = null;
			if (string.IsNullOrEmpty(www.error))
			{
				try
				{
					response = JsonMapper.ToObject<R>(www.text);
				}
				catch (Exception e)
				{
					DebugLog.LogError(typeof(R).Name + " could not be read from " + url + ": " + e.Message);
				}
			}
			else
			{
				DebugLog.LogError(url + ": " + www.error);
			}

			if (response == null)
			{
				if (callback != null)
				{
					callback(new KeyValuePair<bool, R>(false, null));
				}
				yield break;
			}

			File.WriteAllText(AppConfig.ServerDataDirectory + typeof(R).Name + ".json", www.text);

			if (callback != null)
			{
				callback(new KeyValuePair<bool, R>(true, response));
			}
		}

		/// <summary>
		/// Joins the values with commas, e.g. {"1", "2"} gives "1,2" and an empty array "".
		/// </summary>
		protected string _StringArrayToString(string[] values)
		{
			return string.Join(",", values);
		}
	}
}
