/*
 * Holds a tooltip's type, set by Init, and restarts the child animation on reset. Init must run
 * before ResetTooltip.
 */
using UnityEngine;

public class Tooltip : MonoBehaviour {	
	private HelpController.TooltipType tooltipType;
	private GUIAnimItemControl animItem;
	
	public void Init(HelpController.TooltipType tType){
		tooltipType = tType;
		animItem = GetComponentInChildren<GUIAnimItemControl>();
	}
	
	public HelpController.TooltipType Type {
		get { return tooltipType; }
	}
	
	public void ResetTooltip(){
		animItem.ResetAnim();
	}
}
