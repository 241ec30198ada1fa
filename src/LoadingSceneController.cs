/*
 * Sets up the game's first real scene: it makes the managers object if none exists yet, parses the
 * stage text into Global.chapterInfoList, copies saved totals, flags and settings from PlayerPrefs
 * into Global, waits one frame and loads IntroScene. The parser is line-based: each stage attaches
 * to the latest chapter line, and each wave, round or range line attaches to the latest stage
 * line.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// LoadingScene: the start of the game after InitializeScene. It makes the managers object (the
/// SoundManager, kept across scenes), loads the stage data and the saved totals, settings and
/// achievement flags into Global, then goes on to IntroScene.
/// </summary>
public class LoadingSceneController : SceneController {
	protected override IEnumerator Start() {
		// The managers object is made only while Global.soundManager is null, so coming back to
		// this scene does not add a second one.
		if (Global.soundManager == null) {
			GameObject managers = (GameObject)Instantiate(Resources.Load("Managers"));
			DontDestroyOnLoad(managers);
			Global.soundManager = managers.GetComponent<SoundManager>();
		}

		Global.chapterInfoList = LoadChapterInfoList(((TextAsset)Resources.Load("StageData")).text);
		LoadSavedValues();

		yield return null;
		Application.LoadLevel("IntroScene");
	}

	public static void LoadSavedValues() {
		Global.totalGoldBarCount = PlayerPrefs.GetInt("total_gold_bar_count", 0);
		Global.totalKillsCount = PlayerPrefs.GetInt("total_kills_count", 0);
		Global.totalHeadShotCount = PlayerPrefs.GetInt("total_head_shot_count", 0);
		for (int i = 0; i < 2; i++) {
			// Indexes are padded to two digits, so i = 1 reads "total_trap_kills_count_01" and
			// "total_support_01_call_count"; a missing key reads as 0.
			Global.totalTrapKillsCounts[i] = PlayerPrefs.GetInt("total_trap_kills_count_" + string.Format("{0:D2}", i), 0);
			Global.totalSupportCallCounts[i] = PlayerPrefs.GetInt("total_support_" + string.Format("{0:D2}", i) + "_call_count", 0);
		}
		for (int i = 0; i < Global.isAchieved.Length; i++) {
			// Only a stored 1 counts as achieved; 0, a missing key or any other number is false.
			Global.isAchieved[i] = PlayerPrefs.GetInt("is_achieved_" + string.Format("{0:D2}", i), 0) == 1;
		}
		Global.survivalModeUnLocked = PlayerPrefs.GetInt("survival_mode_unlocked", 0) == 1;
		Global.LoadBgmVolume();
		Global.LoadFxVolume();
		Global.LoadVibrate();
	}

	/// <summary>
	/// Reads the stage data: a "chapter TITLE" line starts a chapter, "stage TYPE DIFFICULTY BARRELS
	/// STEP TITLE" a stage, and "wave", "round" and "range" lines add to the last stage.
	/// </summary>
	public static List<ChapterInfo> LoadChapterInfoList(string text) {
		List<ChapterInfo> chapters = new List<ChapterInfo>();
		StageInfo stage = null;
		foreach (string rawLine in text.Split('\n')) {
			string line = rawLine.Trim();
			// Trim also strips the carriage return of CRLF text, so such lines still match the
			// keywords.
			if (line.Length == 0 || line.StartsWith("#")) {
				continue;
			}
			string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			// A line whose first word is none of these cases is skipped silently.
			switch (words[0]) {
				case "chapter":
					// Substring(8) drops "chapter " and keeps the rest of the raw line, so spacing
					// inside the title survives.
					chapters.Add(new ChapterInfo { title = line.Substring(8).Trim(), stageInfoList = new List<StageInfo>() });
					break;
				case "stage":
					stage = new StageInfo {
						stageType = (Global.StageTypes)Enum.Parse(typeof(Global.StageTypes), words[1]),
						stageDifficultyType = (Global.DifficultyTypes)Enum.Parse(typeof(Global.DifficultyTypes), words[2]),
						barrelCount = int.Parse(words[3]),
						defenseLineStep = int.Parse(words[4]),
						title = string.Join(" ", words, 5, words.Length - 5)
					};
					chapters[chapters.Count - 1].stageInfoList.Add(stage);
					break;
				case "wave":
					// These lines go to the latest stage even after a new chapter line, since
					// stage is not reset there.
					stage.waveInfoList.Add(new WaveInfo {
						unitType = (Global.UnitTypes)Enum.Parse(typeof(Global.UnitTypes), words[1]),
						unitLevel = int.Parse(words[2]),
						unitCount = int.Parse(words[3])
					});
					break;
				case "round":
					TrapShootingRoundInfo round = new TrapShootingRoundInfo {
						numberOfTimes = int.Parse(words[1]),
						targetCountAtOnce = int.Parse(words[2]),
						interval = float.Parse(words[3], System.Globalization.CultureInfo.InvariantCulture)
					};
					// Every word after the interval is one nominee clay type, kept in order;
					// repeats stay in the list.
					for (int i = 4; i < words.Length; i++) {
						round.nomineeTargetTypeList.Add((Global.FlyingTargetTypes)Enum.Parse(typeof(Global.FlyingTargetTypes), words[i]));
					}
					stage.trapShootingRoundInfoList.Add(round);
					break;
				case "range":
					stage.shootingRangeRoundInfoList.Add(new ShootingRangeRoundInfo {
						totalTargetCount = int.Parse(words[1]),
						bonusTargetCount = int.Parse(words[2]),
						dangerTargetCount = int.Parse(words[3])
					});
					break;
			}
		}
		return chapters;
	}
}
