/*
 * On Start, shows the object in one edition and hides it in the other: a gold build shows it when
 * ifGoldIsOff is false, a non-gold build when it is true.
 */
using UnityEngine;

public class SetActiveIfGold : MonoBehaviour
{
    public bool ifGoldIsOff;

    private void Start() {
        if(GoldVersionManager.instance.isGold){
            if(ifGoldIsOff){
                gameObject.SetActive(false);
            } else {
                gameObject.SetActive(true);
            }
        } else {
            if(ifGoldIsOff){
                gameObject.SetActive(true);
            } else {
                gameObject.SetActive(false);
            }
        }
    }
}
