using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New Save Load System", menuName = "Systems/Save Load System")]
public class SaveLoadSystem : ScriptableObject
{
    public SkinInventory skinInventory;
    public List<Skin> skins = new List<Skin>();

    /// <summary>
    /// Restores the inventory from each skin's saved buyed flag.
    /// </summary>
    public void LoadData()
    {
        foreach (var skin in skins)
        {
            if (skin.buyed)
            {
                skinInventory.AddSkin(skin);
            }
        }
    }
}
