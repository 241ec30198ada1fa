// Stand-in for the EZ GUI kit (sprites, buttons, toggles, labels, slider, scroll list): written from
// the game's calls. Sprites and labels hold their state (hidden flag, animation and frame, text and
// colour) and draw nothing; buttons fire their value-changed delegates when a host presses them.
using System.Collections.Generic;
using UnityEngine;

public interface IUIObject
{
}

public delegate void EZValueChangedDelegate(IUIObject obj);

public abstract class SpriteRoot : MonoBehaviour
{
	bool hidden;
	public Camera renderCamera;
	public float height = 10f;

	public virtual void Hide(bool tf) { hidden = tf; }

	public bool IsHidden() { return hidden; }
}

public abstract class SpriteBase : SpriteRoot
{
}

public abstract class AutoSpriteBase : SpriteBase
{
	/// <summary>The animation playing (a name, or "#index"), or null when stopped.</summary>
	public string CurrentAnim { get; private set; }
	public int CurrentFrame { get; private set; }

	public void PlayAnim(string name) { CurrentAnim = name; CurrentFrame = 0; }
	public void PlayAnim(int index) { PlayAnim("#" + index); }
	public void StopAnim() { CurrentAnim = null; }
	public void SetCurFrame(int index) { CurrentFrame = index; }
}

public class PackedSprite : AutoSpriteBase
{
}

public abstract class AutoSpriteControlBase : AutoSpriteBase, IUIObject
{
	EZValueChangedDelegate changeDelegate;
	public object data;

	public void AddValueChangedDelegate(EZValueChangedDelegate del) { changeDelegate += del; }

	/// <summary>Whether a press reaches the control: shown, on an active object and enabled.</summary>
	public virtual bool TakesInput { get { return enabled && !IsHidden() && gameObject.activeInHierarchy; } }

	/// <summary>What a touch on the control does (the host's tap); an ignored press returns false.</summary>
	public virtual bool Press()
	{
		if (!TakesInput) return false;
		if (changeDelegate != null) changeDelegate(this);
		return true;
	}
}

public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE
	{
		NORMAL,
		DISABLED
	}

	public CONTROL_STATE controlState { get; private set; }

	public void SetControlState(CONTROL_STATE s) { controlState = s; }

	public override bool TakesInput { get { return base.TakesInput && controlState != CONTROL_STATE.DISABLED; } }
}

public class UIStateToggleBtn : AutoSpriteControlBase
{
	public string[] stateNames = { "On", "Off" };

	public int StateNum { get; private set; }
	public string StateName { get { return stateNames[StateNum]; } }

	public void SetState(int s) { StateNum = s; }

	public void SetToggleState(string stateName)
	{
		int idx = System.Array.IndexOf(stateNames, stateName);
		if (idx >= 0) StateNum = idx;
	}

	/// <summary>A toggle steps to its next state before its delegates hear of it.</summary>
	public override bool Press()
	{
		if (!TakesInput) return false;
		StateNum = (StateNum + 1) % stateNames.Length;
		return base.Press();
	}
}

public class UISlider : AutoSpriteControlBase
{
	float value;
	public float defaultValue;

	public float Value { get { return value; } set { this.value = Mathf.Clamp01(value); } }

	/// <summary>The slider starts at its default value.</summary>
	void Awake() { Value = defaultValue; }
}

public class SpriteText : MonoBehaviour
{
	bool hidden;
	string text = "";
	public Camera renderCamera;
	public Color color = Color.white;

	public string Text { get { return text; } set { text = value ?? ""; } }

	public void Hide(bool tf) { hidden = tf; }

	public bool IsHidden() { return hidden; }

	public void SetColor(Color c) { color = c; }
}

public class UIListItemContainer : MonoBehaviour, IUIObject
{
	public object data;
}

public class UIScrollList : MonoBehaviour
{
	readonly List<UIListItemContainer> items = new List<UIListItemContainer>();

	public int Count { get { return items.Count; } }

	public void AddItem(UIListItemContainer item)
	{
		items.Add(item);
		item.transform.parent = transform;
	}
}
