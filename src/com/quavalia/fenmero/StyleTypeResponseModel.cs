/*
 * Answer whose body holds the list of scene styles.
 */
using System.Collections.Generic;

namespace com.quavalia.fenmero
{
	public class StyleTypeResponseModel : ResponseModel
	{
		//场景风格列表
		public List<StyleTypeItemModel> body;
	}
}
