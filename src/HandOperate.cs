/*
 * Steers the bike with an on-screen button when gravity steering is off. While pressed, each frame
 * moves BikeController.Horizontal toward -1 for the left hand or +1 for the right by AddRateValue
 * per second. OnPress is ignored in gravity mode.
 */
using UnityEngine;

public class HandOperate : MonoBehaviour
{

		public bool IsLeftHand = false;
		private bool pressing = false;
		private MotoGameManager m_GameManager = null;
		private BikeController m_BikeControl = null;
		public float AddRateValue = 4.0f;
		public float ReduceRateValue = 1.5f;

		// Use this for initialization
		void Start ()
		{
				m_GameManager = MotoGameManager.Instance;
				m_BikeControl = m_GameManager.Player.GetComponent<BikeController> ();
		}
	
		// Update is called once per frame
		void Update ()
		{
				if (!m_GameManager.IsGravityType) {
						if (pressing) {
								if (IsLeftHand) {
										if (m_BikeControl.Horizontal > -1) {
												m_BikeControl.Horizontal -= Time.deltaTime * AddRateValue;
												Debug.Log ("  m_BikeControl.Horizontal;" + m_BikeControl.Horizontal);
										}
								} else {
										if (m_BikeControl.Horizontal < 1) {
												m_BikeControl.Horizontal += Time.deltaTime * AddRateValue;
												Debug.Log ("  m_BikeControl.Horizontal;" + m_BikeControl.Horizontal);
										}
								}
						} else {
								// Eases back toward 0 when released. At 60 fps, t is 1.5/60 =
								// 0.025, so each frame removes 2.5% of the remaining value.
								m_BikeControl.Horizontal = Mathf.Lerp (m_BikeControl.Horizontal, 0, Time.deltaTime * ReduceRateValue);
						}
				}
		}

		public void OnPress (bool pressed)
		{
				if (!m_GameManager.IsGravityType) {
						pressing = pressed;
				}
		}

}
