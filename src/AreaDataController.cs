/*
 * Stores one area number, which stays -1 until set.
 */
using UnityEngine;

public class AreaDataController : MonoBehaviour
{
	private int areaNumber = -1;
	
	public int AreaNumber
	{
		get
		{
			return areaNumber;
		}
		set
		{
			areaNumber = value;
		}
	}
}
