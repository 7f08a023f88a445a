using UnityEngine;

namespace com.quavalia.fenmero
{
	/// <summary>
	/// Tiling of a channel texture after matching its orientation to the main texture, and the
	/// rotation (0 or 90) that the swap adds.
	/// </summary>
	public class ExchangeInfo
	{
		public Vector2 Tiling { get; private set; }
		public float DeltaRotation { get; private set; }

		public ExchangeInfo(float xTiling, float yTiling, float deltaRotation)
		{
			Tiling = new Vector2(xTiling, yTiling);
			DeltaRotation = deltaRotation;
		}
	}
}
