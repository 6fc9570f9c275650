/*
 * Switches between two top-up panels by placing the shown one at the origin and the other 900
 * units right, and starts a coin purchase for a chosen ID.
 */
using UnityEngine;

public class StoreCz : MonoBehaviour 
{
	public GameObject CzLeft;
	public GameObject CzRight;
	public int[] CzPrices;
	public int[] CzCoins;
	
	void Start ()
	{
		
	}
	void OnEnable()
	{
		CzLeft.transform.localPosition = Vector3.zero;
		CzRight.transform.localPosition = new Vector3(900,0,0);
	}
	
	void OnDisable()
	{
		CzLeft.transform.localPosition = new Vector3(900,0,0);
		CzRight.transform.localPosition = Vector3.zero;
	}
	
	/// <summary>
	/// id is a 0-based index into CzCoins; the second argument is coins divided by 10 in integer
	/// division, so 55 gives 5.
	/// </summary>
	private void ChouZhiCoins(int id)
	{
		Debug.Log("充值金币：" + CzCoins[id]);
		MotoGameManager.Instance.mMotoJavaManager.ShowBuyCoinsInShop(CzCoins[id],CzCoins[id]/10);
	}
	
	private void ShowLeftCz()
	{
		CzLeft.transform.localPosition = Vector3.zero;
		CzRight.transform.localPosition = new Vector3(900,0,0);
	}
	
	private void ShowRightCz()
	{
		CzLeft.transform.localPosition = new Vector3(900,0,0);
		CzRight.transform.localPosition = Vector3.zero;
	}
}
