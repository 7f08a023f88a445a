/*
 * Starts the login scene: it registers this transform as Global.UIRoot, activates only the login
 * panel of the three account panels, then asks ViewManager to create the login view.
 */
using UnityEngine;

public class ViewLoginRoot : MonoBehaviour
{
    [SerializeField]
    private UIRoot _root;

	// Use this for initialization
	void Start () 
    {
        Global.UIRoot = this.transform;

        ViewLogin.Instance.gameObject.SetActive(true);
        ViewRegister.Instance.gameObject.SetActive(false);
        ViewForgetPwd.Instance.gameObject.SetActive(false);

        Singleton<ViewFrame.ViewManager>.Instance.CreateView(ViewFrame.ViewID.ViewID_Login);
	}
}
