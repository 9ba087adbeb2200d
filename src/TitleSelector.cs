/*
 * Hides every object in all three arrays, then for ratings 1 to 3 shows index 0 of the matching
 * array plus one random entry at index 1 to 3.
 */
using UnityEngine;

public class TitleSelector : MonoBehaviour {

	public GameObject[] T1S;
	public GameObject[] T2S;
	public GameObject[] T3S;

	public void SelectTitle(int stars)
	{
		foreach (GameObject g in T1S) {
			g.SetActive(false);
		}
		foreach (GameObject g in T2S) {
			g.SetActive(false);
		}
		foreach (GameObject g in T3S) {
			g.SetActive(false);
		}

		int random = Random.Range(1,4);

		// Other values leave everything hidden. Each array needs at least four entries.
		switch(stars)
		{
		case 1:
			
			T1S[0].SetActive(true);
			T1S[random].SetActive(true);
			
			break;

		case 2:
			T2S[0].SetActive(true);
			T2S[random].SetActive(true);
			break;

		case 3:
			T3S[0].SetActive(true);
			T3S[random].SetActive(true);
			break;
		}	
	}
}
