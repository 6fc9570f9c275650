/*
 * A timed mine that counts DestroyTime down every frame and removes itself once the value reaches
 * zero. It is removed sooner if a collider carrying AIController or BikeController enters its
 * trigger. In that case it sets the racer's HitTime, spawns an explosion that lasts 1.5 seconds,
 * and plays a sound when sounds are on.
 */
using UnityEngine;

public class LandMine : MonoBehaviour {
    public float DestroyTime;//地雷的存在时间
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (DestroyTime>0)
        {
            DestroyTime -= Time.deltaTime;
        }
        // A DestroyTime of zero or less at spawn removes the mine on its first Update.
        if (DestroyTime<=0)
        {
            Destroy(gameObject);
        }
	}

    void OnTriggerEnter(Collider other)
    {
        
        // AIController is checked first, so an object with both components counts as AI. Any other
        // collider leaves the mine in place.
        AIController ad = other.gameObject.GetComponent<AIController>();
        BikeController bc = other.gameObject.GetComponent<BikeController>();
        bool hit = false;
        if (ad != null)
        {
            Debug.Log("地雷撞到AI了！！！！！！");
            ad.HitTime = 0.1f;
            hit = true;
        }
        else if (bc != null)
        {
            Debug.Log("地雷撞到玩家了！！！！！！");
            bc.HitTime = 0.1f;
            hit = true;

            if(MotoGameManager.Instance.IsVibrate)
                Handheld.Vibrate();
        }

        if (hit)
        {
            GameObject obj = Instantiate(MotoGameManager.Instance.Pre_Boom) as GameObject;
            obj.transform.position = this.transform.position;
            Destroy(obj, 1.5f);
           
            // The sound plays only when the explosion prefab has an AudioSource and all sounds are
            // switched on. The vibration above depends on its own setting.
            if (obj.audio != null && MotoGameManager.Instance.mGameAudioControler.IsAllSoundsOn)
            {
                AudioClip ac = Resources.Load("Audios/LandMineExplosion") as AudioClip;
                obj.audio.clip = ac;
                obj.audio.Play();
            }
        
            Destroy(this.gameObject);
        }
    }
}
