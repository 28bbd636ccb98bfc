/*
 * Pushes every other creature within pushRadius away from this object by calling its Boid's
 * pushFromOutside; the owner and creatures without a Boid are skipped.
 */
using UnityEngine;
public class CreaturePusher : MonoBehaviour {

    [SerializeField] private Creature owner;

    [SerializeField] private float pushRadius = 1f;
    [SerializeField] private float pushForce = 4f;

    public void push(){
        Collider2D[] found = Physics2D.OverlapCircleAll(transform.position , pushRadius);
        foreach(Collider2D collider2D in found){
            Creature creature = collider2D.GetComponentInParent<Creature>();
            if (creature != null&&creature!=owner){
                Boid boid = creature.GetComponent<Boid>();
                if (boid!=null){
                    Vector3 pushVector = creature.transform.position - transform.position;
                    // Strength is pushForce times 1.5 to 2.5, so a pushForce of 4 gives 6 to 10.
                    Vector3 moveOrder = (pushVector).normalized * (pushForce + pushForce *(Random.value  + 0.5f));
                    boid.pushFromOutside(moveOrder);
                    Debug.Log("pushing: "+creature.name);
                }
            }
        }
    }
}
