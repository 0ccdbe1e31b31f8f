using UnityEngine;

public class HUDFPS : MonoBehaviour
{
	public float updateInterval = 0.5F;
	
	private float accum   = 0; // FPS accumulated over the interval
	private int   frames  = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	private UILabel label;
	
	void Start()
	{
		label = GetComponent<UILabel>();
		timeleft = updateInterval;  
	}
	
	void Update()
	{
		timeleft -= Time.deltaTime;
		// Each frame adds its rate scaled by time scale, e.g. deltaTime 0.02 at timeScale 1 adds
		// 50; the label shows the mean over the interval.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
		
		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0 )
		{
			// display two fractional digits (f2 format)
			float fps = accum/frames;
			string format = System.String.Format("{0:F2} FPS",fps);
			label.text = format;
			
			if(fps < 10)
				label.material.color = Color.red;
			else if(fps < 30)
				label.material.color = Color.yellow;
			else
				label.material.color = Color.green;
			
			timeleft = updateInterval;
			accum = 0.0F;
			frames = 0;
		}
	}
}
