/*
 * Resets a forgotten password using a mobile number and a verification code. The get-code button
 * validates the number, requests a forget-type code, and on success starts a 60-second coroutine
 * that locks the button. The commit handler validates the number, password, match, network and
 * code, then sends all three values. mVcodeStatus is the flag shared by the countdown coroutine
 * and StopVCodeTime, which is how a successful reset ends a running countdown.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.quavalia.fenmero;

public class ViewForgetPwd : ViewFrame.BaseView {

	public static ViewForgetPwd Instance = null;

	private ViewFrame.ViewWidget mBtnComeback;
	private UIInput mMobileInput;
	private UIInput mVCodeInput;
	private UIInput mPasswordInput;
	private UIInput mComfirmPasswordInput;
	private ViewFrame.ViewWidget mBtnCommit;
	private ViewFrame.ViewWidget mBtnGetVCode;
	private UILabel mVcodeLabel;

	/// <summary>
	/// Countdown length in seconds. mCurrentSecond counts up toward it, and mVcodeStatus stays true
	/// while a countdown runs.
	/// </summary>
	private int SECOND=60;
	private int mCurrentSecond = 0;
	private bool mVcodeStatus = false;

	protected override void SetViewID () {
		ID = ViewFrame.ViewID.ViewID_ForgetPwd;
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
		mVCodeInput = GameUtility.FindChild<UIInput>(transform,"VCodeInput");
		mMobileInput= GameUtility.FindChild<UIInput>(transform,"MobileInput");
      	 mBtnGetVCode = GetWidget("BtnGetVCode");
	        if (mBtnGetVCode != null )
	        {
	            // This label inside the get-code button shows the remaining seconds during a
	            // countdown and the prompt text otherwise.
	            mVcodeLabel = mBtnGetVCode.GetComponentInChildren<UILabel>();
	        }
		if(mBtnGetVCode != null ) {
			mBtnGetVCode.OnMouseClick = OnGetVCode;
		}
		mBtnCommit = GetWidget("BtnCommit");
		if(mBtnCommit != null ) {
			mBtnCommit.OnMouseClick = OnCommitClick;
		}
	}



	public void OnGetVCode(ViewFrame.ViewWidget eventObj)
	{
		string mobile=mMobileInput.value;
		// The number must match a prefix from a fixed set followed by eight digits, anchored at
		// both ends. Anything else shows an alert and sends no request.
		System.Text.RegularExpressions.Regex regMobile = new System.Text.RegularExpressions.Regex(@"^((13[0-9])|(14[5|7])|(15([0-3]|[5-9]))|(18[0,5-9]))\d{8}$");
		if (!regMobile.IsMatch(mobile)){
			if(!regMobile.IsMatch(mobile)||mobile.Length!=11)
			{
				PopupsManager.ShowAlert(text:"手机号码有误，请重新输入",buttonText:"知道了",callback:()=>{
					PopupsManager.Close();
				});
				return;
			}
		}
		PopupsManager.ShowLoading("努力加载中...");
		// The code type is the enum name in lower case. A null result shows a failure toast and
		// leaves the button usable.
		ModelManager.GetIdentifyingCode(mobile, IdentifyingCodeType.FORGET.ToString().ToLower(), (IdentifyingCodeItemModel itemModel)=>{
			PopupsManager.CloseLoading();
			if (itemModel != null) {
				PopupsManager.ShowToastShortTime("获取成功，系统正在发送验证码，请稍后!");
				// The countdown starts only after a non-null reply, so a failed request never
				// locks the button.
				CoroutineManager.Excute(StartVCodeTime());
			} else {
				PopupsManager.ShowToastShortTime ("获取失败！");
			}
		});
	}

	public void OnCommitClick(ViewFrame.ViewWidget eventObj)
	{
		string comfirmpwd =  mComfirmPasswordInput.value;
		string pwd = mPasswordInput.value;
		string mobile = mMobileInput.value;
		string verifyingCode = mVCodeInput.value;
		System.Text.RegularExpressions.Regex regMobile = new System.Text.RegularExpressions.Regex(@"^((13[0-9])|(14[5|7])|(15([0-3]|[5-9]))|(18[0,5-9]))\d{8}$");
		if (!regMobile.IsMatch(mobile)){
			if(!regMobile.IsMatch(mobile)||mobile.Length!=11)
			{
				PopupsManager.ShowAlert(text:"手机号码有误，请重新输入",buttonText:"知道了",callback:()=>{
					PopupsManager.Close();
				});
				return;
			}
		}
		System.Text.RegularExpressions.Regex regPwd = new System.Text.RegularExpressions.Regex(@"^[A-Za-z0-9]+$");
		// Same rule as the change-password view: letters and digits only, 7 to 15 characters.
		if (!regPwd.IsMatch (pwd) || pwd.Length<=6||pwd.Length>=16) {
			PopupsManager.ShowAlert(text:"密码有误,请重新输入",buttonText:"知道了",callback:()=>{
				PopupsManager.Close();
			});
			return;
		}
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
		//验证码
		if (string.IsNullOrEmpty (verifyingCode)) {
			PopupsManager.ShowAlert(text:"请输入验证码",buttonText:"知道了",callback:()=>{
				PopupsManager.Close();
			});
			return;
		}

		PopupsManager.ShowLoading("努力加载中...");

		ModelManager.OnEditUserPassword (mobile, pwd,verifyingCode, (EditUserPasswordItemModel model) => {
			PopupsManager.CloseLoading ();
			if (model != null && model.result) {
				// Stopping the countdown first re-enables the get-code button. The view closes
				// only when the user taps the alert's button.
				StopVCodeTime ();
				PopupsManager.ShowAlert(text:"修改成功" ,buttonText:"前往登录",callback:()=>{
					PopupsManager.Close();
					OnComebackClick(null);
				});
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

	IEnumerator StartVCodeTime(){
		mVcodeLabel.text= SECOND+" 秒";
		// Turning off the collider keeps clicks from reaching the button, so a second countdown
		// cannot start while one runs; the grey default color shows it is locked.
		mBtnGetVCode.GetComponent<BoxCollider> ().enabled=false;
		mBtnGetVCode.GetComponent<UIButton> ().defaultColor= new Color32(0xcc, 0xcc, 0xcc, 0xFF);
		mVcodeStatus = true;
		while (mVcodeStatus) {
			yield return new WaitForSeconds (1);
			// A reset that succeeded during the wait has already stopped the countdown.
			if (!mVcodeStatus) break;
			mCurrentSecond += 1;
			// After 5 ticks the label reads 55 秒. On the 60th tick current is 0, and StopVCodeTime
			// clears the flag that ends the loop.
			int current = SECOND - mCurrentSecond;
			mVcodeLabel.text = current + " 秒";
			if (current <= 0) {
				StopVCodeTime ();
			}
		}
	}

	void StopVCodeTime(){
		mVcodeStatus = false;
		// Resetting the counter makes the next countdown start again from 60 instead of continuing
		// from where this one stopped.
		mCurrentSecond = 0;
		mBtnGetVCode.GetComponent<BoxCollider> ().enabled=true;
		// Restores the button's normal color and prompt text, matching the state before any
		// countdown.
		mBtnGetVCode.GetComponent<UIButton> ().defaultColor= new Color32(0xfe, 0xd1, 0x01, 0xFF);
		mVcodeLabel.text="获取验证码";
	}
}
