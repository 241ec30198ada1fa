/*
 * Drives the title screen. Start attaches button handlers, starts the title music and sets the
 * texts and the hidden quit panel, then plays a timed intro: the background pans and grows over
 * seven seconds, the title fades in after two seconds, and the touch prompt and more-game button
 * appear two seconds after that. The about button shows a picture and locks two buttons until it
 * is closed. The start handler fades the scene out and loads SlotScene. The device back button
 * opens the quit panel, whose answers either quit or close it.
 */
using UnityEngine;
using System.Collections;

public class TitleSceneController : SceneController
{
	public Texture2D cameraFadeTexture;
	public GameObject UIs;
	public SpriteText touchToStartText;
	public PackedSprite title;
	public GameObject background;
	public SpriteText versionLabel;
	public UIButton startButton;
	public UIButton leaderBoardButton;
	public UIButton archievementsButton;
	public float waitTime;
	public GameObject askQuitPanel;
	public SpriteText askQuitText;
	public SpriteText yesAnswerLabel;
	public SpriteText noAnswerLabel;
	protected bool isSecondPage;
	protected float remainWaitTime;
	/// <summary>
	/// Java class whose static payWrapper field ButtonMoreGame reads.
	/// </summary>
	public static string AndroidClassName = "com.zenlerix.Watchtower.CustomUnityPlayerActivity"; 
	public UIButton buttonMoreGame;
	
	public UIButton buttonAboutGame;
	
	public GameObject gAboutGamePic;
	
	public UIButton buttonExitAboutGamePic;
	
	public UIButton buttonStatGame;
	
	/// <summary>
	/// Called first in Start, so the handlers are attached before the intro runs.
	/// </summary>
	void InitButtons(){
		
		buttonMoreGame.AddValueChangedDelegate(ButtonMoreGame);
		
		buttonAboutGame.AddValueChangedDelegate(ShowAboutGamePic);
		
		buttonExitAboutGamePic.AddValueChangedDelegate(HideAboutGamePic);
		
		buttonStatGame.AddValueChangedDelegate(OnStartButtonClicked);
	}
	
	void ShowAboutGamePic(IUIObject obj){
		
		Debug.Log("1");
		gAboutGamePic.SetActive(true);
		// Turns off the more-game and about buttons while the picture is shown; HideAboutGamePic
		// turns them back on.
		ButtonDisableAll();
	}
	
	void HideAboutGamePic(IUIObject obj){

		Debug.Log("1");
		Debug.Log("Hid AboutGame pic");
		gAboutGamePic.SetActive(false);
		ButtonEnableAll();
	}
	
	void ButtonEnableAll(){
		buttonMoreGame.enabled = true;
		buttonAboutGame.enabled = true;
	}
		
	void ButtonDisableAll(){
		buttonMoreGame.enabled = false;
		buttonAboutGame.enabled = false;
	}

	
	void ButtonMoreGame(IUIObject obj){
		// Reads the activity's static payWrapper and calls Unity_MoreGame on it; the using blocks
		// dispose both Java handles after the call.
		using (AndroidJavaClass activityClass = new AndroidJavaClass(AndroidClassName))
		{
			using (AndroidJavaObject payWrapper = activityClass.GetStatic<AndroidJavaObject>("payWrapper"))
			{
				payWrapper.Call("Unity_MoreGame");
			}
		}
	}
	
	/// <summary>
	/// Reached only at the end of Start's intro, four seconds in.
	/// </summary>
	void ShowMoreGameButton(){
		buttonMoreGame.gameObject.SetActive(true);
	}

	protected override void Awake()
	{
		base.Awake();
	}
	
	/// <summary>
	/// Unity runs an IEnumerator Start as a coroutine, so the waits below pause only this intro and
	/// not the rest of the game.
	/// </summary>
	protected override IEnumerator Start()
	{
		InitButtons();
		base.Start();
		
		UnloadUnusedAssets();
		
		Global.soundManager.PlayBgm(SoundManager.BgmTypes.TitleMusic);
		
		RelocateAllUIs();
		ReScaleAllUIs();
		
		title.Hide(true);
		versionLabel.Text = "Ver. 0.5";
		touchToStartText.Text = Localize.textTitleTouchToStart;
		iTween.Stop(touchToStartText.gameObject);
		// Loops the prompt's alpha between 0 and 1, ping-pong, every 1.5 seconds; it is hidden
		// right after this and shown when the intro ends.
		iTween.FadeFrom(touchToStartText.gameObject, iTween.Hash("alpha", 1, "amount", 0, "looptype", iTween.LoopType.pingPong, "time", 1.5f));
		touchToStartText.Hide(true);
		
		remainWaitTime = waitTime;
		
		askQuitPanel.SetActiveRecursively(false);
		askQuitText.Text = Localize.textTitleAskQuit;
		yesAnswerLabel.Text = Localize.textAlertYes;
		noAnswerLabel.Text = Localize.textAlertNo;
		
		// Started without yield, so the fade runs at the same time as the background motion below.
		StartCoroutine(FadeInScene());
		
		// The background starts at scale 0.95 and 100 units to the right, then over 7 seconds
		// moves back by 100 to its starting spot and scales x and y to 1; z stays 0.95 because
		// only x and y are given.
		background.transform.localScale = new Vector3(0.95f, 0.95f, 0.95f);
		background.transform.localPosition += new Vector3(100, 0, 0);
		iTween.Stop (background);
		iTween.MoveBy (background, iTween.Hash ("x", -100, "islocal", true, "easetype", iTween.EaseType.easeInOutSine, "time", 7));
		iTween.ScaleTo (background, iTween.Hash ("x", 1, "y", 1, "easetype", iTween.EaseType.easeInOutSine, "time", 7));

		yield return new WaitForSeconds(2.0f);
		
		title.Hide(false);
		iTween.Stop(title.gameObject);
		iTween.FadeFrom(title.gameObject, iTween.Hash("alpha", 1, "amount", 0, "easetype", iTween.EaseType.easeInOutSine, "time", 3));
		// The title rises 15 units over 2 seconds while it fades in over 3.
		iTween.MoveBy(title.gameObject, iTween.Hash("y", 15, "time", 2));

		yield return new WaitForSeconds(2.0f);
		
		touchToStartText.Hide(false);
		
		ShowMoreGameButton();
	}
	
	/// <summary>
	/// Switches the start, leaderboard and achievements buttons together between NORMAL and
	/// DISABLED.
	/// </summary>
	private void EnableAllButtons(bool enable)
	{
		if (enable)
		{
			startButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			leaderBoardButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			archievementsButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		}
		else
		{
			startButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			leaderBoardButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			archievementsButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}
	}
	
	public void OnStartButtonClicked(IUIObject obj)
	{
		print ("Now Starts");
		Global.soundManager.PlayFxSound(Global.soundManager.buttonCompleted);


		StartCoroutine(ToSlotScene());
	}
	
	IEnumerator ToSlotScene()
	{
		// Yielding the nested coroutine holds the scene load until the fade-out has finished.
		yield return StartCoroutine(FadeOutScene());
		
		Application.LoadLevel("SlotScene");
	}


	public override void OnDeviceBackButtonClicked()
	{
		askQuitPanel.SetActiveRecursively(true);
	}
	
	public void OnQuitYesButtonClicked()
	{
		// Game time is frozen before the quit request; Application.Quit is ignored in the editor,
		// so the scene stays paused there.
		Time.timeScale = 0;
		Application.Quit();
	}
	
	public void OnQuitNoButtonClicked()
	{
		askQuitPanel.SetActiveRecursively(false);
		// Restores game time to normal speed, a scale of 1.
		Time.timeScale = 1;
	}
	
}
