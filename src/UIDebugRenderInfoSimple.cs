/*
 * Shows frames per second on the attached dfLabel, averaged over each interval. Frames are counted
 * every Update, and once interval seconds of real time pass, the count divided by the elapsed time
 * is displayed and reset.
 */
using System;
using UnityEngine;

[AddComponentMenu("Bridetec/Debug/Debug Render Info (req. Daikon Forge)")]
public class UIDebugRenderInfoSimple : MonoBehaviour
{
	public float interval = 0.5f;

	private dfLabel info;

	private dfGUIManager view;

	private float lastUpdate;
	private int frameCount;

	// Use this for initialization
	void Start()
	{
		info = this.GetComponent<dfLabel>();
		if (info == null)
		{
			this.enabled = false;
			throw new Exception("No Label component found");
		}
		
		this.info.Text = string.Empty;
	}

	void Update()
	{
		if (this.view == null)
		{
			this.view = this.info.GetManager();
		}

		this.frameCount++;
		// Real time is used, so the counter keeps working while timeScale is 0.
		var delta = Time.realtimeSinceStartup - this.lastUpdate;
		if(delta < interval){
			return;
		}
		this.lastUpdate = Time.realtimeSinceStartup;

		// For example, 30 frames over 0.5 s gives 1 / (0.5 / 30) = 60 fps.
		var fps = 1f/(delta/this.frameCount);
		info.Text = fps.ToString("0") + " fps";
		this.frameCount = 0;
	}
}
