using UnityEngine;

public class FadeEffectManager : MonoBehaviour {

	public Texture2D fadeInTexture;
	public float fadeSpeed = 0.3f;
	private float fadeDir = 1;
	public float alpha = 0;
	public int drawDepth = -1000;
	
	public float wait_time;
	
	
	public bool m_bFadeIn = false;
	public bool m_bFadOut = false;
	public bool m_bStop = false;
	public float tempalpha;
	public bool m_balphainit = false;
	
	void OnGUI()
	{
		// At fadeSpeed 0.3, a full fade between 0 and 1 takes about 3.3 seconds. OnGUI runs for
		// several events a frame; only the repaint advances alpha.
		if (Event.current.type == EventType.Repaint)
			alpha += fadeDir * fadeSpeed *Time.deltaTime;

		StopState();
		
		Color temp = GUI.color;
		temp.a = alpha;
		
		GUI.color = temp;
		GUI.depth  = drawDepth;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeInTexture);
    }
	
	void StopState()
	{
		// While stopped, alpha is pinned at 0.5. The earlier value is saved once and restored when
		// the stop ends.
		if(m_bStop == true)
		{
			if(m_balphainit == false)
			{
				tempalpha = alpha;
				m_balphainit = true;
			}
			alpha = Mathf.Clamp01(0.5f);
			
		}
		else
		{
			if(m_balphainit == true)
			{
				m_balphainit = false;
				alpha = tempalpha;
			}
			alpha = Mathf.Clamp01(alpha);
		}
	}
	
	public void fadeIn()
	{
		fadeDir = 1;
		m_bFadeIn = false;
	}
	
	public void fadeOut()
	{
		
		fadeDir = -1;
		m_bFadOut = false;
	}
	
	// Use this for initialization
	void Start () {
		// Starts fully transparent and fading out.
		alpha = 0f;
		fadeOut();
	}
	
	// Update is called once per frame
	void Update () {
		// Setting a flag requests that direction. The flag is cleared once it has been applied.
		if(m_bFadOut == true)
			fadeOut();
		if(m_bFadeIn == true)
			fadeIn();
	}
}
