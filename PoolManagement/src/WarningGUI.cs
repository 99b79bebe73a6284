/*
 * Singleton popup that shows one warning at a time: text lines in a content view plus a pooled
 * button per warning button. Show displays at once if nothing is open, otherwise queues the
 * warning. Clicking a button runs its action and, when CanClose is set, starts hiding; hiding may
 * first show a finish text, then plays every HerpElement hide, waits for them to finish, and
 * either shows the next queued warning or deactivates. isOpen, the queue and the current warning
 * are static, while isHiding guards clicks and repeated hides on the instance.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RalroRo.Attributes;
using RalroRo.Extensions;
using UnityEngine;
using UnityEngine.UI;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/WarningGUI")]
public class WarningGUI : RalroRoSingleton<WarningGUI>
{
	/// <summary>
	/// Waiting warnings; being a stack, the most recently queued one is shown next, not the oldest.
	/// </summary>
	private static Stack<Warning> stack = new Stack<Warning>();
	public Canvas DefaultCanvas;
	public TextWithImage Content;
	public GameObjectPool buttons;
	public bool CanClose = true;

	private static bool isOpen;
	private static Warning currentWarning;
	/// <summary>
	/// Set when hiding starts and cleared by show; button clicks and repeat hide calls are ignored
	/// while it is set.
	/// </summary>
	private bool isHiding;

	public override void OnSingletonInitComplete()
	{
		base.OnSingletonInitComplete ();

		var cnv = DefaultCanvas;
		// Without an assigned DefaultCanvas, the popup falls back to an overlay canvas from
		// OverlayCanvas.Get.
		if (cnv == null) cnv = OverlayCanvas.Get(1000, false, true);

		cachedTransform.SetParent(cnv.transform, false);
	}

	public static void Show(Warning warning)
	{
		// While a warning is visible, new ones wait on the stack; hideCoroutine pops them after
		// the current one closes.
		if (isOpen)
			stack.Push(warning);
		else
			Instance.show(warning);
	}
	
	private void show(Warning warning)
	{
		cachedGameObject.SetActive(true);
		isHiding = false;
		
		// The pool is sized to the warning's button count before the loop indexes into it.
		buttons.Capacity = warning.buttons.Count;
		
		for(int i = 0; i < warning.buttons.Count; i++)
		{
			// wb is declared inside the loop, so each listener captures its own button's data.
			var wb = warning.buttons[i];
			buttons[i].GetComponentInChildren<Text>().text = wb.text;
			if (wb.sprite != null) buttons[i].GetComponentInChildren<Image>().sprite = wb.sprite;
			// Pooled buttons are reused across warnings, so old listeners are cleared first;
			// otherwise a previous warning's action would also fire.
			buttons[i].GetComponentInChildren<Button>().onClick.RemoveAllListeners();
			buttons[i].GetComponentInChildren<Button>().onClick.AddListener(() => 
			{
				if (isHiding)
					return;
				if (wb.action != null)
					wb.action();
				
				// With CanClose false, the button only runs its action and the warning stays open.
				if(CanClose)
					hide(null);
			});
		}
		
		currentWarning = warning;
		// closeAction lets the warning's owner close it, optionally passing a finish text to show
		// before hiding.
		currentWarning.closeAction = (s) => hide(s);
		
		Content.Clear();
		foreach(var lns in warning.lines)
			Content.AddLine(lns);
		
		foreach(var herp in GetComponentsInChildren<HerpElement>())
			herp.show();
		
		isOpen = true;
	}

	void hide(string finishText)
	{
		if (isHiding)
			return;
		isHiding = true;
		StartCoroutine(hideCoroutine(finishText));
	}
	
	IEnumerator hideCoroutine(string finishText)
	{
		// With a finish text, the content becomes that single line, all buttons are removed, and
		// closing waits 2 seconds or a click.
		if (!string.IsNullOrEmpty(finishText))
		{
			Content.Clear();
			Content.AddLine(new string[] { finishText });
			buttons.Capacity = 0;
			yield return CoroutineHandler.WaitForSecondsOrClick(2f, true);
		}
		
		var herps = GetComponentsInChildren<HerpElement>();
		
		foreach(var herp in herps)
			herp.hide();

		// Waits frame by frame until no HerpElement is transforming, so the next warning or
		// deactivation comes only after the hide animation.
		while(herps.Any(h => h.isTransforming))
			yield return null;
		
		// The next queued warning reuses this instance without deactivating it; isOpen stays true
		// and show clears isHiding.
		if (stack.Count > 0)
			Instance.show(stack.Pop());
		else
		{
			cachedGameObject.SetActive(false);
			isOpen = false;
			currentWarning = null;
		}
	}
}
