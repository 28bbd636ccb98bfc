/*
 * Asset holding the coin rewards for watching an ad at game over and in the shop.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "MoneyBook", menuName = "ScrObj/MoneyBook")]
public class ScrObj_MoneyBook : ScriptableObject
{
    public int gameOverWatchAdRewardAmount = 10;
    public int shopGetCoinsAmount = 10;
}
