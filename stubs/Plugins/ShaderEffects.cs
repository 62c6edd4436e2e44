// Stand-in for the 2D shader-effects plug-ins (not the real renderer): components holding the effect values the scripts set.
using UnityEngine;

public class _2dxFX_BlackHole : MonoBehaviour
{
	public float _Hole;
}

public class _2dxFX_DesintegrationFX : MonoBehaviour
{
	public float _Alpha;
	public float Seed;
	public float Desintegration;
}

public class _2dxFX_EnergyBar : MonoBehaviour
{
	public float BarProgress;
}

public class _2dxFX_CircleFade : MonoBehaviour
{
	public float _Offset;
}

public class _2dxFX_ColorRGB : MonoBehaviour
{
	public float _ColorR;
}

public class _2dxFX_BloodGreen : MonoBehaviour
{
	public float TurnToLiquid;
	public float Heat;
}

public class _2dxFX_DestroyedFX : MonoBehaviour
{
	public float Seed;
	public float Destroyed;
}

namespace Colorful
{
	// Camera blur: only the amount is kept.
	public class GaussianBlur : MonoBehaviour
	{
		public float Amount;
	}
}
