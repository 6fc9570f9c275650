/*
 * A lazily created singleton that forwards a pay code, a callback name and a result string to the
 * current Android activity's "MmIAPPay" method.
 */
using UnityEngine;

public class MobileMmUnionIns {

    AndroidJavaObject mSxPayUnionCls;

    private static MobileMmUnionIns mSxPaysInstrance = null;

    public static MobileMmUnionIns Instance
    {
        get
        {
            if (mSxPaysInstrance == null)
            {
                mSxPaysInstrance = new MobileMmUnionIns();
            }
            return mSxPaysInstrance;
        }
    }
    #region granularity
    public void MmIAPPayAction(string paycode, string functionback, string result)
    {
        // The using blocks dispose the UnityPlayer class and activity references after each call,
        // so every payment call fetches them again.
        using (AndroidJavaClass jc1 = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (mSxPayUnionCls = jc1.GetStatic<AndroidJavaObject>("currentActivity"))
            { 
                this.mSxPayUnionCls.Call( "MmIAPPay", new object[]
		            {
			            paycode,
                        functionback,
			            result
		            });
            }
           
        }  
    }

	#endregion
}
