/*
 * Panorama sharing popup. On Start it wires its widgets, prefills the panorama name from the
 * current room scene's style and name, and after one second asks the server whether this scene may
 * create a panorama. It then moves through its containers in turn: the name form, the creating
 * container with a progress slider, and the share container with WeChat, WeChat Moments and QQ
 * buttons. ModelManager.OnGeneratePanorama drives the middle step through three callbacks, one
 * each for the capture, the progress and the result. Every close handler except OnCloseView also
 * calls ViewMain.Instance.CancelShare.
 */
using UnityEngine;
using ViewFrame;
using com.quavalia.fenmero;
using System;

public class ViewShare : BaseView
{
    [SerializeField]
    private GameObject _saveContainer;
    [SerializeField]
    private GameObject _createPanoramaContainer;
    [SerializeField]
    private GameObject _creatingContainer;
    [SerializeField]
    private GameObject _shareContainer;
    private ViewWidget _blackBg;
    private UITexture _captureTexture;
    private ViewWidget _closeButton;

    private ViewWidget _720Button;

    private UIInput _nameInput;
    private ViewWidget _cancelButton;

    private ViewWidget _creatingPanoramaCloseButton;
    private ViewWidget _sureButton;
    private ViewWidget _reminderCancelButton;
    private ViewWidget _reminderSureButton;
    private UISlider  _progressSlider;
    private UILabel _shareTitleLabel;
    private ViewWidget _shareCloseButton;

    private ViewWidget _checkButton;
    private UIGrid _buttonsGrid;
    private ViewWidget _weChatButton;
    private ViewWidget _weChatMomentButton;
    private ViewWidget _QQButton;
    private ViewWidget _albumButton;
    private ViewWidget _browserButton;

    /// <summary>
    /// Set only when generation returns a model. The share buttons read it, and they are visible
    /// only after it is set.
    /// </summary>
    private PanoramaItemModel _panorama;
    /// <summary>
    /// Filled asynchronously by GetStyleType; the name prefill happens in that callback.
    /// </summary>
    private string _style;
    private string _name;
    private string _scene_id;

    protected override void SetViewID()
    {
        ID = ViewID.ViewID_Share;
    }
    protected override void InitViewOnAwake()
    {
        Type = ViewType.Normal;
    }
    void Start()
    {
        InitWidgets ();
        _name = AppConfig.CurrentRoomSceneInstance.GetSceneName();
        _scene_id = AppConfig.CurrentRoomSceneInstance.GetSceneId();
        AppConfig.CurrentRoomSceneInstance.GetStyleType(delegate(string style)
        {
            _style = style;
            // Prefix, style and scene name are joined with no separator between the style and the
            // name.
            _nameInput.value = "木工有约全景分享: " + _style + _name;
        });

        PopupsManager.ShowLoading("加载数据，请稍后...");
        // Invoke calls the method by its name string, so renaming On720Share breaks this delayed
        // call. The loading popup opened above is closed in that method's callback.
        Invoke("On720Share", 1f);
    }

    private void InitCreateContainer()
    {
        _nameInput = GameUtility.FindChild(_createPanoramaContainer.transform, "Name_Input").GetComponent<UIInput>();

        _cancelButton = GetWidget("Cancel_Button");
        if (_cancelButton != null)
        {
            _cancelButton.OnMouseClick = OnCancelButtonClick;
        }

        _sureButton = GetWidget("Sure_Button");
        if (_sureButton != null)
        {
            _sureButton.OnMouseClick = OnSureButtonClick;
        }
    }

    private void InitCreatingPanoramaContainer()
    {
        _progressSlider = GameUtility.FindChild(_creatingContainer.transform, "PanoramaProgress").GetComponent<UISlider>();
        _creatingPanoramaCloseButton = GetWidget("CreatingPanoramaCloseButton");
        if (_creatingPanoramaCloseButton != null)
        {
            // Closing while the panorama is being generated is treated as a cancel: the view
            // closes and sharing is cancelled.
            _creatingPanoramaCloseButton.OnMouseClick = OnCancelButtonClick;
        }
    }

    private void InitShareContainer()
    {
        _shareCloseButton = GetWidget("ShareClose_Button");
        if (_shareCloseButton != null)
        {
            _shareCloseButton.OnMouseClick = OnShareCloseButtonClick;
        }
        _buttonsGrid = GameUtility.FindChild(_shareContainer.transform, "Buttons_Grid").GetComponent<UIGrid>();
        _weChatButton = GetWidget("WeChat_Button");
        if (_weChatButton != null)
        {
            _weChatButton.OnMouseClick = OnWeChatButtonClick;
        }
        _weChatMomentButton = GetWidget("WeChatMoment_Button");
        if (_weChatMomentButton != null)
        {
            _weChatMomentButton.OnMouseClick = OnWeChatMomentButtonClick;
        }
        _QQButton = GetWidget("QQ_Button");
        if (_QQButton != null)
        {
            _QQButton.OnMouseClick = OnQQButtonClick;
        }
        // Sets a fixed cell width for the share buttons; repositionNow makes the grid lay them out
        // again.
        _buttonsGrid.cellWidth = 200;
        _buttonsGrid.repositionNow = true;
    }

    private void InitWidgets()
    {
        _captureTexture = GameUtility.FindChild(transform, "Capture_Texture").GetComponent<UITexture>();
        _blackBg = GetWidget("BlackBg");

        if (_blackBg != null)
        {
            _blackBg.OnMouseClick = OnBackgroundButtonClick;
        }
        
        _closeButton = GetWidget("Close_Button");
        if (_closeButton != null)
        {
            _closeButton.OnMouseClick = OnCloseButtonClick;
        }

        InitCreateContainer();
        InitCreatingPanoramaContainer();
        InitShareContainer();
    }
    
    private void OnCloseButtonClick(ViewWidget eventObj)
    {
        ViewManager.Instance.CloseView(ID);
        ViewMain.Instance.CancelShare();

    }

    private void OnBackgroundButtonClick(ViewWidget eventObj)
    {
        CloseView();
    }

    private void CloseView()
    {
        ViewManager.Instance.CloseView(ID);
        ViewMain.Instance.CancelShare();
    }

    private void On720Share()
    {
        // Asks whether this scene may create a panorama. Both outcomes lead to the same name form,
        // but the refused case gets there only after the user confirms regenerating.
        ModelManager.IsAllowCreatePanorama(_scene_id, delegate(bool allow)
        {
            PopupsManager.CloseLoading();//主界面打开 要关闭下 自动弹出的

            if (allow)//允许分享
            {
                _createPanoramaContainer.SetActive(true);
                // Once the form is shown, tapping the backdrop no longer closes the view.
                _blackBg.OnMouseClick = null;
            }
            else
            {
                //不允许分享，提示是否重新生成。
                PopupsManager.ShowConfirm("当前设备已经创建过全景，需要重新生成全景。", "是", "取消",
                () =>
                {
                    SureAction();
                },
                () =>
                {
                    CancelAction();
                });
            }
        });

       
    }

    void CancelAction()
    {
        CloseView();
    }

    void SureAction()
    {
        // OnCheckButtonClick does not read its argument; it only opens the name form.
        OnCheckButtonClick(_checkButton);
    }


    private void OnCancelButtonClick(ViewWidget eventObj)
    {
        CloseView();
    }

    private void OnSureButtonClick(ViewWidget eventObj)
    {
        // An empty name keeps the form open. Otherwise the form is swapped for the creating
        // container before generation starts.
        if (string.IsNullOrEmpty(_nameInput.value))
        {
            PopupsManager.ShowToastShortTime("全景名称为空!");
            return;
        }
        _createPanoramaContainer.SetActive(false);
        _creatingContainer.SetActive(true);
        CreatePanorama();
    }

    private void CreatePanorama()
    {
        string name = _nameInput.value;
     
        ModelManager.OnGeneratePanorama( name,  delegate(Texture2D capture)
        {
            // A null capture is logged and the view closes as a cancel; null is passed as the
            // widget because the handler ignores it.
            if (capture == null)
            {
                DebugLog.LogError(" Failed to get picture");
                OnCancelButtonClick(null);
            }
            else
            {
                _captureTexture.mainTexture = capture;
            }
        }, delegate(float progress)
        {
            _progressSlider.value = progress;
                // Only a progress report of exactly 1.0 destroys the preview texture's object.
                if (progress == 1.0f && _captureTexture != null)
                {
                    //防止中断，把截图保存销毁
                    GameUtility.SaveDestory(_captureTexture.gameObject);
                }
        }, delegate(PanoramaItemModel panorama)
        {
            // On success the save and creating containers are hidden and the share container is
            // shown. On failure the view closes, sharing is cancelled and a toast is shown.
            if (panorama != null)
            {
                _saveContainer.SetActive(false);
                _creatingContainer.SetActive(false);
                _shareContainer.SetActive(true);
                _panorama = panorama;
            }
            else
            {
                ViewManager.Instance.CloseView(ID);
                ViewMain.Instance.CancelShare();
                PopupsManager.ShowToastShortTime("创建失败");
            }
        });
    }

    private void OnShareCloseButtonClick(ViewWidget eventObj)
    {
        ViewManager.Instance.CloseView(ID);
        ViewMain.Instance.CancelShare();
    }

    private void OnCheckButtonClick(ViewWidget eventObj)
    {
        _createPanoramaContainer.SetActive(true);
        _blackBg.OnMouseClick = null;
    }

    private void OnWeChatButtonClick(ViewWidget eventObj)
    {
        _panorama.ShareToWeChat();
    }

    private void OnWeChatMomentButtonClick(ViewWidget eventObj)
    {
        _panorama.ShareToWeChatMoment();
    }

    private void OnQQButtonClick(ViewWidget eventObj)
    {
        _panorama.ShareToQQ();
    }

    /// <summary>
    /// Closes the view without calling CancelShare, unlike the other close handlers.
    /// </summary>
    private void OnCloseView()
    {
        ViewManager.Instance.CloseView(ID);
    }

    void OnDestroy()
    {

    }
}
