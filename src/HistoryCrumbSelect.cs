/*
 * Button for one HistoryCrumb that paints earned level icons and, when the crumb is fully
 * unlocked, raises playHistoryCrumb and plays the crumb's clip through HistoryCrumbPlayer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class HistoryCrumbSelect : MonoBehaviour
{
    public HistoryCrumb crumb;
    public List<Image> lvls = new List<Image>();
    public GameEvent playHistoryCrumb;
    void Start()
    {
        UpdateSelectUI();
    }

    public void UpdateSelectUI(){
        // Each index in lvls must also be valid in crumb.levels and crumb.levelIcons; locked
        // levels keep whatever sprite the Image already has.
        for (var i = 0; i < lvls.Count; i++)
        {
            if(crumb.levels[i] == true)
            lvls[i].sprite = crumb.levelIcons[i];
        }
    }

    public void ShowHistoryCrumb(){
        if(crumb.isFullyUnlocked){
            playHistoryCrumb.Raise();
            HistoryCrumbPlayer.instance.GetClip(crumb.historyClip);
            HistoryCrumbPlayer.instance.Play();
        } else {

        }
    }
    
}
