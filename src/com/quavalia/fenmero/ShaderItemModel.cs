namespace com.quavalia.fenmero {
	/// <summary>
	/// Texture-pattern settings for a shader, all kept as strings as the server sends them; callers
	/// parse them where needed.
	/// </summary>
	public class ShaderItemModel:ItemModel {

		//黑色旋转
		public string	black_rotation	;
		//混合遮罩
		public string	mask_scale	;
		//渲染方法名
		public string	shader_name	;
		//遮罩平铺
		public string	mask_repeat	;
		//是否应用 mipmap
		public string	mask_mipmap	;
		//红通道旋转
		public string	red_rotation	;
		//绿通道旋转
		public string	green_rotation;
		//着色器通道名
		public string	display_channel_number	;
		//红通道偏移
		public string	red_offset	;
		//遮罩偏移
		public string	mask_offset	;
		//蓝通道偏移
		public string	blue_offset	;
		//蓝通道旋转
		public string	blue_rotation	;
		//遮罩旋转
		public string	mask_rotation	;
		//绿通道偏移
		public string	green_offset	;
		//黑色偏移
		public string	black_offset	;
		//着色器方法名
		public string	method_name	;

	}

}
