/*
 * Remote folder locations for paving thumbnails and masks, scene images, scene assets and model
 * assets, plus a platform string.
 */
namespace com.quavalia.fenmero {
	public class OfficialResourceDirItemModel:ItemModel{

		//铺砖编辑器缩略图文件夹的地址
		public string	paving_thumbnail	;
		//铺砖编辑器遮罩文件夹的地址
		public string	paving_mask	;
		//场景图片文件夹的地址
		public string	scene_image	;
		//场景资源文件夹的地址（场景预制）
		public string	scene_asset	;
		//模型资源文件夹的地址（家具预制）
		public string model_asset;

		public string platform;
	}
}
