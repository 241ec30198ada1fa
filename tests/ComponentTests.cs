/*
 * Exercises single components on their own: the fade overlay, the laser scope's texture scrolling,
 * the sprite-sheet billboard and its end actions, the two state-switching scripts and the
 * performance test scene. Components are added to an empty object by the host's add command and
 * found again by their type name. RunningState reads the engine's private coroutine list by
 * reflection to tell which state routine a script is in.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ComponentTests : GameTest {
	static T Added<T>() where T : Component {
		Run("add " + typeof(T).Name);
		return GameObject.Find(typeof(T).Name).GetComponent<T>();
	}

	/// <summary>The name of the state coroutine the component is running now.</summary>
	static string RunningState(MonoBehaviour owner) {
		// Each unfinished routine of the owner is named by its iterator type, such as
		// <NormalState>d__1, which is cut at '>' and stripped of '<' to give NormalState; several
		// live routines are joined with commas.
		IEnumerable<Coroutine> all = (IEnumerable<Coroutine>)typeof(Engine).GetField("coroutines", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		return string.Join(",", all.Where(c => c.owner == owner && !c.done).Select(c => c.routine.GetType().Name.Split('>')[0].TrimStart('<')));
	}

	[Fact]
	public void FadeMovesAlphaBySpeedWithinZeroAndOneAndStopPinsItAtAHalf() {
		Run("run 1", "load SlotScene", "run 1");
		FadeEffectManager fade = Field<FadeEffectManager>("fadeEffectManager");
		// Fading in from 0 for 1 s ends at 0.3 and clears the fade-in flag, and the GUI colour's
		// alpha follows the fade alpha.
		Assert.Equal(0f, fade.alpha);

		fade.m_bFadeIn = true;
		Run("run 1");
		Assert.False(fade.m_bFadeIn);
		Assert.Equal(0.3f, fade.alpha, 2);
		Assert.Equal(fade.alpha, GUI.color.a);

		// While stopped the alpha is held at 0.5. On release it drops back to about 0.3 and climbs
		// to 1 within 3 s, and fading out for 1 s then brings it to 0.7.
		fade.m_bStop = true;
		Run("run 1");
		Assert.Equal(0.5f, fade.alpha);
		fade.m_bStop = false;
		Run("run 0.02");
		Assert.InRange(fade.alpha, 0.3f, 0.31f);
		Run("run 3");
		Assert.Equal(1f, fade.alpha);

		fade.m_bFadOut = true;
		Run("run 1");
		Assert.False(fade.m_bFadOut);
		Assert.Equal(0.7f, fade.alpha, 2);
	}

	[Fact]
	public void LaserScopeScrollsItsTextureAndItsNoiseTheOtherWay() {
		Run("run 1");
		LaserScope scope = Added<LaserScope>();
		Run("run 1");
		Material material = scope.renderer.material;
		// After 1 s the main texture has scrolled 0.5 in x and the noise texture the same amount
		// the other way, matching -time * 0.5.
		Assert.Equal(0.5f, material.mainTextureOffset.x, 2);
		Assert.Equal(-Time.time * 0.5f, material.GetTextureOffset("_NoiseTex").x, 4);
	}

	static BillboardEffect Billboard(bool isOneShot, BillboardEffect.EndActions onAnimEnd) {
		Run("run 1");
		BillboardEffect effect = Added<BillboardEffect>();
		// Sets up a 4 x 2 sheet at 10 frames a second that plays six cells starting from cell 1,
		// placed 10 units along z.
		effect.colCount = 4;
		effect.rowCount = 2;
		effect.fps = 10;
		effect.startFrameIdx = 1;
		effect.frameCount = 6;
		effect.isOneShot = isOneShot;
		effect.onAnimEnd = onAnimEnd;
		effect.Deploy(new Vector3(0, 0, 10), Quaternion.identity);
		return effect;
	}

	[Fact]
	public void BillboardFacesTheCameraAndStepsThroughItsCellsInALoop() {
		BillboardEffect effect = Billboard(false, BillboardEffect.EndActions.DoNothing);
		Material material = effect.targetRenderer.material;
		Assert.True(effect.targetRenderer.enabled);
		// Each cell spans a quarter of the width and half the height, and cell 1 lies in the top
		// row at offset (0.25, 0.5).
		Assert.Equal(new Vector2(0.25f, 0.5f), material.GetTextureScale("_MainTex"));
		Assert.Equal(new Vector2(0.25f, 0.5f), material.GetTextureOffset("_MainTex"));

		// At 10 fps, 0.35 s moves three cells to cell 4, the first of the bottom row, at offset
		// (0, 0). The effect has also been turned so that its up axis points along -z.
		Run("run 0.35");
		Assert.Equal(new Vector2(0f, 0f), effect.offset);
		Vector3 up = effect.transform.rotation * new Vector3(0, 1, 0);
		Assert.Equal(-1f, up.z, 3);

		Run("run 0.4");
		// After 0.75 s the loop over cells 1 to 6 has wrapped round to cell 2, at offset (0.5,
		// 0.5), and the effect is still active.
		Assert.Equal(new Vector2(0.5f, 0.5f), effect.offset);
		Assert.True(effect.gameObject.activeSelf);
	}

	[Fact]
	public void OneShotBillboardHidesOrWorksOutIntoTheReuseListOrHoldsItsLastCell() {
		BillboardEffect held = Billboard(true, BillboardEffect.EndActions.DoNothing);
		// A one-shot effect with DoNothing stops on its last cell, 6, at (0.5, 0) and stays
		// visible. Hide turns off both the object and the renderer. WorkOut also turns the object
		// off and adds it to the effect nominee list.
		Run("run 0.7");
		Assert.True(held.gameObject.activeSelf);
		Assert.Equal(new Vector2(0.5f, 0f), held.offset);
		Assert.Empty(Global.nomineeEffectControllerList);

		BillboardEffect hidden = Billboard(true, BillboardEffect.EndActions.Hide);
		Run("run 0.7");
		Assert.False(hidden.gameObject.activeSelf);
		Assert.False(hidden.targetRenderer.enabled);
		Assert.Empty(Global.nomineeEffectControllerList);

		BillboardEffect workedOut = Billboard(true, BillboardEffect.EndActions.WorkOut);
		Run("run 0.7");
		Assert.False(workedOut.gameObject.activeSelf);
		Assert.Equal(new EffectController[] { workedOut }, Global.nomineeEffectControllerList);
	}

	[Theory]
	[InlineData("CoroutineChild")]
	[InlineData("NextChild")]
	public void StateScriptsAlternateNormalAndActiveAFrameApart(string type) {
		// Both scripts start in NormalState, switch to ActiveState one step later and back again
		// the next, then stay in NormalState.
		Run("run 1", "add " + type, "run 0.02");
		MonoBehaviour script = GameObject.Find(type).GetComponents<MonoBehaviour>()[0];
		Assert.Equal("NormalState", RunningState(script));
		Run("run 0.02");
		Assert.Equal("ActiveState", RunningState(script));
		Run("run 0.02");
		Assert.Equal("NormalState", RunningState(script));
		Run("run 1");
		Assert.Equal("NormalState", RunningState(script));
	}

	[Fact]
	public void TestSceneSliderExitAndAlert() {
		Run("run 1", "load PerformanceTestScene", "run 0.1");
		// The performance test scene's slider starts at 0.5. Showing an alert adds nothing to the
		// log, and exiting the game sets the quit request.
		Assert.Equal(0.5f, Field<UISlider>("testSlider").Value);

		int logged = Engine.log.Count;
		AlertBinding.ShowAlert("message");
		Assert.Equal(logged, Engine.log.Count);
		Exit.ExitGame();
		Assert.True(Engine.quitRequested);
	}
}
