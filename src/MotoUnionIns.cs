/*
 * A lazily created singleton that forwards dialog, tip, network and payment calls by method name
 * to the current Android activity. InitMotoUnionIns must be called first (MotoJavaManager does
 * this in Awake), because every other method calls through the activity object it caches, and that
 * object is null until then.
 */
using UnityEngine;

public class MotoUnionIns {

    AndroidJavaObject mMotoJavaObject; //指向activity
    AndroidJavaClass mMotoJavaClass; //生成activity java class

    private static MotoUnionIns mMotoInstrance = null;

    public static MotoUnionIns Instance
    {
        get
        {
            if (mMotoInstrance == null)
            {
                mMotoInstrance = new MotoUnionIns();
            }
            return mMotoInstrance;
        }
    }

    //C#调用显示窗口操作
    public void InitMotoUnionIns(string handleName)
    {
        // The UnityPlayer class and its current activity are kept in fields and reused by every
        // later call.
        mMotoJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        mMotoJavaObject = mMotoJavaClass.GetStatic<AndroidJavaObject>("currentActivity");

        // Passes the caller's GameObject name to the activity's setHandleName method.
        mMotoJavaObject.Call("setHandleName", handleName);
    }

    //显示警告框
    public void ShowDialog(string title, string msg, string functionback, string sure, string cancel, string result)
    {
        mMotoJavaObject.Call("showDialog", title, msg, functionback, sure, cancel, result);
    }
    //公共窗口
    public void ShowDialog(string title, string msg, string sure)
    {
        // This three-argument overload calls the same Java method name with only title, message
        // and button label.
        mMotoJavaObject.Call("showDialog", title, msg, sure);
    }
    //输入控件对话
    public void ShowInputDialog(string title, string msg, string hint, string functionback, string sure, string cancel)
    {
        mMotoJavaObject.Call("showInputDialog", title, msg, hint, functionback, sure, cancel);
    }
    //显示小提示
    public void ShowTips(string tips)
    {
        mMotoJavaObject.Call("ShowTips", tips);
    }
    //更新网络状态
    public void UpdateNetWorkState()
    {
        mMotoJavaObject.Call("UpdateNetWorkState");
    }
    //查看网络状态
    public void GetNetWorkState()
    {
        mMotoJavaObject.Call("GetNetworkState");
    }
    //设置网络状态
    public void SetNetWorkState()
    {
        mMotoJavaObject.Call("SetNetWorkState");
    }
    public void MMIAPPays(string paycode, string userid, string resultfunction, string result)
    {
        //zhi为单机模式
        if (MotoGameManager.Instance.isSingleMode)
        {
            userid = string.Empty;
        }
        mMotoJavaObject.Call("MmIAPPay", paycode, userid, resultfunction, result);
    }

 
}
