/*
 * Steps the coin exchange amount up or down by one on press, and while the button is held past one
 * second repeats the step every 0.1 seconds until release.
 */
using UnityEngine;

public class StoreDHNumBt : MonoBehaviour 
{
	#region 按钮状态
	private bool pressing;//是否按下
	private float m_PressTime;//按钮按下的初始时间
	private float mDelayTime;
	private bool m_IsLongPress;//是否长按下了
	#endregion
	public bool IsAdd  = true;
	void Start ()
	{
	}

	void Update ()
	{
		//如果按钮正按下为真并且按下超过1秒后，则为长按状态
		if(pressing && Time.time >= m_PressTime + 1)
		{
			m_IsLongPress = true;
			// mDelayTime starts at 0, so the first repeat fires as soon as the one-second hold is
			// reached.
			if(Time.time >= mDelayTime + 0.1f)
			{
				if(IsAdd)
				{
					Store.Instance.AddCoinsToPoints();
				}else
				{
					Store.Instance.MinusCoinsToPoints();
				}
				mDelayTime = Time.time;
			}
		}
	}
	
	
	void OnPress (bool pressed)
	{
		pressing = pressed;
		
		m_PressTime = Time.time;//记录按钮按下的初始时间
		if(pressed)
		{
			if(IsAdd)
			{
				Store.Instance.AddCoinsToPoints();
			}else
			{
				Store.Instance.MinusCoinsToPoints();
			}
		}
		
		if(!pressed)
		{
			m_IsLongPress = false;
		}
	}
}
