/*
 * Lets a spawner set the particle renderer's sorting order.
 */
using UnityEngine;

public class VisualFx : MonoBehaviour {

	[SerializeField] private ParticleSystemRenderer mainVfx;

    public void init(int orderInLayer) {
        mainVfx.sortingOrder = orderInLayer;
    }

}
