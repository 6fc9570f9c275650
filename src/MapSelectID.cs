/*
 * Calls OnSelectMap on the serialized MotoMap with CurrentID when clicked.
 */
using UnityEngine;

public class MapSelectID : MonoBehaviour {

    public int CurrentID;

    [SerializeField]
    private MotoMap m_MotoMap;



	// Use this for initialization
	void Start () {
	
	}
    void OnClick()
    {
        m_MotoMap.OnSelectMap(CurrentID);
    }
	
}
