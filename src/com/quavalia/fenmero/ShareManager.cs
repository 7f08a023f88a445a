/*
 * Singleton component that wraps ShareSDK. Awake adds the SDK component and routes share results
 * to a handler that only logs them. Every public share method goes through ShareContent, which
 * first stops with a toast if QQ or WeChat is required but not installed. It then fills a
 * ShareContent object according to the content type and the runtime platform. Local image shares
 * and album saves also call _ShareRecord. Album saves go to the device gallery on mobile and to a
 * folder on the desktop in Windows.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using cn.sharesdk.unity3d;
using UnityEngine;

namespace com.quavalia.fenmero
{
	/// <summary>
	/// 分享管理
	/// </summary>
	public class ShareManager : Singleton<ShareManager>
	{
		/// <summary>
		/// ShareSDK
		/// </summary>
		private ShareSDK _shareSDK;

		/// <summary>
		/// Awake 方法除了会在脚本初始化后进行，在所有脚本调用Start方法之前调用。
		/// </summary>
		void Awake()
		{
			// The SDK component is added to this same GameObject at runtime. Awake must run before
			// any share call, because ShareContent uses _shareSDK.
			_shareSDK = this.gameObject.AddComponent<ShareSDK>();
			//初始化分享组件
			_shareSDK.shareHandler = _ShareResultHandler;
		}

		#region Share

		/// <summary>
		/// 分享本地图片至微信好友
		/// </summary>
		/// <param name="imagePath">图片路径</param>
		public void ShareLocalImageToWeChatFriend(string imagePath)
		{
			ShareLocalImage(PlatformType.WeChat, imagePath);
			// The record is made right after the request is issued. It is made even when
			// ShareContent stopped early because the client is missing.
			_ShareRecord(SharePlatformType.WechatFriend);
		}

		/// <summary>
		/// 分享本地图片至微信朋友圈
		/// </summary>
		/// <param name="imagePath">图片路径</param>
		public void ShareLocalImageToWeChatMoment(string imagePath)
		{
			ShareLocalImage(PlatformType.WeChatMoments, imagePath);
			_ShareRecord(SharePlatformType.WechatMoment);
		}

		/// <summary>
		/// 分享网络图片至微信好友
		/// </summary>
		/// <param name="imageUrl">图片URL</param>
		public void ShareUrlImageToWeChatFriend(string imageUrl)
		{
			// URL image and link shares make no share record.
			ShareUrlImage(PlatformType.WeChat, imageUrl);
		}

		/// <summary>
		/// 分享链接至微信好友
		/// </summary>
		/// <param name="thumbnailUrl">缩略图URL（小于32 KB 的图片）</param>
		/// <param name="title">标题</param>
		/// <param name="url">链接</param>
		/// <param name="text">内容</param>
        public void ShareUrlToWeChatFriend(string thumbnailUrl, string title, string url, string text)
		{
			ShareURL(PlatformType.WeChat, thumbnailUrl, title, url, text);
		}

		/// <summary>
		/// 分享网络图片至微信朋友圈
		/// </summary>
		/// <param name="imageUrl">图片URL</param>
		public void ShareUrlImageToWeChatMoment(string imageUrl)
		{
			ShareUrlImage(PlatformType.WeChatMoments, imageUrl);
		}

		/// <summary>
		/// 分享连接至微信朋友圈
		/// </summary>
		/// <param name="thumbnailUrl">缩略图URL（小于32 KB 的图片）</param>
		/// <param name="title">标题（64个字输出限制）</param>
		/// <param name="url">链接</param>
		/// <param name="text">内容（512个字输出限制）</param>
		public void ShareUrlToWeChatMoment(string thumbnailUrl, string title, string url, string text)
		{
			ShareURL(PlatformType.WeChatMoments, thumbnailUrl, title, url, text);
		}

		/// <summary>
		/// 分享本地图片至QQ好友
		/// </summary>
		/// <param name="imagePath">图片路径</param>
		public void ShareLocalImageToQQ(string imagePath)
		{
			ShareLocalImage(PlatformType.QQ, imagePath);
			_ShareRecord(SharePlatformType.QQFriend);
		}

		/// <summary>
		/// 分享网络图片至QQ好友
		/// </summary>
		/// <param name="imageUrl">图片URL</param>
		public void ShareUrlImageToQQ(string imageUrl)
		{
			ShareUrlImage(PlatformType.QQ, imageUrl);
		}

		/// <summary>
		/// 分享连接至QQ好友
		/// </summary>
		/// <param name="thumbnailUrl">缩略图URL（小于32 KB 的图片）</param>
		/// <param name="title">标题（64个字输出限制）</param>
		/// <param name="url">链接</param>
		/// <param name="text">内容（512个字输出限制）</param>
		public void ShareUrlToQQ(string thumbnailUrl, string title, string url, string text)
		{
			ShareURL(PlatformType.QQ, thumbnailUrl, title, url, text);
		}

		/// <summary>
		/// 分享图片至相册
		/// </summary>
		/// <param name="tex2D">Tex2D</param>
		/// <param name="filenameWithoutExtension">文件名（不需要图片扩展名）</param>
		/// <param name="isRecord">是否记录</param>
		public void ShareImageToAlbum(Texture2D tex2D, string filenameWithoutExtension = null, bool isRecord = true)
		{
            // On platforms that are neither mobile nor Windows, nothing is saved, but the record
            // still runs when isRecord is true.
            if (Application.isMobilePlatform)
			{
				NativeManager.SaveToGallery(tex2D);
			}
            else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
			{
				// The folder is named after the product, sits on the Desktop and is created if it
				// is missing; the backslashes tie this path to Windows.
				string dirPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + "\\" + Application.productName;
				if (!Directory.Exists(dirPath))
				{
					Directory.CreateDirectory(dirPath);
				}
				// Without a given name, a 14-digit timestamp down to the second is used, so two
				// saves in the same second overwrite each other.
				string filename = dirPath + "\\" + (!string.IsNullOrEmpty(filenameWithoutExtension) ? filenameWithoutExtension : DateTime.Now.ToString("yyyyMMddHHmmss")) + ".jpg";
				// EncodeToJPG at quality 100 needs a readable texture.
				File.WriteAllBytes(filename, tex2D.EncodeToJPG(100));

				PopupsManager.ShowToastShortTime("方案已保存到“桌面->" + Application.productName + "”文件夹");
			}

			if (isRecord)
			{
				_ShareRecord(SharePlatformType.LocalAlbum);
			}
		}

		/// <summary>
		/// 分享本地图片
		/// 支持类型：微信好友，微信朋友圈，易信好友，易信朋友圈，Facebook，Twitter，新浪微博，腾讯微博，QQ空间，QQ好友
		/// </summary>
		/// <param name="platformType">平台类型</param>
		/// <param name="imagePath">图片路径</param>
		public void ShareLocalImage(PlatformType platformType, string imagePath)
		{
			ShareContent(platformType, imagePath, ShareContentType.LocalImage);
		}

		/// <summary>
		/// 分享网络图片
		/// 支持类型：微信好友，微信朋友圈，易信好友，易信朋友圈，Facebook，Twitter，新浪微博，腾讯微博，QQ空间，QQ好友
		/// </summary>
		/// <param name="platformType">平台类型</param>
		/// <param name="imageUrl">图片URL</param>
		public void ShareUrlImage(PlatformType platformType, string imageUrl)
		{
			ShareContent(platformType, imageUrl, ShareContentType.UrlImage);
		}

		/// <summary>
		/// 分享网图片址至平台
		/// 支持类型：微信好友，微信朋友圈，易信好友，易信朋友圈，QQ好友
		/// </summary>
		/// <param name="platformType">平台类型</param>
		/// <param name="thumbnailUrl">缩略图URL（小于32 KB 的图片）</param>
		/// <param name="title">标题（64个字输出限制）</param>
		/// <param name="url">链接</param>
		/// <param name="text">内容（512个字输出限制）</param>
		public void ShareURL(PlatformType platformType, string thumbnailUrl, string title, string url, string text)
		{
			ShareContent(platformType, thumbnailUrl, ShareContentType.Url, title, url, text);
		}

		/// <summary>
		/// 分享图片或链接至平台
		/// </summary>
        /// <param name="platformType">分享平台</param>
        /// <param name="imagePathOrUrl">图片路径或URL</param>
        /// <param name="type">分享内容类型</param>
        /// <param name="title">标题</param>
        /// <param name="titleUrl">内容点击URL</param>
        /// <param name="text">分享内容描述</param>
        public void ShareContent(PlatformType platformType, string imagePathOrUrl, ShareContentType type, string title = "", string titleUrl = "", string text = "")
		{
			// Only QQ, WeChat and WeChat Moments are checked for an installed client; other
			// platforms go straight to the SDK.
			if (platformType == PlatformType.QQ && !_shareSDK.IsClientValid(PlatformType.QQ))
			{
				PopupsManager.ShowToastShortTime("该手机尚未安装“QQ”！");
				return;
			}

			if (platformType == PlatformType.WeChatMoments && !_shareSDK.IsClientValid(PlatformType.WeChatMoments))
			{
				PopupsManager.ShowToastShortTime("该手机尚未安装“微信”！");
				return;
			}

			if (platformType == PlatformType.WeChat && !_shareSDK.IsClientValid(PlatformType.WeChat))
			{
				PopupsManager.ShowToastShortTime("该手机尚未安装“微信”！");
				return;
			}

			// ShareContent here is the SDK's content type, not this method.
			var content = new ShareContent();

			if (type == ShareContentType.LocalImage)
			{
				content.SetImagePath(imagePathOrUrl);
				// Local and URL images both use share type 2; links use 4.
				content.SetShareType(2);
			}

			else if (type == ShareContentType.UrlImage)
			{
				content.SetImageUrl(imagePathOrUrl);
				content.SetShareType(2);
			}

			else if (type == ShareContentType.Url)
			{
				content.SetTitle(title);
				content.SetText(text);
				content.SetImageUrl(imagePathOrUrl);

                // On Android, WeChat targets get the link through SetUrl and QQ through
                // SetTitleUrl, and other targets get no link. On iOS every target gets SetUrl plus
                // a thumbnail from the same image URL. Other runtimes set no link at all.
                if (Application.platform == RuntimePlatform.Android)
                {
                    if (platformType == PlatformType.WeChat || platformType == PlatformType.WeChatMoments)
                    {
                        content.SetUrl(titleUrl);    
                    }
                    else if (platformType == PlatformType.QQ)
                    {
                        content.SetTitleUrl(titleUrl);
                    }
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    content.SetThumbImageUrl(imagePathOrUrl);
                    content.SetUrl(titleUrl);
                }
				content.SetShareType(4);
			}
			_shareSDK.ShareContent(platformType, content);
		}

		/// <summary>
		/// 分享记录
		/// </summary>
		/// <param name="shareType">分享平台</param>
		/// <param name="tex2D">预览图片</param>
		/// <param name="areaIds">区域集合</param>
		/// <param name="desc">方案描述</param>
		private void _ShareRecord(SharePlatformType shareType, Texture2D tex2D = null, string[] areaIds = null, string desc = null)
		{
			List<string> furnitureItemModelIds = new List<string>();
			RoomSceneInfo localRoomSceneInfo = RoomSceneInfo.Read();
			if (localRoomSceneInfo.List != null)
			{
				foreach (FurnitureOperateScheme scheme in localRoomSceneInfo.List)
				{
					if (scheme.FurnitureItemModel != null)
					{
					}
				}
			}

			// With no current room scene, an album save shows a failure toast, while other share
			// types return silently.
			if (AppConfig.CurrentRoomSceneInstance == null)
			{
				if (shareType == SharePlatformType.LocalAlbum)
				{
					PopupsManager.ShowToastShortTime("分享失败");
				}
				return;
			}
		}

		/// <summary>
		/// 分享结果处理函数
		/// </summary>
		private void _ShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
		{
			// Outcomes are only printed; no caller is notified.
			if (state == ResponseState.Success)
			{
				print("share result :");
				print(MiniJSON.jsonEncode(result));
			}
			else if (state == ResponseState.Fail)
			{
				// On failure the SDK's result table carries error_code and error_msg.
				print("fail! error code = " + result["error_code"] +
					"; error msg = " + result["error_msg"]);
				
			}
			else if (state == ResponseState.Cancel)
			{
				print("cancel !");
			}
		}
		#endregion
	}
}
