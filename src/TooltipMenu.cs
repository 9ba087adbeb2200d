/*
 * Runs a help panel that shows one tooltip at a time from an ordered list of active tooltips.
 * InitializeAllTooltips must run first, since it creates an empty list and hides every tooltip.
 * ActivateTooltip then appends tooltips and SortTooltipsByPriority reorders them. Show starts
 * browsing at the first entry with previous, next and OK buttons, while ShowAtStart jumps to one
 * type and offers only OK. Previous and next wrap around the list, and OK hides the panel and
 * resumes the game when a controller is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TooltipMenu : GUI3DItem {
	public Tooltip buttonTooltip;
	public Tooltip gravityTooltip;
	public Tooltip patrolTooltip;
	public Tooltip hitterTooltip;
	public Tooltip balloonTooltip;
	public Tooltip portalTooltip;
	public Tooltip canonTooltip;
	public Tooltip chimneyTooltip;
	public Tooltip switchTooltip;
	public Tooltip wheelTooltip;
	public Tooltip bombTooltip;
	public Tooltip mineTooltip;
	public Tooltip tiltableTooltip;
	public Tooltip shipTooltip;
	public Tooltip bubbleTooltip;

	public GUI3DItem prevButton;
	public GUI3DItem nextButton;
	public GUI3DItem okButton;

	/// <summary>
	/// Position in activeTooltips of the tooltip currently shown; it is not an index into the
	/// fifteen tooltip fields.
	/// </summary>
	protected int tooltipIndex;
	protected List<Tooltip> activeTooltips;
	protected GameController gameController;

	public override void Awake () {
		base.Awake();
	}

	public override void Start () {
		base.Start();
		// The menu starts hidden until Show or ShowAtStart activates it.
		Hide();
	}

	public void SetGameController (GameController gController) {
		gameController = gController;

		// The button click handlers are registered here, so the buttons are wired only after this
		// call.
		prevButton.SetInputClickListener(PrevTooltip);
		nextButton.SetInputClickListener(NextTooltip);
		okButton.SetInputClickListener(HideMenu);
	}

	public void ShowAtStart(HelpController.TooltipType tType) {
		tooltipIndex = GetIndexForTooltip(tType);
		UpdateDisplayedTooltip();

		// Previous and next are hidden, so the user sees only the requested tooltip and can close
		// it.
		prevButton.gameObject.SetActive(false);
		nextButton.gameObject.SetActive(false);
		okButton.gameObject.SetActive(true);

		gameObject.SetActive(true);
	}

	public void Show () {
		tooltipIndex = 0;
		UpdateDisplayedTooltip();

		prevButton.gameObject.SetActive(true);
		nextButton.gameObject.SetActive(true);
		okButton.gameObject.SetActive(true);

		gameObject.SetActive(true);
	}

	public void Hide () {
		gameObject.SetActive(false);
	}

	public void InitializeAllTooltips () {
		// Replaces the list with an empty one, dropping any tooltips activated earlier.
		// InitTooltip does not add to it.
		activeTooltips = new List<Tooltip>();

		InitTooltip(buttonTooltip, HelpController.TooltipType.Buttons);
		InitTooltip(gravityTooltip, HelpController.TooltipType.Gravity);
		InitTooltip(patrolTooltip, HelpController.TooltipType.Patrol);
		InitTooltip(hitterTooltip, HelpController.TooltipType.Hitter);
		InitTooltip(balloonTooltip, HelpController.TooltipType.Balloon);
		InitTooltip(portalTooltip, HelpController.TooltipType.Portal);
		InitTooltip(canonTooltip, HelpController.TooltipType.Canon);
		InitTooltip(chimneyTooltip, HelpController.TooltipType.Chimney);
		InitTooltip(switchTooltip, HelpController.TooltipType.Switch);
		InitTooltip(wheelTooltip, HelpController.TooltipType.Wheel);
		InitTooltip(bombTooltip, HelpController.TooltipType.Bomb);
		InitTooltip(mineTooltip, HelpController.TooltipType.Mine);
		InitTooltip(tiltableTooltip, HelpController.TooltipType.Tiltable);
		InitTooltip(shipTooltip, HelpController.TooltipType.Ship);
		InitTooltip(bubbleTooltip, HelpController.TooltipType.Bubble);
	}

	public void SortTooltipsByPriority(IComparer<Tooltip> comparer) {
		activeTooltips.Sort(comparer);
	}

	public void ActivateTooltip(HelpController.TooltipType tType) {
		// Each call appends, so activating the same type twice lists that tooltip twice. None and
		// unknown types add nothing.
		switch (tType) {
			case HelpController.TooltipType.None: break;
			case HelpController.TooltipType.Buttons: activeTooltips.Add(buttonTooltip); break;
			case HelpController.TooltipType.Gravity: activeTooltips.Add(gravityTooltip); break;
			case HelpController.TooltipType.Patrol: activeTooltips.Add(patrolTooltip); break;
			case HelpController.TooltipType.Hitter: activeTooltips.Add(hitterTooltip); break;
			case HelpController.TooltipType.Balloon: activeTooltips.Add(balloonTooltip); break;
			case HelpController.TooltipType.Portal: activeTooltips.Add(portalTooltip); break;
			case HelpController.TooltipType.Canon: activeTooltips.Add(canonTooltip); break;
			case HelpController.TooltipType.Chimney: activeTooltips.Add(chimneyTooltip); break;
			case HelpController.TooltipType.Switch: activeTooltips.Add(switchTooltip); break;
			case HelpController.TooltipType.Wheel: activeTooltips.Add(wheelTooltip); break;
			case HelpController.TooltipType.Bomb: activeTooltips.Add(bombTooltip); break;
			case HelpController.TooltipType.Mine: activeTooltips.Add(mineTooltip); break;
			case HelpController.TooltipType.Tiltable: activeTooltips.Add(tiltableTooltip); break;
			case HelpController.TooltipType.Ship: activeTooltips.Add(shipTooltip); break;
			case HelpController.TooltipType.Bubble: activeTooltips.Add(bubbleTooltip); break;
			default: break;
		}
	}

	protected void InitTooltip (Tooltip tooltip, HelpController.TooltipType tType) {
		// Moves every tooltip to the menu's own position, so they all overlap and only visibility
		// decides which one is seen.
		tooltip.transform.position = transform.position;
		tooltip.Init(tType);
		tooltip.gameObject.SetActive(false);
	}

	protected void UpdateDisplayedTooltip () {
		// Exactly the entry at tooltipIndex is activated and reset. If the index is outside the
		// list, for example when the list is empty, all entries stay hidden.
		for (int i = 0; i < activeTooltips.Count; i += 1) {
			if (i == tooltipIndex) {
				activeTooltips[i].gameObject.SetActive(true);
				activeTooltips[i].ResetTooltip();
			}
			else {
				activeTooltips[i].gameObject.SetActive(false);
			}
		}
	}

	protected int GetIndexForTooltip(HelpController.TooltipType tType) {
		int index = 0;
		for (int i = 0; i < activeTooltips.Count; i += 1) {
			// Returns the first match. A type that was never activated falls back to index 0.
			if (activeTooltips[i].Type == tType) {
				return i;		
			}
		}
		return index;
	}

	protected void NextTooltip(GUI3DItem item, ScreenInput touch, Vector3 touch3D) {
		GlobalSoundsController.PlayButtonSound();
		tooltipIndex += 1;
		// Wraps past the end. With 3 tooltips, index 2 becomes 3 and then 0.
		if (tooltipIndex >= activeTooltips.Count) {
			tooltipIndex = 0;
		}
		UpdateDisplayedTooltip();
	}

	protected void PrevTooltip(GUI3DItem item, ScreenInput touch, Vector3 touch3D) {
		GlobalSoundsController.PlayButtonSound();
		tooltipIndex -= 1;
		// Wraps before the start. With 3 tooltips, index 0 becomes -1 and then 2. With an empty
		// list it becomes -1.
		if (tooltipIndex < 0) {
			tooltipIndex = activeTooltips.Count - 1;
		}
		UpdateDisplayedTooltip();
	}

	protected void HideMenu(GUI3DItem item, ScreenInput touch, Vector3 touch3D) {
		GlobalSoundsController.PlayButtonSound();
		// The game is resumed only if SetGameController has supplied a controller. The menu hides
		// either way.
		if (gameController) {
			gameController.ResumeGame();
		}
		Hide();
	}
}
