/*
 * Turns a press on this widget into prop count changes on PlayingUIManager. A press triggers one
 * AddProp or MinusProp, depending on IsAdd, and after one second held, one more follows every 0.1
 * seconds until release.
 */
using UnityEngine;

public class PlayingStoreNumBt : MonoBehaviour
{
    private bool pressing;

    public bool IsAdd = true;

    private float m_PressTime;
    private float mDelayTime;

    private bool m_IsLongPress;

    [SerializeField]
    private PlayingUIManager mPlayingUIManager;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Pressed at t = 5: one change at 5, then at 6.0, 6.1, 6.2 and onward. The first repeat
        // fires at once, since mDelayTime still holds an earlier time.
        if (pressing && Time.time >= m_PressTime + 1f)
        {
            m_IsLongPress = true;

            if (Time.time >= mDelayTime + 0.1f)
            {
                if (IsAdd)
                {
                    mPlayingUIManager.AddProp();
                }
                else
                {
                    mPlayingUIManager.MinusProp();
                }
                mDelayTime = Time.time;
            }
        }

    }

    void OnPress(bool pressed)
    {
        pressing = pressed;
        m_PressTime = Time.time;

        if (pressed)
        {
            if (IsAdd)
            {
                mPlayingUIManager.AddProp();
            }
            else
            {
                mPlayingUIManager.MinusProp();
            }
        }
        if (!pressed)
        {
            m_IsLongPress = false;
        }
    }

}
