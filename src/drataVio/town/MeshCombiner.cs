using UnityEngine;

namespace drataVio.town
{
	/// <summary>
	/// Marks the town's static meshes that the engine combines into one draw; nothing to do here.
	/// </summary>
	public class MeshCombiner : MonoBehaviour
	{
	}
}
