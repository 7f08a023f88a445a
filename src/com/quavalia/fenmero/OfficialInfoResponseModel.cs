/*
 * Response carrying the forgot-password page URL, the website URL and contact text, all as plain
 * strings.
 */
namespace com.quavalia.fenmero {
	public class OfficialInfoResponseModel:ResponseModel{

		//忘记密码页地址
		public string forgot_password_url	;
		//官方网站 URL
		public string website_url	;
		//联系方式
		public string contact	;

		public void OnForgotPassword() {
			if (!string.IsNullOrEmpty(forgot_password_url)) {
			}
		}

		public void OpenWebsite() {
			if (!string.IsNullOrEmpty(website_url)) {
			}
		}
	}
}
