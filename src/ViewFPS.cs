/*
 * Shows a frame-rate readout on the widget named FPS, refreshed about ten times a second from
 * frames counted in Update.
 */
using System;
using UnityEngine;
using com.quavalia.fenmero;

public class ViewFPS : ViewFrame.BaseView {

	public static ViewFPS Instance = null;

	float m_LastUpdateShowTime = 0f;
	/// <summary>
	/// Refresh interval in seconds. It is measured with realtimeSinceStartup, so Time.timeScale
	/// does not skew it.
	/// </summary>
	float m_UpdateShowDeltaTime = 0.1f;

	int m_FrameUpdate = 0;
	float m_FPS;

	ViewFrame.ViewWidget fpsLabel;
	UILabel fps;

	protected override void SetViewID () {
		Type = ViewFrame.ViewType.Normal;
		ID = ViewFrame.ViewID.ViewID_FPS;
	}

	protected override void InitViewOnAwake() {
		base.InitViewOnAwake();
		Instance = this;
	}

	// Use this for initialization
	void Start () {
		m_LastUpdateShowTime = Time.realtimeSinceStartup;
		fpsLabel = GetWidget ("FPS");
		if (fpsLabel != null) {
			fps = fpsLabel.GetComponent<UILabel> ();
		}
	}


	// Update is called once per frame
	void Update () {
		m_FrameUpdate++;
		if (Time.realtimeSinceStartup- m_LastUpdateShowTime>= m_UpdateShowDeltaTime)
		{
			// Frames divided by elapsed real time: 6 frames over 0.1 s gives 60.
			m_FPS = m_FrameUpdate / (Time.realtimeSinceStartup - m_LastUpdateShowTime);
			m_FrameUpdate = 0;
			m_LastUpdateShowTime = Time.realtimeSinceStartup;
			fps.text = "FPS: " + m_FPS;
		}
	}
}
