/*
 * Changes the user's password from a fixed view. Start looks up the back and commit widgets. The
 * commit handler validates the two password fields and the network, then sends the new password
 * through ModelManager and reports the result. On success the view closes through the same handler
 * as the back button.
 */
using System;
using UnityEngine;
using com.quavalia.fenmero;

public class ViewEditPwd : ViewFrame.BaseView {

	public static ViewEditPwd Instance = null;

	private ViewFrame.ViewWidget mBtnComeback;
	private UIInput mPasswordInput;
	private UIInput mComfirmPasswordInput;
	private ViewFrame.ViewWidget mBtnCommit;
	private UILabel mVcodeLabel;

	protected override void SetViewID () {
		// OnComebackClick later passes this ID to CloseView.
		ID = ViewFrame.ViewID.ViewID_EditPwd;
		Type = ViewFrame.ViewType.Fixed;
	}

	protected override void InitViewOnAwake() {
		base.InitViewOnAwake();
		Instance = this;
	}
	// Use this for initialization
	void Start () 
	{
		InitializeViews ();
	}

	public void InitializeViews()
	{
		mBtnComeback = GetWidget("BtnComeback");
		if(mBtnComeback != null ) {
			mBtnComeback.OnMouseClick += OnComebackClick;
		}

		mComfirmPasswordInput = GameUtility.FindChild<UIInput>(transform,"ComfirmPasswordInput");
		mPasswordInput = GameUtility.FindChild<UIInput>(transform,"PasswordInput");
		mBtnCommit = GetWidget("BtnCommit");
		if(mBtnCommit != null ) {
			mBtnCommit.OnMouseClick = OnCommitClick;
		}
	}

	public void OnCommitClick(ViewFrame.ViewWidget eventObj)
	{
		string comfirmpwd =  mComfirmPasswordInput.value;
		string pwd = mPasswordInput.value;
		System.Text.RegularExpressions.Regex regPwd = new System.Text.RegularExpressions.Regex(@"^[A-Za-z0-9]+$");
		// Accepts only ASCII letters and digits, 7 to 15 characters long: a 6-character password
		// fails the <=6 test and a 16-character one fails the >=16 test.
		if (!regPwd.IsMatch (pwd) || pwd.Length<=6||pwd.Length>=16) {
			PopupsManager.ShowAlert(text:"密码有误,请重新输入",buttonText:"知道了",callback:()=>{
				PopupsManager.Close();
			});
			return;
		}
		// The checks run in order (format, match, network), so only the first one that fails shows
		// its alert and nothing is sent.
		if (!pwd.Equals(comfirmpwd)) {
			PopupsManager.ShowAlert(text:"密码不一致,请重新输入",buttonText:"知道了",callback:()=>{
				PopupsManager.Close();
			});
			return;
		}

		if (!NetworkUtility.HasNetworkConnection)
		{
			PopupsManager.ShowAlert(text:"需要联网使用，请先连接网络！",buttonText:"知道了",callback:()=>{
				PopupsManager.Close();
			});
			return;
		}

		PopupsManager.ShowLoading("努力加载中...");

		// Only the new password is sent. The callback closes the loading popup before either
		// toast, and a null model counts as failure.
		ModelManager.OnEditUserMessage (pwd, (EditUserMessageItemModel model) => {
			PopupsManager.CloseLoading ();
			if (model != null && model.result) {
				PopupsManager.ShowToastShortTime ("修改完成！");
				// Null is passed because the handler never reads its argument.
				OnComebackClick (null);
			}else {
				PopupsManager.ShowToastShortTime ("修改失败！");
			}
		});

	}

	public void OnComebackClick(ViewFrame.ViewWidget eventObj)
	{
		ViewFrame.ViewManager.Instance.CloseView (ID);
	}

	// Update is called once per frame
	void Update () {

	}
}
