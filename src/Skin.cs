/*
 * A skin asset holding a localization key, a distance price, an owned flag and its buy event.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Skin", menuName = "Skins/Skin")]
public class Skin : ScriptableObject
{
    [Header("Localization Keys")]
    public string nameKey;
    public float distancePrice;
    public bool buyed;
    public GameEvent SkinBuy;
}
