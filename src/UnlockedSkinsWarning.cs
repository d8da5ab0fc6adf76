/*
 * In the gold edition, grants each skin whose distancePrice equals the current distance: shows a
 * localized popup, adds the skin to the inventory, marks it bought and raises its SkinBuy event.
 * Non-gold builds do nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class UnlockedSkinsWarning : MonoBehaviour
{
    public FloatVariable distance;
    public List<Skin> availableSkins = new List<Skin>();
    public SkinInventory skinInventory;
    /// <summary>
    /// Read once in Start; until then CheckSkinUnlock does nothing.
    /// </summary>
    private bool isGold;

    private void Start() {
        if(GoldVersionManager.instance.isGold){
            isGold = true;
        }
    }

    public void CheckSkinUnlock(){
        
        if(isGold){
            for (int i = 0; i < availableSkins.Count; i++)
            {
                
                // Uses exact float equality, so a distance of 100.5 does not unlock a skin priced
                // at 100; the buyed check stops a repeat grant.
                if(distance.value == availableSkins[i].distancePrice){
                if(availableSkins[i].buyed == false){
                    Debug.Log("show Unlock");
                    PopUpManager.instance.ShowMessage(TextLocalizationManager.instance.GetLocalizedValue("unlocked_skin") + TextLocalizationManager.instance.GetLocalizedValue(availableSkins[i].nameKey) + " !!!", 0.0f);
                    skinInventory.AddSkin(availableSkins[i]);
                    availableSkins[i].buyed = true;
                    availableSkins[i].SkinBuy.Raise();
                }
                } else {
                    Debug.Log("Not Unlocked");
                }
                
                
            }
        }
    }
}
