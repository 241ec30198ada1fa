/*
 * Sets up a test scene by moving testSlider to its midpoint, skipping the base Awake setup.
 */
using System.Collections;
using UnityEngine;

public class PerformanceTestSceneController : SceneController
{
	public UISlider testSlider;
	
	protected override void Awake ()
	{
	}
	
	protected override IEnumerator Start( )
	{
		testSlider.Value = 0.5f;
		
		yield return null;
	}
}
