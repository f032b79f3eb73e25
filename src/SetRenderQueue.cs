using UnityEngine;

// Simple script that sets the render queue of the renderer's materials, ensuring they are properly sorted.
[RequireComponent(typeof(Renderer))]
[AddComponentMenu("Effects/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour {
	public int[] queues;
	public int queue = 1;

	protected void Start() {
		// Nothing changes when queues is null, not even queue.
		if(renderer && renderer.sharedMaterial && queues != null) {
			// The first material gets queue, then queues[0] overrides it if present. Extra entries
			// on either side are ignored, and shared materials affect every renderer using them.
			renderer.sharedMaterial.renderQueue = queue;
			for(var i = 0; (i < queues.Length && i < renderer.sharedMaterials.Length); ++i)
				renderer.sharedMaterials[i].renderQueue = queues[i];
		}
	}
}
