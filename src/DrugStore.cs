/*
 * Walk-in house that shows its marker only while it can still be entered and heals the visitor by
 * 4 when the visit ends.
 */
using UnityEngine;

public class DrugStore : House
{
    [SerializeField] Transform walkInLine;
    private void Update()
    {
        walkInLine.gameObject.SetActive( CanWalkIn );
    }
    protected override void doneSpecialAction()
    {
        var health = lockedChar.GetComponent<Health>();
        if (health != null)
        {
            health.heal(4,null);
        }
        base.doneSpecialAction();
    }
}
