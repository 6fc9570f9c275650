using UnityEngine;

public class PasswordChange : MonoBehaviour
{
    public UIInput OldPW;
    public UIInput NewPw;
    public UIInput RePw;
    // Use this for initialization
    void Start()
    {

    }

    public void ChangePassword()
    {
        if (!NewPw.text.Equals(RePw.text))
        {
            MotoGameManager.Instance.mMotoJavaManager.ShowTips("两次输入的新密码不一致！");
            return;
        }
        WWWForm form = new WWWForm();
        form.AddField("username", MotoGameManager.Instance.NetPlayerInfo.UserName);
        form.AddField("oldpwd", OldPW.text);
        form.AddField("newpwd", NewPw.text);
        StartCoroutine(PlayerInfoManager.Instance.ChangeInfoAction("editpass", form, this.gameObject, "密码修改成功，请牢记新密码！"));

    }

    // The server took the new password: the requests that follow send it, and the window closes.
    void InfoChanged()
    {
        MotoGameManager.Instance.NetPlayerInfo.UserPassWord = NewPw.text;
        RoomUIManager.Instance.UIBack();
    }

}
