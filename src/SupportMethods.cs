/*
 * Static helpers for random unit vectors and signs, int/bool conversion, formatting seconds as
 * two-digit minutes and seconds, zero padding, and comparing MonoBehaviours by GameObject name.
 * The time formatters call FloorToIntTime before checking the 99-minute cap.
 */
using UnityEngine;

public class SupportMethods{
	
	public SupportMethods(){
	
	}

	public static Vector3 RandomNormalizedVector3(){
		int x = RandomSign();
		int y = RandomSign();
		int z = RandomSign();
		// Each axis gets a random magnitude in 0..1 with its own random sign, then the vector is
		// scaled to length one.
		Vector3 vector = new Vector3(x * Random.value, y * Random.value, z * Random.value);

		return vector.normalized;
	}

	public static int RandomSign(){
		int sign;
		if(Random.value > 0.5f){
			sign = 1;
		}
		else{
			sign = -1;
		}

		return sign;
	}

	public static bool IntToBool(int i){
		// Only positive values map to true; zero and negatives give false.
		if(i > 0){
			return true;
		}else{
			return false;
		}

	}

	public static int BoolToInt(bool b){
		if(b == true){
			return 1;
		}else{
			return 0;
		}
	}

	public static string FloatTimeToMinsSecs(float fTime){
		if(fTime < 0){
			return "--:--";
		}

		var m = FloorToIntTime(fTime / 60.0f);

		if(m > 99){
			return "--:--";
		}
		
		var mm = (m < 10) ? "0" + m : "" + m;
		
		// For example 125.7 seconds gives m = 2 and s = 5, so the result is "02:05".
		var s = FloorToIntTime(fTime % 60.0f);
		var ss = (s < 10) ? "0" + s : "" + s;
		
		return mm + ":" + ss;
	}

	public static string FloatTimeToMinsSecsV2(float fTime){
		if(fTime < 0){
			return "--'--''";
		}
		
		var m = FloorToIntTime(fTime / 60.0f);
		
		if(m > 99){
			// Here times past 99 minutes show a capped value instead of dashes.
			return "99'59''";
		}
		
		var mm = (m < 10) ? "0" + m : "" + m;
		
		var s = FloorToIntTime(fTime % 60.0f);
		var ss = (s < 10) ? "0" + s : "" + s;
		
		return mm + "\'" + ss + "\'\'";
	}

	public static string FillNumberWithLeftZeros(int number, int maxDigits){
		
		var numberString = number.ToString();
		
		// If the number already has maxDigits or more characters this is zero or negative, and no
		// zeros are added.
		var ceros = maxDigits - numberString.Length;
		
		for(var i = 0; i < ceros; ++i){
			numberString = "0" + numberString;
		}
		
		return numberString;
	}

	public static int BehaviourObjectNameCompare(MonoBehaviour b1, MonoBehaviour b2){
		return string.Compare(b1.gameObject.name, b2.gameObject.name);
	}


	public static int FloorToIntTime(float time){
		
		var flooredTime = Mathf.FloorToInt(time);
		
		// Values at or above 2^31 cannot fit in an int, so they are clamped to int.MaxValue.
		if(time >= 2147483648.0f){
			return int.MaxValue;
		}
		
		return flooredTime;
	}


}
