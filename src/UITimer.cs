using UnityEngine;
using System;

public class UITimer : MonoBehaviour {
    dfLabel m_label;
    float m_time;

	// Use this for initialization
	void Start () {
        m_label = GetComponent<dfLabel>();
        m_time = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
        // Accumulates scaled frame time, so the display stops while Time.timeScale is 0.
        m_time += Time.deltaTime;
        TimeSpan timeSpan = TimeSpan.FromSeconds(m_time);
        m_label.Text = string.Format("{1:D2} : {2:D2} : {3:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds);
	}
}
