/*
 * Configurable NGUI popup whose labels, sprites, slider and spinner are assigned in the inspector.
 * The setters skip missing widgets, so one prefab can leave parts out. Setting Content measures
 * the label and passes its clamped width on to the background and the buttons. Button callbacks
 * are either replaced through SureEvent and CancelEvent or appended through SetMessageBox, and
 * LogoutBtnEven clears them. SwitchMessageBox plays the attached TweenAlpha to fade the box in or
 * out.
 */
using UnityEngine;
using System;

public class MessageBox : MonoBehaviour
{
	[SerializeField]
	private UILabel _title;
	[SerializeField]
	private UILabel _content;
	[SerializeField]
	private UILabel _buttonYes;
	[SerializeField]
	private UILabel _buttonNo;

	[SerializeField]
	private UISprite _Background;
	[SerializeField]
	private UISprite _Icon;

	[SerializeField]
	private UISlider _slider;
	[SerializeField]
	private Rotating _rotating;


	
	public string Title
	{
		set
		{
			if(_title!=null)
			{
				_title.text = value;
			}
		}
	}
	
	public string Content
	{
		set
		{
			if(_content!=null)
			{
				_content.text = value;
				
				int width = _content.width;
				
				// The width is read after the text is assigned and clamped between 200 and
				// ContentMaxWidth; for example, 150 becomes 200, and 900 with a maximum of 600
				// becomes 600.
				if(width<=200)
				{
					width = 200;
				}
				else if(width>=ContentMaxWidth)
				{
					width = ContentMaxWidth;
				}
				_BackgroungWidth = width;
				_buttonMaxWidth = width;
			}
		}
	}
	
	public NGUIText.Alignment ContentAlignment
	{ 
		set
		{
			if(_content!=null)
			{
				_content.alignment = value;
			}
		}
	}
	
	public PopupsIcon IconLogo
	{
		set
		{
			if(_Icon!=null)
			{
				// The sprite name is the name of the enum member.
				_Icon.spriteName = value.ToString();
				_Icon.MakePixelPerfect();
			}
		}
	}

	
	public string Button_Yes
	{
		set
		{
			if(_buttonYes)
				_buttonYes.text = value;
		}
	}
	
	public string Button_No
	{
		set
		{
			if(_buttonNo)
				_buttonNo.text = value;
		}
	}
	
	public float SliderValue{
		set{
			if(_slider!=null)
			{
				// The slider value is clamped to the range 0 to 1.
				if(value<0)
				{
					value = 0;
				}
				else if(value>1)
				{
					value = 1;
				}
				
				_slider.value = value;
			}
		}
	}
	
	public float RotatingSpeed{
		set{
			if(_rotating!=null)
			{
				_rotating._Speed = value;
			}
		}
	}

	public Color32 SetBackgroundColor{
		set{
			if(_Background!=null)
			{
				_Background.color = value;
			}
		}
	}

	public int ContentMaxWidth{
		get{
			return _content.overflowWidth;
		}
		set{
			if(_content!=null)
			{
				_content.overflowWidth = value;
			}

			// Setting the maximum also resizes the background and the buttons to that width
			// immediately.
			_BackgroungWidth = value;
			_buttonMaxWidth = value;
		}
	}

	public int SliderSize
	{
		set{
			
			if(_slider == null)
				return;

			// Clamped to 480..1600. The collider is 60 units tall, and the first child's sprite is
			// 2 units narrower than the slider.
			if (value >= 1600) {
				value = 1600;
			} else if (value <= 480) {
				value = 480;
			}
			_slider.transform.GetComponent<UISprite>().width = value;
			_slider.transform.GetComponent<BoxCollider>().size = new Vector3(value,60,0);
			_slider.transform.GetChild(0).GetComponent<UISprite>().width= value-2;
		}
	}

	public int _BackgroungWidth{
		set{
			
			// The background is resized only when there is no slider; for example, the default
			// padding of 138 plus a content width of 300 gives 438.
			if(_Background!=null && _slider == null)
			{
				_Background.width = TwoSidesWidth+value;
			}
		}
	}

	public int _SetBackgroundWidth{
		set{
			
			if(_Background!=null)
			{
				// Takes the wider of the title and the content, then adds the value as padding.
				int width = 0;
				if(_content==null)
				{
					width = _title.width;
				}
				else if(_title==null)
				{
					width = _content.width;
				}
				else
				{
					width = _title.width<=_content.width? _content.width:_title.width;
				}
				_Background.width = width + value;
			}
		}
	}

	private int _buttonMaxWidth{
		set{
			if(_buttonNo==null)
			{
				if(_buttonYes!=null)
				{
					_buttonYes.overflowWidth = value;
					_buttonYes.GetComponent<BoxCollider>().size = new Vector3(value,88,0);
				}
			}
			else
			{
				// Two buttons split the width evenly; for example, 400 gives each button 200, with
				// a collider 88 tall.
				int tempWidth = (int)(value*0.5f);
				_buttonYes.overflowWidth = tempWidth;
				_buttonYes.GetComponent<BoxCollider>().size = new Vector3(tempWidth,88,0);
				_buttonNo.overflowWidth = tempWidth;
				_buttonNo.GetComponent<BoxCollider>().size = new Vector3(tempWidth,88,0);
			}
		}
	}
	
	
	int towSidesWidth = 0;
	public int TwoSidesWidth{
		get{
			// A zero or negative value falls back to the default padding of 138.
			if(towSidesWidth<=0)
			{
				towSidesWidth = 138;
			}
			return towSidesWidth;
		}
		set{
			towSidesWidth = value;
		}
	}
	
	public Action SureEvent
	{
		set
		{
			if(_buttonYes==null)
				return;
			
			// Replaces any existing Yes handler and calls the action only if it is non-null.
			UIEventListener.Get(_buttonYes.gameObject).onClick = delegate (GameObject g) {
				if(value != null) 
					value();
			};
		}
	}
	
	public Action CancelEvent
	{
		set
		{
			if(_buttonNo==null)
				return;
			
			// Clearing the list before adding leaves exactly one No handler.
			UIEventListener.Get(_buttonNo.gameObject).onClick = null;
			
			UIEventListener.Get(_buttonNo.gameObject).onClick += delegate (GameObject g) {
				if(value != null) 
					value();
			};
		}
	}
	
	public void SetMessageBox(string title, string content, string yes, string no, Action sureEven, Action cancelEvent)
	{
		if(_title!=null && title !=null)
		{
			_title.text = title;
		}
		
		if(_content!=null)
		{
			_content.text = content;
		}
		
		if(_buttonYes)
		{
			_buttonYes.text = yes;
			// Appends to any handlers already attached, so repeated calls add more handlers;
			// LogoutBtnEven removes them.
			UIEventListener.Get(_buttonYes.gameObject).onClick += delegate (GameObject g) {
				sureEven();
			};
		}
		
		if(_buttonNo)
		{
			// The No text and handler are set only when no is non-null; the single-button
			// overloads below pass null.
			if(no != null){
				_buttonNo.text = no;
				UIEventListener.Get(_buttonNo.gameObject).onClick += delegate (GameObject g) {
					cancelEvent();
				};
			}	
		}
	}

	public void LogoutBtnEven()
	{
		UIEventListener.Get(_buttonYes.gameObject).onClick = null;
		if(_buttonNo)
			UIEventListener.Get(_buttonNo.gameObject).onClick = null;
	}
	
	void SetMessageBox(string content, string yes, Action sureEven)
	{
		SetMessageBox(null, content, yes, null, sureEven, null);
	}
	
	void SetMessageBox(string content, string yes, string no, Action sureEven, Action cancelEvent)
	{
		SetMessageBox(null, content, yes, no, sureEven, cancelEvent);
	}
	
	void SetMessageBox(string title,string content, string yes, Action sureEven)
	{
		SetMessageBox(title, content, yes, null, sureEven, null);
	}
	
	TweenAlpha _tweenAlpha;
	
	public void SwitchMessageBox(bool isOpen)
	{
		// The TweenAlpha is looked up on the first call and cached. Play(true) runs the tween
		// forward and Play(false) runs it in reverse.
		if(_tweenAlpha==null)
		{
			_tweenAlpha = transform.GetComponent<TweenAlpha>();
		}
		
		_tweenAlpha.Play(isOpen);
	}
}
