/*
 * A list of owned skins kept as an asset; AddSkin ignores a skin already present, so each skin
 * appears once.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New Skin Inventory", menuName = "Skins/Skin Inventory")]
public class SkinInventory : ScriptableObject
{
    public List<Skin> skins = new List<Skin>();

    public void AddSkin(Skin skin)
    {
        if (!skins.Contains(skin))
        {
            skins.Add(skin);
        }
    }
}
