using UnityEngine;

namespace ViewFrame
{
	/// <summary>
	/// Base of every view: Awake sets the view's id and window type, then runs the view's own
	/// awake hook, so both are ready as soon as the prefab is instantiated.
	/// </summary>
	public abstract class BaseView : MonoBehaviour
	{
		/// <summary>
		/// Set by each view in SetViewID; ViewManager registers the view under it.
		/// </summary>
		protected ViewID ID { get; set; }

		/// <summary>
		/// Chooses the window root ViewManager parents the view under.
		/// </summary>
		public ViewType Type { get; protected set; }

		void Awake()
		{
			SetViewID();
			InitViewOnAwake();
		}

		protected abstract void SetViewID();

		protected virtual void InitViewOnAwake()
		{
		}

		/// <summary>
		/// Returns the first ViewWidget below this view whose object has the given name, inactive
		/// children included; null when there is none.
		/// </summary>
		protected ViewWidget GetWidget(string childName)
		{
			foreach (ViewWidget widget in GetComponentsInChildren<ViewWidget>(true))
			{
				if (widget.name == childName)
				{
					return widget;
				}
			}
			return null;
		}
	}
}
