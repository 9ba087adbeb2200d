/*
 * Builds the in-game tooltip list from what the scene contains. Awake initializes the TooltipMenu
 * and activates one tooltip for each element type found in the scene, plus Gravity and Buttons,
 * marking each found type as showable. It then sorts the menu with TooltipOrdeder. Once
 * gameController and tooltipMenu exist, the next Update shows the configured showAtStart tooltip
 * and pauses the game, provided that type is showable. The request is then cleared, so this
 * happens once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Help controller.
/// Controls the Tooltip System.
/// Allows to enable tooltips for items on the scene.
/// </summary>
public class HelpController : MonoBehaviour
{
	public enum TooltipType { None, Buttons, Gravity, Patrol, Hitter, Balloon, Portal, Canon, Chimney, Switch, Wheel, Bomb, Mine, Tiltable, Ship, Bubble };

	/// <summary>
	/// Sorts tooltips by the position of their type in priorityArray, earliest first; for example,
	/// Ship sorts before Gravity.
	/// </summary>
	public class TooltipOrdeder : IComparer<Tooltip>
	{
		//Priority is from First to Last
		protected List<TooltipType> priorityArray;

		public TooltipOrdeder()
		{
			priorityArray = new List<TooltipType>();
			//Priority is from First to Last
			priorityArray.Add(TooltipType.Bubble);
			priorityArray.Add(TooltipType.Ship);
			priorityArray.Add(TooltipType.Wheel);
			priorityArray.Add(TooltipType.Balloon);
			priorityArray.Add(TooltipType.Switch);
			priorityArray.Add(TooltipType.Bomb);
			priorityArray.Add(TooltipType.Hitter);
			priorityArray.Add(TooltipType.Portal);
			priorityArray.Add(TooltipType.Chimney);
			priorityArray.Add(TooltipType.Mine);
			priorityArray.Add(TooltipType.Canon);
			priorityArray.Add(TooltipType.Patrol);
			priorityArray.Add(TooltipType.Tiltable);
			priorityArray.Add(TooltipType.Gravity);
			priorityArray.Add(TooltipType.Buttons);
		}

		/// <summary>
		/// Walks the priority list and stops at the first type held by either tooltip: the tooltip
		/// holding it goes first, or the result is 0 if both hold it. None is not in the list, so
		/// every listed type ranks ahead of it, and two None tooltips compare equal.
		/// </summary>
		public int Compare(Tooltip t1, Tooltip t2)
		{
			int result = 0;
			foreach(TooltipType tType in priorityArray)
			{
				result = CompareWithType(t1, t2, tType);

				if(result == 0)
				{
					if(t1.Type == tType && t2.Type == tType)
					{
						break;
					}
				}
				else
				{
					break;
				}
			}
			
			return result;
		}

		protected int CompareWithType(Tooltip t1, Tooltip t2, TooltipType tType)
		{
			int result = 0;

			if(t1.Type == tType || t2.Type == tType)
			{
				//Both has same type
				if(t1.Type == tType && t2.Type == tType)
				{
					result = 0;
				}
				//t1 has type, so it needs to be first
				else if(t1.Type == tType)
				{
					result = -1;
				}
				//t2 has type, so it needs to be first
				else if (t2.Type == tType)
				{ 
					result = 1;
				}
			}
			
			return result;
		}
	}

	/// <summary>
	/// Tooltip to open at start; it is reset to None after the first attempt.
	/// </summary>
	public TooltipType showAtStart = TooltipType.None;

	/// <summary>
	/// Flags read by CanShowTooltip. Buttons and Gravity start true; the others become true in
	/// Awake when a matching element is found.
	/// </summary>
	protected bool buttonShowHelp = true;
	protected bool gravityShowHelp = true;
	protected bool patrolShowHelp = false;
	protected bool hitterShowHelp = false;
	protected bool balloonShowHelp = false;
	protected bool portalShowHelp = false;
	protected bool canonShowHelp = false;
	protected bool chimneyShowHelp = false;
	protected bool switchShowHelp = false;
	protected bool wheelShowHelp = false;
	protected bool bombShowHelp = false;
	protected bool mineShowHelp = false;
	protected bool tiltableShowHelp = false;
	protected bool shipShowHelp = false;
	protected bool bubbleShowHelp = false;

	protected GameController gameController;
	protected TooltipMenu tooltipMenu;

	private void Awake()
	{
		// Without a TooltipMenu, nothing is activated and Update never shows a tooltip.
		gameController = FindObjectOfType(typeof(GameController)) as GameController;
		tooltipMenu = FindObjectOfType(typeof(TooltipMenu)) as TooltipMenu;
		
		//Fazer com que as variáveis de help sejam alteradas consoante os elementos na tela!
		if(tooltipMenu)
		{

			//Init all the tooltips
			tooltipMenu.InitializeAllTooltips();

			if(SceneContains(typeof(PatrolFish)))
			{
				patrolShowHelp = true;
				tooltipMenu.ActivateTooltip(TooltipType.Patrol);
			}

			if(SceneContains(typeof(HitterFish)))
			{
				hitterShowHelp = true;
				tooltipMenu.ActivateTooltip(TooltipType.Hitter);
			}

			if(SceneContains(typeof(BalloonFish)))
			{
				balloonShowHelp = true;
				tooltipMenu.ActivateTooltip(TooltipType.Balloon);
			}

			if(SceneContains(typeof(TeleporterTrap)))
			{
				portalShowHelp = true;
				tooltipMenu.ActivateTooltip(TooltipType.Portal);
			}

			if(SceneContains(typeof(GunnerFish)))
			{
				canonShowHelp = true;
				tooltipMenu.ActivateTooltip(TooltipType.Canon);
			}

			if(SceneContains(typeof(Chimney)))
			{
				chimneyShowHelp = true;
				tooltipMenu.ActivateTooltip(TooltipType.Chimney);
			}

			if(SceneContains(typeof(SwitchSystem)))
			{
				switchShowHelp = true;
				tooltipMenu.ActivateTooltip(TooltipType.Switch);
			}

			if(SceneContains(typeof(Wheel)))
			{
				wheelShowHelp = true;
				tooltipMenu.ActivateTooltip(TooltipType.Wheel);
			}

			if(SceneContains(typeof(DispenserFish)))
			{
				bombShowHelp = true;
				tooltipMenu.ActivateTooltip(TooltipType.Bomb);
			}

			if(SceneContains(typeof(Mine)))
			{
				mineShowHelp = true;
				tooltipMenu.ActivateTooltip(TooltipType.Mine);
			}

			if(SceneContains(typeof(Ship)))
			{
				shipShowHelp = true;
				tooltipMenu.ActivateTooltip(TooltipType.Ship);
			}

			if(SceneContains(typeof(BubbleHorse)))
			{
				bubbleShowHelp = true;
				tooltipMenu.ActivateTooltip(TooltipType.Bubble);
			}

			// Gravity and Buttons are activated on every level that has a menu.
			tooltipMenu.ActivateTooltip(TooltipType.Gravity);
			tooltipMenu.ActivateTooltip(TooltipType.Buttons);

			//Order tooltips
			tooltipMenu.SortTooltipsByPriority(new TooltipOrdeder());
		}
	}

	//Update (dont really like using it) approach to fix a bug when using Instance of a tooltipMenu
	private void Update()
	{
		// Checked every frame until both references exist; the request is then consumed whether or
		// not it could be shown.
		if(showAtStart != TooltipType.None && gameController && tooltipMenu)
		{
			if(CanShowTooltip(showAtStart))
			{
				tooltipMenu.ShowAtStart(showAtStart);
				// Pausing sets timeScale to 0 while the tooltip is up.
				gameController.PauseGame();
			}
			else
			{
				Debug.Log ("Warning: Trying to display a Tooltip for an element not present on current scene");
			}

			showAtStart = TooltipType.None;
		}
	}

	/// <summary>
	/// FindObjectOfType skips inactive objects, so an inactive element does not enable its tooltip.
	/// </summary>
	protected bool SceneContains(System.Type t)
	{
		Object found = FindObjectOfType(t);
		if(found)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Types with no case, such as None, return false.
	/// </summary>
	protected bool CanShowTooltip(TooltipType tType)
	{
		bool result = false;
		switch(tType)
		{
		case TooltipType.Buttons:
			result = buttonShowHelp;
			break;
		case TooltipType.Gravity:
			result = gravityShowHelp;
			break;
		case TooltipType.Patrol:
			result = patrolShowHelp;
			break;
		case TooltipType.Hitter:
			result = hitterShowHelp;
			break;
		case TooltipType.Balloon:
			result = balloonShowHelp;
			break;
		case TooltipType.Portal:
			result = portalShowHelp;
			break;
		case TooltipType.Canon:
			result = canonShowHelp;
			break;
		case TooltipType.Chimney:
			result = chimneyShowHelp;
			break;
		case TooltipType.Switch:
			result = switchShowHelp;
			break;
		case TooltipType.Wheel:
			result = wheelShowHelp;
			break;
		case TooltipType.Bomb:
			result = bombShowHelp;
			break;
		case TooltipType.Mine:
			result = mineShowHelp;
			break;
		case TooltipType.Tiltable:
			result = tiltableShowHelp;
			break;
		case TooltipType.Ship:
			result = shipShowHelp;
			break;
		case TooltipType.Bubble:
			result = bubbleShowHelp;
			break;
		}

		return result;
	}
}
