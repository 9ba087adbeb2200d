// Stand-in for UnityEngine's LayerMask (built-in layers plus the game's own layers on fixed numbers from 8).
namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] names = new string[32];

		/// <summary>
		/// Layer names are fixed here; Unity reads them from the project's layer settings.
		/// </summary>
		static LayerMask()
		{
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
			names[8] = "GUI";
			names[9] = "CameraRayCast";
			names[10] = "Touchable";
			names[11] = "FullRings";
			names[12] = "Items";
			names[13] = "ItemsAntiDefault";
			names[14] = "BreakableObject";
		}

		int mask;

		public static implicit operator int(LayerMask mask)
		{
			return mask.mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask m;
			m.mask = intVal;
			return m;
		}

		public static int NameToLayer(string layerName)
		{
			if (layerName == null)
				return -1;
			for (int i = 0; i < names.Length; i++)
				if (names[i] == layerName)
					return i;
			return -1;
		}
	}
}
