/*
 * Holds the server's endpoint list. Each string field of InterfacesItemModel is the URL that
 * ModelInfo posts one kind of request to, and InterfacesResponseModel carries that item as its
 * body.
 */
namespace com.quavalia.fenmero
{
	public class InterfacesItemModel : ItemModel
	{
        //家具模型获取
        public string model_list;
        //场景列表获取
        public string scene_list;
        //场景风格类型获取
        public string scene_style_List;
        //添加自定义全景
        public string panorama_add;
        //自定义全景获取
        public string panorama;
        //查询自定义全景是否使用过
        public string is_use_panorama;
        //单屋反光效果获取
		public string room_reflection_list;
        //家具类型列表
        public string model_type_list;
        //场景空间获取
        public string scene_space_list;
        //官方资源目录
        public string offcial_resource_dir;
        //更新接口获取
        public string update_time;
        //自建登录
        public string login;
        //注册
        public string register;
        //修改用户资料
        public string edit_user_message;
        //获取验证码
        public string get_identifying_code;
        //修改密码
        public string edit_user_password;
        //更新客户端
        public string update_client;
        //获取房热区
        public string get_hotspot_scene;
        //获取家具模型分组
        public string get_model_group;
        //获取获客token
        public string get_visitor;
        //材质分组
        public string get_material_group;
        //获取新版本模型接口
		public string get_new_model_list;
    }
	/// <summary>
	/// ModelInfo keeps this response in memory. A null or empty field in body makes _Request skip
	/// the send, fetch this list again, and report (false, null).
	/// </summary>
	public class InterfacesResponseModel : ResponseModel
    {
        public InterfacesItemModel body;
    }
}
