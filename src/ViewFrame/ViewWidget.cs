using UnityEngine;

namespace ViewFrame
{
	/// <summary>
	/// A clickable part of a view. NGUI sends OnClick to its object, and the click is handed to
	/// OnMouseClick.
	/// </summary>
	public class ViewWidget : MonoBehaviour
	{
		public delegate void onMouseClick(ViewWidget eventObj);

		public onMouseClick OnMouseClick;

		void OnClick()
		{
			// In NGUI, touch ID -2 is a right mouse button click, so it is ignored.
			if (UICamera.currentTouchID == -2)
			{
				return;
			}

			if (OnMouseClick != null)
			{
				OnMouseClick(this);
			}
		}
	}
}
