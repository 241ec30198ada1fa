/*
 * Drives the battle scene's stage states as coroutines and turns touches into aim movement.
 * ReadyState fades in the play view and picks the next state from the stage type, save slot, stage
 * position and a stored tutorial flag. It then hands that state's name to NextState; the trap
 * shooting, shooting range and tutorial states end the same way, in Score or Battle. The state
 * field is shared with other code: BoobyTrapState waits for it to change, and the polling loops
 * stop when it does. FixedUpdate runs alongside every state, applying queued material colours and
 * timing out the hit sign, and in the four shooting states it tracks touches per finger through
 * parallel arrays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class BattleSceneController : SceneController
{
    /// <summary>
    /// Runs once when play starts: shows the play panel, readies the hero, chooses the follow-up
    /// state and starts it by name. The choice is stored in the state field before NextState is
    /// called, so code that polls that field sees the new value.
    /// </summary>
    protected IEnumerator ReadyState()
    {
        iTween.FadeTo(panelFilter.gameObject, iTween.Hash("alpha", 0, "easetype", iTween.EaseType.linear, "time", 1.0f));

        ShowPlayPanel(true);
        heroController.Ready();

        // The 1.2 second wait covers the 1 second filter fade with a margin; deactivating the
        // filter sooner would cut the fade short.
        yield return new WaitForSeconds(1.2f);

        panelFilter.gameObject.SetActiveRecursively(false);

        // Stage type is checked before slot and tutorial rules, so trap shooting and shooting
        // range stages never enter the tutorial or the plain battle.
        if (Global.currentStageInfo.stageType == Global.StageTypes.TrapShooting)
        {
            state = States.TrapShooting;
        }
        else if (Global.currentStageInfo.stageType == Global.StageTypes.ShootingRange)
        {
            state = States.ShootingRange;
        }
        else
        {
            // Slot 1 always goes straight to battle with the gift button hidden, even on the first
            // stage with the tutorial flag unset.
            if (Global.currentSlotIdx == 1)
            {
                state = States.Battle;
                giftButton.Hide(true);
            }
            else if (Global.currentChapterIdxs[Global.currentSlotIdx] == 0 && Global.currentStageIdxs[Global.currentSlotIdx] == 0 && 
                (Global.currentDifficultyTypes[Global.currentSlotIdx] == Global.DifficultyTypes.None || Global.currentDifficultyTypes[Global.currentSlotIdx] == Global.DifficultyTypes.Normal) &&
                PlayerPrefs.GetInt("is_tutorial_played", 0) == 0)
            {
                // The tutorial runs only on chapter 0, stage 0, at difficulty None or Normal,
                // while the stored is_tutorial_played value is still 0. BattleTutorialState sets
                // that value to 1 near its end, so a finished tutorial is not chosen again.
                state = States.BattleTutorial;
                giftButton.Hide(true);
            }
            else
            {
                state = States.Battle;
            }
        }

        // Clears the aim counters for every touch slot so no leftover counts carry into the new
        // state.
        for(int idx = 0; idx < MaxTouchInputCount; idx++)
        {
            aimMoveCounts[idx] = 0;
        }

        trapPanel.SetActiveRecursively(false);
        pausePanel.SetActiveRecursively(false);

        heroController.StartPlay();

        // One frame passes after StartPlay before the next state coroutine is started.
        yield return null;

        NextState(state.ToString());
    }

    /// <summary>
    /// Trap placement phase. The gun camera is off while the trap panel is shown, and the loop only
    /// adds elapsed time to currentPlayTime. It exits once other code sets state to something other
    /// than BoobyTrap, and that new value is the state started at the end.
    /// </summary>
    protected IEnumerator BoobyTrapState()
    {
        gunCamera.enabled = false;

        trapPanel.SetActiveRecursively(true);
        leftTrapPanel.SetActiveRecursively(false);
        trapCompleteButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);

        Global.soundManager.PlayBgm(SoundManager.BgmTypes.TrapMusic);

        // Stopping the arrow's running tween first keeps repeated entries from stacking ping-pong
        // moves; the arrow then bobs 0.5 units down and back each second.
        iTween.Stop(enemyFlowArrow);
        iTween.MoveBy(enemyFlowArrow, iTween.Hash("y", -0.5f, "islocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong, "time", 1));
        while (state == States.BoobyTrap)
        {
            currentPlayTime += Time.deltaTime;

            yield return null;
        }

        // The hero is turned to lookAroundStartAngle only for slot 0 on chapter 0 stage 0.
        if (Global.currentSlotIdx == 0 && Global.currentChapterIdxs[Global.currentSlotIdx] == 0 && Global.currentStageIdxs[Global.currentSlotIdx] == 0)
        {
            heroController.transform.rotation = Quaternion.Euler(lookAroundStartAngle);
        }

        fieldGrid.SetActiveRecursively(false);
        leftTrapNewPanel.SetActiveRecursively(false);

        // Each side panel slides to local x 20, y 20 or y -20 over one second; stopping its
        // earlier tween first keeps an older move from fighting the new one.
        iTween.Stop(rightTrapPanel);
        iTween.MoveTo(rightTrapPanel, iTween.Hash("x", 20, "islocal", true, "easetype", iTween.EaseType.linear, "time", 1f));
        iTween.Stop(topTrapPanel);
        iTween.MoveTo(topTrapPanel, iTween.Hash("y", 20, "islocal", true, "easetype", iTween.EaseType.linear, "time", 1f));
        iTween.Stop(bottomTrapPanel);
        iTween.MoveTo(bottomTrapPanel, iTween.Hash("y", -20, "islocal", true, "easetype", iTween.EaseType.linear, "time", 1f));

        // The main camera tweens over one second to the gun camera's local position and zero
        // rotation, but gunCamera is enabled at once, so both cameras are active during the tween.
        iTween.MoveTo(mainCamera.gameObject, iTween.Hash("position", gunCameraTransform.localPosition, "islocal", true, "easetype", iTween.EaseType.linear, "time", 1f));
        iTween.RotateTo(mainCamera.gameObject, iTween.Hash("rotation", Vector3.zero, "islocal", true, "easetype", iTween.EaseType.linear, "time", 1f));
        gunCamera.enabled = true;

        NextState(state.ToString());
    }

    /// <summary>
    /// Runs on the physics step for the whole scene. Inside FixedUpdate, Unity's Time.deltaTime
    /// returns the fixed step, so the hit sign countdown advances by that amount per call.
    /// </summary>
    private void FixedUpdate()
    {
        // A colour change is queued by setting the target colours and this flag. Here it is
        // applied once and the flag is cleared, so the materials are written only while a change
        // is pending.
        if (isMaterialColorChanged)
        {
            unitMaterial.color = toUnitColor;
            eliteUnitMaterial.color = toUnitColor;

            foreach (Material mtrl in battleStageBackgroundMaterials)
            {
                mtrl.color = toBackgroundColor;
            }

            isMaterialColorChanged = false;
        }

        // The countdown runs only while positive, and the panel is hidden on the step where it
        // crosses zero. For example, 0.05 left with a 0.02 step goes 0.03, 0.01, -0.01 and hides
        // the panel on the third call.
        if (remainHitSignShowTime > 0)
        {
            remainHitSignShowTime -= Time.deltaTime;

            if (remainHitSignShowTime <= 0)
            {
                baseHitSignPanel.SetActiveRecursively(false);
            }
        }

        // Touches are tracked only in these four states; in any other state the per-finger arrays
        // keep their last values.
        if (state == States.Battle || state == States.BattleTutorial || state == States.TrapShooting || state == States.ShootingRange)
        {
            // isToucheds is rebuilt every step: it is cleared here, set for each finger Unity
            // reports, and any slot left false is reset in the final loop.
            for (int idx = 0; idx < MaxTouchInputCount; idx++)
            {
                isToucheds[idx] = false;
            }

            if (Input.touchCount > 0)
            {
                foreach (Touch touch in Input.touches)
                {
                    // fingerId indexes the per-finger arrays directly, so it must be below their
                    // length.
                    isToucheds[touch.fingerId] = true;
                    // A new touch is classed by where it starts: left of aimPointSwipeAreaX it
                    // aims, anywhere else it is Others. Vector2.zero in lastTouchedPositions means
                    // no previous position, so a finger at exactly (0,0) reads as unset.
                    if (touch.phase == TouchPhase.Began)
                    {
                        if (touch.position.x < aimPointSwipeAreaX)
                        {
                            touchedTypes[touch.fingerId] = TouchTypes.Aiming;
                        }
                        else
                        {
                            touchedTypes[touch.fingerId] = TouchTypes.Others;
                        }

                        lastTouchedPositions[touch.fingerId] = Vector2.zero;
                        touchedCounts[touch.fingerId]++;
                    }
                    else if (touch.phase == TouchPhase.Moved)
                    {
                        // Aiming moves are gated. The first Moved only records the position, and
                        // the aim moves only once touchedCounts exceeds 3 and the finger is still
                        // left of the swipe line. Trace: Began sets the count to 1, Moved events
                        // raise it to 2, 3 and 4, and the fourth Moved is the first to move the
                        // aim.
                        if (touchedTypes[touch.fingerId] == TouchTypes.Aiming)
                        {
                            if (lastTouchedPositions[touch.fingerId].x == 0 && lastTouchedPositions[touch.fingerId].y == 0)
                            {
                                lastTouchedPositions[touch.fingerId] = touch.position;
                            }
                            else
                            {
                                if (touch.position.x < aimPointSwipeAreaX && touchedCounts[touch.fingerId] > 3)
                                {
                                    // The on-screen delta is scaled by ppiRateApplyValue. The bool
                                    // passed to MoveAimPoint is true when the step was longer than
                                    // swipeSpeedClassifyPixelDistanceApplyValue pixels.
                                    if (Vector2.Distance(touch.position, lastTouchedPositions[touch.fingerId]) > swipeSpeedClassifyPixelDistanceApplyValue)
                                    {
                                        heroController.MoveAimPoint((touch.position - lastTouchedPositions[touch.fingerId]) * ppiRateApplyValue, true);
                                    }
                                    else
                                    {
                                        heroController.MoveAimPoint((touch.position - lastTouchedPositions[touch.fingerId]) * ppiRateApplyValue, false);
                                    }
                                }
                                // The last position advances even when the aim does not move, so
                                // each delta is measured from the previous event only.
                                lastTouchedPositions[touch.fingerId] = touch.position;
                            }

                            touchedCounts[touch.fingerId]++;
                        }
                        else
                        {
                            // A finger that began outside the aim area becomes an aiming touch
                            // once it moves into it, with its count reset to 0. It then meets the
                            // same gate: the first Moved records the position, and the fifth Moved
                            // after the switch is the first to move the aim.
                            if (touch.position.x < aimPointSwipeAreaX)
                            {
                                touchedTypes[touch.fingerId] = TouchTypes.Aiming;
                                lastTouchedPositions[touch.fingerId] = Vector2.zero;
                                touchedCounts[touch.fingerId] = 0;
                            }
                        }
                    }
                    else if (touch.phase == TouchPhase.Stationary)
                    {
                        // Stationary touches use the same delta and speed test as Moved, but with
                        // no count gate and no aim area check, and they leave touchedCounts
                        // unchanged.
                        if (touchedTypes[touch.fingerId] == TouchTypes.Aiming)
                        {
                            if (lastTouchedPositions[touch.fingerId].x == 0 && lastTouchedPositions[touch.fingerId].y == 0)
                            {
                                lastTouchedPositions[touch.fingerId] = touch.position;
                            }
                            else
                            {
                                if (Vector2.Distance(touch.position, lastTouchedPositions[touch.fingerId]) > swipeSpeedClassifyPixelDistanceApplyValue)
                                {
                                    heroController.MoveAimPoint((touch.position - lastTouchedPositions[touch.fingerId]) * ppiRateApplyValue, true);
                                }
                                else
                                {
                                    heroController.MoveAimPoint((touch.position - lastTouchedPositions[touch.fingerId]) * ppiRateApplyValue, false);
                                }
                                lastTouchedPositions[touch.fingerId] = touch.position;
                            }
                        }
                        else
                        {
                            if (touch.position.x < aimPointSwipeAreaX)
                            {
                                touchedTypes[touch.fingerId] = TouchTypes.Aiming;
                                lastTouchedPositions[touch.fingerId] = Vector2.zero;
                                touchedCounts[touch.fingerId] = 0;
                            }
                        }
                    }
                    else
                    {
                        // Any other phase, such as Ended or Canceled, clears the finger's data and
                        // marks it untouched, so the final loop resets it as well.
                        touchedTypes[touch.fingerId] = TouchTypes.Others;
                        lastTouchedPositions[touch.fingerId] = Vector2.zero;
                        touchedCounts[touch.fingerId] = 0;
                        isToucheds[touch.fingerId] = false;
                    }
                }
            }

            // Any slot not marked this step is reset, so a finger missing from Input.touches
            // starts fresh the next time it appears.
            for (int idx = 0; idx < MaxTouchInputCount; idx++)
            {
                if (!isToucheds[idx])
                {
                    touchedTypes[idx] = TouchTypes.Others;
                    lastTouchedPositions[idx] = Vector2.zero;
                    touchedCounts[idx] = 0;
                }
            }
        }
    }

    /// <summary>
    /// Clay target mode. Each round shows the ready text and waits 2 seconds, then fires its shots
    /// one after another without waiting for earlier targets to clear. After the last round it
    /// checks once a second until no flying targets remain or state changes, then moves to Score.
    /// </summary>
    protected IEnumerator TrapShootingState()
    {
        trapPanel.SetActiveRecursively(false);
        pausePanel.SetActiveRecursively(false);

        Global.soundManager.PlayBgm(SoundManager.BgmTypes.BattleMusic);

        remainClayShotTime = 5.0f;

        bool isLeftFirst = false;
        bool isHighShooter = false;
        List<TrapShootingRoundInfo> roundInfoList = Global.currentStageInfo.trapShootingRoundInfoList;
        for (int roundIdx = 0; roundIdx < roundInfoList.Count; roundIdx++)
        {
            TrapShootingRoundInfo roundInfo = roundInfoList[roundIdx];

            readyText.Hide(false);
            readyText.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            iTween.FadeFrom(readyText.gameObject, iTween.Hash("alpha", 1, "amount", 0, "time", 0.7f));
            // After ComboWaitTime the ready text grows to double size and fades out; the 2 second
            // wait below makes the shots start only after this intro.
            iTween.ScaleTo(readyText.gameObject, iTween.Hash("x", 2.0f, "y", 2.0f, "delay", ComboWaitTime, "time", 1.0f));
            iTween.FadeTo(readyText.gameObject, iTween.Hash("alpha", 0, "delay", ComboWaitTime, "time", 0.5f));
            yield return new WaitForSeconds(2.0f);

            List<Global.FlyingTargetTypes> nomineeTargetTypeList = new List<Global.FlyingTargetTypes>(roundInfo.nomineeTargetTypeList);
            for(int shotIdx = 0; shotIdx < roundInfo.numberOfTimes; shotIdx++)
            {
                // Each shot draws one type and removes it from this play's copy of the nominee list,
                // so types are not repeated within a round. numberOfTimes must not exceed the list
                // length. The stage info keeps its list for every later play.
                int randomIdx = UnityEngine.Random.Range(0, nomineeTargetTypeList.Count);
                Global.FlyingTargetTypes targetType = nomineeTargetTypeList[randomIdx];
                nomineeTargetTypeList.RemoveAt(randomIdx);
                Debug.Log(targetType);

                // Integer Random.Range excludes its maximum, so Range(0, 2) gives 0 or 1 and each
                // side is picked half the time. In each shooter pair, index 0 is the high shooter
                // and index 1 the low one.
                isLeftFirst = UnityEngine.Random.Range(0, 2) > 0;
                if (isLeftFirst)
                {
                    isHighShooter = UnityEngine.Random.Range(0, 2) > 0;
                    // Launch vectors come from integer ranges. High left shots get x in -30..-26
                    // and y in 15..29, and low ones get x in -35..-31 and y 20; right-side shots
                    // use the same x values but y in -30..-16 or -20.
                    leftFlyingTargetShooters[isHighShooter ? 0 : 1].Shot(targetType, new Vector3(isHighShooter ? UnityEngine.Random.Range(-30, -25) : UnityEngine.Random.Range(-35, -30), (isHighShooter ? UnityEngine.Random.Range(15, 30) : 20), 0));
                    Global.soundManager.PlayFxSound(Global.soundManager.clayShotSound);

                    // When targetCountAtOnce is above 1, a second clay of the same type follows
                    // from the opposite side after roundInfo.interval; larger counts still launch
                    // only two.
                    if (roundInfo.targetCountAtOnce > 1)
                    {
                        yield return new WaitForSeconds(roundInfo.interval);

                        isHighShooter = UnityEngine.Random.Range(0, 2) > 0;
                        rightFlyingTargetShooters[isHighShooter ? 0 : 1].Shot(targetType, new Vector3(isHighShooter ? UnityEngine.Random.Range(-30, -25) : UnityEngine.Random.Range(-35, -30), (isHighShooter ? UnityEngine.Random.Range(-30, -15) : -20), 0));
                        Global.soundManager.PlayFxSound(Global.soundManager.clayShotSound);
                    }
                }
                else
                {
                    isHighShooter = UnityEngine.Random.Range(0, 2) > 0;
                    rightFlyingTargetShooters[isHighShooter ? 0 : 1].Shot(targetType, new Vector3(isHighShooter ? UnityEngine.Random.Range(-30, -25) : UnityEngine.Random.Range(-35, -30), (isHighShooter ? UnityEngine.Random.Range(-30, -15) : -20), 0));
                    Global.soundManager.PlayFxSound(Global.soundManager.clayShotSound);

                    if (roundInfo.targetCountAtOnce > 1)
                    {
                        yield return new WaitForSeconds(roundInfo.interval);

                        isHighShooter = UnityEngine.Random.Range(0, 2) > 0;
                        leftFlyingTargetShooters[isHighShooter ? 0 : 1].Shot(targetType, new Vector3(isHighShooter ? UnityEngine.Random.Range(-30, -25) : UnityEngine.Random.Range(-35, -30), (isHighShooter ? UnityEngine.Random.Range(15, 30) : 20), 0));
                        Global.soundManager.PlayFxSound(Global.soundManager.clayShotSound);
                    }
                }

                // Every shot, single or paired, is followed by a 2 second gap before the next
                // draw.
                yield return new WaitForSeconds(2.0f);
            }
        }

        // The loop ends when state leaves TrapShooting or when the flying target list is empty;
        // either way Score follows.
        while (state == States.TrapShooting)
        {
            yield return new WaitForSeconds(1.0f);

            if (Global.flyingTargetControllerList.Count <= 0)
            {
                break;
            }
        }

        state = States.Score;
        NextState(state.ToString());
    }

    /// <summary>
    /// Target board mode. Each round deploys its boards with shooting blocked, shows the ready
    /// text, then allows shooting and starts every listed board moving. It then checks once a
    /// second until the board list is empty or state changes, and after the last round it moves to
    /// Score.
    /// </summary>
    protected IEnumerator ShootingRangeState()
    {
        trapPanel.SetActiveRecursively(false);
        pausePanel.SetActiveRecursively(false);

        Global.soundManager.PlayBgm(SoundManager.BgmTypes.BattleMusic);

        List<ShootingRangeRoundInfo> roundInfoList = Global.currentStageInfo.shootingRangeRoundInfoList;
        for (int roundIdx = 0; roundIdx < roundInfoList.Count; roundIdx++)
        {
            dontShoot = true;

            ShootingRangeRoundInfo roundInfo = roundInfoList[roundIdx];

            // Board types are listed bonus first, then danger, then normal boards to fill
            // totalTargetCount. For example, total 10 with bonus 2 and danger 3 gives 2 bonus, 3
            // danger and 5 normal. If bonus plus danger reaches the total, no normal boards are
            // added.
            List<Global.TargetBoardTypes> targetTypeList = new List<Global.TargetBoardTypes>();
            for(int cnt = 0; cnt < roundInfo.bonusTargetCount; cnt++)
            {
                targetTypeList.Add(Global.TargetBoardTypes.Bonus);
            }
            for (int cnt = 0; cnt < roundInfo.dangerTargetCount; cnt++)
            {
                targetTypeList.Add(Global.TargetBoardTypes.Danger);
            }
            for (int cnt = 0; cnt < (roundInfo.totalTargetCount - roundInfo.bonusTargetCount - roundInfo.dangerTargetCount); cnt++)
            {
                targetTypeList.Add(Global.TargetBoardTypes.Normal);
            }

            for (int idx = 0; idx < targetTypeList.Count; idx++)
            {
                int rowIdx = UnityEngine.Random.Range(0, ShootingRangeLineCount);
                int colIdx = UnityEngine.Random.Range(0, targetBoardLine00AppearPoints.Length);
                Vector3 appearPosition = Vector3.zero;
                switch(rowIdx)
                {
                    case 0: appearPosition = targetBoardLine00AppearPoints[colIdx].position; break;
                    case 1: appearPosition = targetBoardLine01AppearPoints[colIdx].position; break;
                    case 2: appearPosition = targetBoardLine02AppearPoints[colIdx].position; break;
                    case 3: appearPosition = targetBoardLine03AppearPoints[colIdx].position; break;
                    case 4: appearPosition = targetBoardLine04AppearPoints[colIdx].position; break;
                    case 5: appearPosition = targetBoardLine05AppearPoints[colIdx].position; break;
                }
                // Every board is pushed 2 units along z from its appear point.
                appearPosition += (new Vector3(0, 0, 2));

                // Range(0, 3) yields 0, 1 or 2, which is cast straight to the action enum.
                Global.TargetBoardActionTypes actionType = (Global.TargetBoardActionTypes)UnityEngine.Random.Range(0, 3);
                float actionTime = 0.0f;
                float moveAmount = 0.0f;
                int loopCount = 0;
                switch(actionType)
                {
                    case Global.TargetBoardActionTypes.OneWay:
                        // OneWay runs 4 to 7 seconds over 10 to 39 units, both from integer
                        // ranges. It moves negative for columns above 2, positive for columns 0
                        // and 1, and either way at column 2.
                        actionTime = UnityEngine.Random.Range(4, 8);
                        moveAmount = UnityEngine.Random.Range(10, 40);
                        loopCount = 0;
                        if (colIdx > 2)
                        {
                            moveAmount *= -1;
                        }
                        else if (colIdx == 2)
                        {
                            moveAmount *= ((UnityEngine.Random.Range(0, 2) > 0) ? 1 : -1);
                        }
                        break;
                    case Global.TargetBoardActionTypes.UpAndDown:
                        actionTime = UnityEngine.Random.Range(3, 10);
                        moveAmount = 0;
                        loopCount = 0;
                        break;
                    // ComeAndGo moves 10 units in a random direction and repeats 3 or 4 times,
                    // with an actionTime of 3 to 5. UpAndDown above has no sideways move and an
                    // actionTime of 3 to 9.
                    case Global.TargetBoardActionTypes.ComeAndGo:
                        actionTime = UnityEngine.Random.Range(3, 6);
                        moveAmount = (10 * ((UnityEngine.Random.Range(0, 2) > 0) ? 1 : -1));
                        loopCount = UnityEngine.Random.Range(3, 5);
                        break;
                }

                DeployTargetBoard(targetTypeList[idx], actionType, moveAmount, actionTime, loopCount, appearPosition, Quaternion.identity);
            }

            readyText.Hide(false);
            readyText.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            iTween.FadeFrom(readyText.gameObject, iTween.Hash("alpha", 1, "amount", 0, "time", 0.7f));
            iTween.ScaleTo(readyText.gameObject, iTween.Hash("x", 2.0f, "y", 2.0f, "delay", ComboWaitTime, "time", 1.0f));
            iTween.FadeTo(readyText.gameObject, iTween.Hash("alpha", 0, "delay", ComboWaitTime, "time", 0.5f));
            yield return new WaitForSeconds(2.0f);

            // Shooting opens only after the boards are placed and the intro has played; dontShoot
            // stays true throughout deployment.
            dontShoot = false;

            // Only boards in targetBoardControllerList at this moment get doMove; this round's
            // boards were all deployed above.
            for (int idx = 0; idx < Global.targetBoardControllerList.Count; idx++)
            {
                Global.targetBoardControllerList[idx].doMove = true;
            }

            // If state leaves ShootingRange this wait ends at once, and any remaining rounds still
            // deploy and run their intros before Score.
            while (state == States.ShootingRange)
            {
                yield return new WaitForSeconds(1.0f);

                if (Global.targetBoardControllerList.Count <= 0)
                {
                    break;
                }
            }
        }

        state = States.Score;
        NextState(state.ToString());

    }

    /// <summary>
    /// Scripted first-stage tutorial. Each step shows a text and an arrow, enables one control,
    /// then waits frame by frame for the player's action, read from global counts and lists. Steps
    /// that freeze play set Time.timeScale to 0 and wait with yield return null, because
    /// WaitForSeconds counts scaled time and would never finish while frozen. Tweens on the text
    /// and arrows pass ignoretimescale so they keep animating.
    /// </summary>
    protected IEnumerator BattleTutorialState()
    {
        // The Tron prefab is loaded from Resources once and kept for later calls.
        if (tronPrefab == null)
        {
            tronPrefab = Resources.Load("Units/Tron");
        }

        tntButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
        reloadButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
        for (int i = 0; i < changeWeaponButtons.Length; i++)
        {
            changeWeaponButtons[i].SetControlState(UIButton.CONTROL_STATE.DISABLED);
        }
        // Gives support slot 1 one extra charge before the support button step, which ends when
        // that count falls to 3 or below. For example, a count of 3 becomes 4 here, and one use
        // brings it back to 3.
        Global.battleSupportAmmoCounts[1]++;
        foreach (UIButton button in supportButtons)
        {
            button.SetControlState(UIButton.CONTROL_STATE.DISABLED);
        }

        foreach (PackedSprite arrow in tutorialArrows)
        {
            arrow.Hide(true);
            iTween.Stop(arrow.gameObject);
            iTween.MoveBy(arrow.gameObject, iTween.Hash("x", -2, "islocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong, "ignoretimescale", true, "time", 0.6f));
        }

        helpBattlePanels[2].SetActiveRecursively(true);

        // A player-side TNT is placed at (-40, 0, 0). Later steps measure distance to
        // Global.tntControllerList[0] and wait for that list to empty.
        Vector3 installPosition = new Vector3(-40, 0, 0);
        DeployTrap(Global.TrapTypes.Tnt, Global.CampTypes.Player, installPosition, Quaternion.identity);

        tutorialText.Hide(false);
        tutorialText.Text = Localize.textTutorialAimAndShotEnemyText;
        iTween.Stop(tutorialText.gameObject);
        // The text appears at full alpha at once, then fades out over 1 second after a 4 second
        // delay. Both tweens ignore time scale so the fade also runs while play is frozen, and
        // later texts repeat this pattern.
        iTween.FadeTo(tutorialText.gameObject, iTween.Hash("alpha", 1, "ignoretimescale", true, "time", 0));
        iTween.FadeTo(tutorialText.gameObject, iTween.Hash("alpha", 0, "ignoretimescale", true, "delay", 4, "time", 1f));
        tutorialArrows[0].Hide(false);
        // Magazine size is looked up by the weapon type and level taken from currentWeaponDetail.
        // Arrow 0 hides as soon as the ammo count drops below that size.
        int widx = (int)Global.currentWeaponDetail;
        int wType = getWeaponTypeFromDetail(widx);
        int wLevel = getWeaponLevelFromDetail(widx);
        // Seven ghouls arrive at random depths between the backward and forward spawn points, each
        // 0 to 49 units right of the left spawn edge at that depth. They come 0.5 to ComboWaitTime
        // seconds apart, and the float Range includes both ends.
        for (int cnt = 0; cnt < 7; cnt++)
        {
            if (Global.remainWeaponAmmoCount < Global.weaponMaxAmmoCountInMagazines[wType, wLevel])
            {
                tutorialArrows[0].Hide(true);
            }

            float randomZPosition = UnityEngine.Random.Range(unitSpawnBackwardPointTransform.position.z, unitSpawnForwardPointTransform.position.z);
            DeployUnit(Global.UnitTypes.Ghoul, 0, Global.CampTypes.Enemy, false,
                new Vector3(UnitSpawnLeftXAtZ(randomZPosition) + (UnityEngine.Random.Range(0, 50)), 0, randomZPosition),
                unitSpawnForwardPointTransform.rotation);
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, ComboWaitTime));
        }

        // Waits until the magazine is empty; every wait loop in turn sets and clears the shared
        // looping field.
        looping = true;
        while (looping)
        {
            yield return null;

            if (Global.remainWeaponAmmoCount < Global.weaponMaxAmmoCountInMagazines[wType, wLevel])
            {
                tutorialArrows[0].Hide(true);
            }

            if (Global.remainWeaponAmmoCount <= 0)
            {
                looping = false;
                break;
            }
        }

        tutorialText.Text = Localize.textTutorialReloadAndShotEnemyText;
        iTween.Stop(tutorialText.gameObject);
        iTween.FadeTo(tutorialText.gameObject, iTween.Hash("alpha", 1, "ignoretimescale", true, "time", 0));
        iTween.FadeTo(tutorialText.gameObject, iTween.Hash("alpha", 0, "ignoretimescale", true, "delay", 4, "time", 1f));
        tutorialArrows[1].Hide(false);
        reloadButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);

        // Reload step: it continues as soon as the ammo count is above zero again.
        looping = true;
        while (looping)
        {
            yield return null;

            if (Global.remainWeaponAmmoCount > 0)
            {
                looping = false;
                break;
            }
        }
        tutorialArrows[1].Hide(true);

        Debug.Log("wait until all enemies dead");
        // Waits until the enemy list is empty, so every ghoul must be killed before the Trons
        // appear.
        looping = true;
        while (looping)
        {
            yield return null;

            if (Global.enemyUnitControllerList.Count <= 0)
            {
                looping = false;
                break;
            }
        }
        Debug.Log("New enemies appeared");
        yield return new WaitForSeconds(0.7f);

        // The Tron's x is the left spawn x at the midpoint depth, while its z is 0. The returned
        // reference is kept to measure its distance to the TNT.
        UnitController tron = DeployUnit(Global.UnitTypes.Tron, 1, Global.CampTypes.Enemy, false,
            new Vector3(UnitSpawnLeftXAtZ(unitSpawnBackwardPointTransform.position.z + ((unitSpawnForwardPointTransform.position.z - unitSpawnBackwardPointTransform.position.z) * 0.5f)), 0, 0),
            unitSpawnForwardPointTransform.rotation);

        looping = true;
        while (looping)
        {
            yield return null;

            // Continues once this Tron is within 15 units of the first TNT in the list.
            if (Vector3.Distance(tron.transform.position, Global.tntControllerList[0].transform.position) < 15.0f)
            {
                break;
            }
        }
        
        tutorialText.Text = Localize.textTutorialTriggerTntText;
        iTween.Stop(tutorialText.gameObject);
        iTween.FadeTo(tutorialText.gameObject, iTween.Hash("alpha", 1, "ignoretimescale", true, "time", 0));
        iTween.FadeTo(tutorialText.gameObject, iTween.Hash("alpha", 0, "ignoretimescale", true, "delay", 4, "time", 1f));

        tutorialArrows[2].Hide(false);

        Debug.Log("trigger tnt");
        tntButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);

        // Play is frozen until the TNT is triggered. timeScale is set back to 0 every frame in
        // case other code changes it, and the step ends when tntControllerList is empty.
        Time.timeScale = 0f;
        looping = true;
        while (looping)
        {
            yield return null;

            Time.timeScale = 0f;

            if (Global.tntControllerList.Count <= 0)
            {
                looping = false;
                break;
            }
        }

        tutorialArrows[2].Hide(true);
        Time.timeScale = 1f;

        // Two more Trons follow 2 seconds apart, then 4 seconds pass before the next prompt.
        DeployUnit(Global.UnitTypes.Tron, 1, Global.CampTypes.Enemy, false,
            new Vector3(UnitSpawnLeftXAtZ(unitSpawnBackwardPointTransform.position.z + ((unitSpawnForwardPointTransform.position.z - unitSpawnBackwardPointTransform.position.z) * 0.5f)), 0, 0),
            unitSpawnForwardPointTransform.rotation);

        yield return new WaitForSeconds(2.0f);

        DeployUnit(Global.UnitTypes.Tron, 1, Global.CampTypes.Enemy, false,
            new Vector3(UnitSpawnLeftXAtZ(unitSpawnBackwardPointTransform.position.z + ((unitSpawnForwardPointTransform.position.z - unitSpawnBackwardPointTransform.position.z) * 0.5f)), 0, 0),
            unitSpawnForwardPointTransform.rotation);

        yield return new WaitForSeconds(4.0f);
        Debug.Log("stop timer");

        tutorialText.Text = Localize.textTutorialCallBlockBusterText;
        iTween.Stop(tutorialText.gameObject);
        iTween.FadeTo(tutorialText.gameObject, iTween.Hash("alpha", 1, "ignoretimescale", true, "time", 0));
        iTween.FadeTo(tutorialText.gameObject, iTween.Hash("alpha", 0, "ignoretimescale", true, "delay", 4, "time", 1f));

        tutorialArrows[3].Hide(false);
        supportButtons[1].SetControlState(UIButton.CONTROL_STATE.NORMAL);

        // Play is frozen again until support slot 1 has been used down to 3 or fewer charges.
        Time.timeScale = 0f;
        looping = true;
        while (looping)
        {
            yield return null;

            Time.timeScale = 0f;

            if (Global.battleSupportAmmoCounts[1] <= 3)
            {
                looping = false;
                break;
            }
        }

        tutorialArrows[3].Hide(true);
        Time.timeScale = 1f;
        // Ten seconds of normal play pass before the weapon steps.
        yield return new WaitForSeconds(10.0f);

        // This text gets no fade-out; it stays visible until it is hidden after the weapon
        // changes.
        tutorialText.Text = Localize.textTutorialChangeNextWeaponText;
        iTween.Stop(tutorialText.gameObject);
        iTween.FadeTo(tutorialText.gameObject, iTween.Hash("alpha", 1, "ignoretimescale", true, "time", 0));
        tutorialArrows[4].Hide(false);

        Debug.Log("next weapon");
        changeWeaponButtons[0].SetControlState(UIButton.CONTROL_STATE.NORMAL);

        // Snapshot of the weapon detail; the step waits until Global.currentWeaponDetail differs
        // from it. The snapshot is then updated, so the next step waits for a switch away from the
        // newly chosen weapon.
        var currentWeaponDetail = Global.currentWeaponDetail;
        looping = true;
        while (looping)
        {
            yield return null;

            // timeScale is 1 when this loop starts, so play freezes only after its first frame.
            Time.timeScale = 0f;

            if (!currentWeaponDetail.Equals(Global.currentWeaponDetail))
            {
                currentWeaponDetail = Global.currentWeaponDetail;
                looping = false;
                break;
            }
        }
        Time.timeScale = 1f;
        tutorialArrows[4].Hide(true);
        tutorialText.Hide(true);

        yield return new WaitForSeconds(3.0f);
        tutorialText.Hide(false);
        tutorialText.Text = Localize.textTutorialChangePreviousWeaponText;
        iTween.Stop(tutorialText.gameObject);
        iTween.FadeTo(tutorialText.gameObject, iTween.Hash("alpha", 1, "ignoretimescale", true, "time", 0));
        tutorialArrows[5].Hide(false);

        Debug.Log("previous weapon");
        changeWeaponButtons[1].SetControlState(UIButton.CONTROL_STATE.NORMAL);

        looping = true;
        while (looping)
        {
            yield return null;

            Time.timeScale = 0f;

            if (!currentWeaponDetail.Equals(Global.currentWeaponDetail))
            {
                looping = false;
                break;
            }
        }
        Time.timeScale = 1f;
        tutorialArrows[5].Hide(true);
        tutorialText.Hide(true);

        yield return new WaitForSeconds(3.0f);
        tutorialText.Hide(false);
        tutorialText.Text = Localize.textTutorialUsePauseText;
        iTween.Stop(tutorialText.gameObject);
        iTween.FadeTo(tutorialText.gameObject, iTween.Hash("alpha", 1, "ignoretimescale", true, "time", 0));
        iTween.FadeTo(tutorialText.gameObject, iTween.Hash("alpha", 0, "delay", 4, "ignoretimescale", true, "time", 1f));

        // Play is frozen here, and the loop waits until any code sets Time.timeScale above zero.
        Time.timeScale = 0f;
        tutorialArrows[6].Hide(false);
        looping = true;
        while (looping)
        {
            yield return null;

            if (Time.timeScale > 0f)
            {
                looping = false;
                break;
            }
        }
        // While this stored value stays 1, ReadyState will not choose the tutorial again.
        PlayerPrefs.SetInt("is_tutorial_played", 1);

        tutorialArrows[6].Hide(true);
        helpBattlePanels[2].SetActiveRecursively(false);

        yield return new WaitForSeconds(0.6f);
        tutorialText.Text = Localize.textTutorialGoodLuckText;
        iTween.Stop(tutorialText.gameObject);
        iTween.FadeFrom(tutorialText.gameObject, iTween.Hash("alpha", 0, "amount", 1, "ignoretimescale", true, "time", 4.0f));

        Debug.Log("Good luck");
        // Only the support buttons are re-enabled here; the TNT, reload and both weapon change
        // buttons were enabled during their own steps.
        foreach (UIButton button in supportButtons)
        {
            button.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        }

        yield return new WaitForSeconds(1.0f);

        // The tutorial ends by starting the normal Battle state.
        state = States.Battle;
        NextState(state.ToString());
    }
}
