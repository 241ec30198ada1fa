/*
 * Shows an achievement banner. Show fills in the title and gold reward from Global lists indexed
 * by the achievement type, sets IsShow, and slides the background down to 90% of its height in
 * 0.35 s. After a 2.35 s delay it slides back to y 0 over 1.35 s, and the oncomplete callback
 * clears IsShow.
 */
using UnityEngine;

public class AchievedPanelScript : MonoBehaviour {

	public PackedSprite background;
	public SpriteText messageLabel;
	public SpriteText goldAmountLabel;
	
	public bool IsShow { get; private set; }
	
	internal void Show(Global.AchievementTypes achievementType) {
		messageLabel.Text = string.Format("[#ffae00]< {0} >[#ffffff]   {1}",
			Global.achievementTitleList[(int)achievementType], Localize.textAchieved);
		
		goldAmountLabel.Text = string.Format("+ {0}",
			Global.achievementRewardAmountList[(int)achievementType]);
		
		IsShow = true;	
		
		iTween.MoveTo(
			background.gameObject,
			iTween.Hash(
				"y", -(background.height * 0.9f),
				"islocal", true,
				"easetype", iTween.EaseType.linear,
				"time", 0.35f));
		
		// The 2.35 s delay counts from this call, so the panel stays down for 2 s after the 0.35 s
		// slide ends.
		iTween.MoveTo(
			background.gameObject,
			iTween.Hash(
				"y", 0,
				"islocal", true,
				"delay", 2.35f,
				"easetype", iTween.EaseType.linear,
				"oncompletetarget", gameObject,
				"oncomplete", "OnAchievementBoardClosed",
				"time", 1.35f));
	}
	
	private void OnAchievementBoardClosed() {
		IsShow = false;
	}
}
