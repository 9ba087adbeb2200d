using UnityEngine;

/// <summary>
/// One material effect per MatFXID, shared by every object that uses it, so all cannons glow in
/// step. Objects join and leave an effect; an effect left with no objects stops by itself.
/// </summary>
public class SharedMatFXController : MonoBehaviour
{
	public enum MatFXID {
		CanonGlow
	}

	/// <summary>
	/// The effect of each MatFXID, in the enum's order.
	/// </summary>
	public MaterialFXController[] fxControllers;

	//method for singleton mode
	protected bool currentSingleton;
	public static SharedMatFXController currentMatFXController = null;

	void Awake()
	{
		//setting singleton controller
		if(currentMatFXController == null){
			currentMatFXController = this;
			currentSingleton = true;
		}else{
			Debug.Log("Warning: Trying to instantiate more than one SharedMatFXController");
			Destroy(gameObject);
		}
	}

	void OnDestroy()
	{
		// Only the owning controller clears the static, so destroying a duplicate does not unset
		// the live one.
		if(currentSingleton){
			currentMatFXController = null;
		}
	}

	public void AddObjectToFX(GameObject fxObject, MatFXID fxID)
	{
		MaterialFXController fx = GetFX(fxID);
		if(fx){
			fx.AddFXRenderers(fxObject);
		}
	}

	/// <summary>
	/// The object's original materials come back as it leaves the effect.
	/// </summary>
	public void RemoveObjectFromFX(GameObject fxObject, MatFXID fxID)
	{
		MaterialFXController fx = GetFX(fxID);
		if(fx){
			fx.RemoveFXRenderers(fxObject);
		}
	}

	/// <summary>
	/// A running effect is left alone, so objects joining later pick up its current state.
	/// </summary>
	public void StartFXIfNeeded(MatFXID fxID)
	{
		MaterialFXController fx = GetFX(fxID);
		if(fx && !fx.IsRunningFX()){
			fx.StartFX();
		}
	}

	protected MaterialFXController GetFX(MatFXID fxID)
	{
		int index = (int)fxID;
		if(fxControllers == null || index >= fxControllers.Length || !fxControllers[index]){
			Debug.Log("Warning: SharedMatFXController has no effect for " + fxID);
			return null;
		}
		return fxControllers[index];
	}
}
