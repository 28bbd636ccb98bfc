/*
 * Walk-in house that shows its marker only while it can still be entered and, after a visit,
 * spawns four coins.
 */
using UnityEngine;

public class CashHouse : House
{
    [SerializeField] Transform walkInLine;
    private void Update()
    {
        walkInLine.gameObject.SetActive( CanWalkIn );
    }
    protected override void doneSpecialAction()
    {
        base.doneSpecialAction();
        for (int i=0;i< 4; i++)
        {
            // The second vector gets y between -0.88 and -0.08 and x between -2 and 2.
            MoneyManager.inst.createCoin(transform.position, -Vector3.up*(UnityEngine.Random.value+0.1f)*0.8f+Vector3.right*(UnityEngine.Random.value-0.5f)*4);
        }
    }
}
