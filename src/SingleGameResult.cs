/*
 * Holds references to the single-player result screen's rank slider, score and time labels, mark
 * sprite and next-level object.
 */
using UnityEngine;

public class SingleGameResult : MonoBehaviour
{
    public UISlider RankID;
    public UILabel CurrentMark;
    public UILabel TraniMark;
    public UILabel BestMark;
    public UILabel UsedTime;
    public UISprite GotMark;
    public GameObject NextLevel;

    // Use this for initialization
    void Start()
    {

    }
}
