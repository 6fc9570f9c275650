/*
 * Start logs 3 zero-padded as 03 and computes a projected point, and an on-screen button posts a
 * sample form to a local handler and logs the reply or the error.
 */
using UnityEngine;
using System.Collections;

public class Test : MonoBehaviour 
{

	public Transform trans1;
	public Transform trans2;
	private float UseTime;

	void Start () 
	{
		// The projection keeps the part of the vector from this object to trans2 that runs along
		// trans1 to trans2; with trans1 at the origin, trans2 at (10,0,0) and this at (4,0,3), it
		// is (6,0,0) and newPos is (-2,0,3).
		int totalSeconds = 3;
		
		Debug.Log("   totalSeconds:"+string.Format("{0:D2}", totalSeconds));
		
		// 计算摩托车移动的方向  
        Vector3 MovingDir = trans2.position - trans1.position;  
        // 路点指向摩托车的方向  
        Vector3 WayPtDir = trans2.position - this.transform.position;  
        // 投影得到的点一定会在第一个方向上面，所以使用这个方向乘上长度得到最终的点  
        Vector3 ProjectionPos = Vector3.Project(WayPtDir, MovingDir);  
        // 计算第三个点的位置  
        Vector3 newPos = this.transform.position - ProjectionPos;  
	}
	
	
	void Update ()
	{
		
	}
	
	void OnGUI()
	{
		if(GUI.Button(new Rect(50f,50f,100f,100f),"测试"))
		{
			StartCoroutine(TestUrl());
		}
	}
	
	
	IEnumerator TestUrl()
	{
		string url = "http://localhost:60043/Handler.ashx?action=joinnetgame"+"&x="+Random.Range(0,1000);
		WWWForm form = new WWWForm();
			form.AddField("username", "testplayer0001");
			form.AddField("pass", "PASSWORD_PLACEHOLDER");
			form.AddField("gametype", "1");
			form.AddField("propid", "2");
			form.AddField("num", "1");
		WWW getData =new WWW(url,form);
		yield return getData;
		if(getData.error != null)
		{
			Debug.Log(getData.error);
		}else
		{
			Debug.Log(getData.text);
		} 
	}
	
}
