/*
 * Asset describing an unlockable history entry: display data, a video clip and one unlock flag per
 * level, with isFullyUnlocked recomputed so it is true only when every flag is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

[CreateAssetMenu(fileName = "New History Crumb", menuName = "History Crumb")]
public class HistoryCrumb : ScriptableObject
{
    public new string name; 
    public Sprite icon;
    [TextArea]
    public string description;
    public VideoClip historyClip;
    
    [Space(20)]
    public bool isFullyUnlocked;

    [Header("Localzation Keys")]
    public string nameKey;

    [Header("Levels")]
    public List<bool> levels = new List<bool>();
    public List<Sprite> levelIcons = new List<Sprite>();

    private void OnEnable() {
        CheckFullyUnlocked();
    }

    /// <summary>
    /// lvl is 1-based: UnlockLevel(1) sets levels[0]. Values above levels.Count are ignored;
    /// callers must pass 1 or more.
    /// </summary>
    public void UnlockLevel(int lvl){
        lvl -= 1;
        if(lvl < levels.Count){
            levels[lvl] = true;
        } else {
            
        }
        CheckFullyUnlocked();
    }

    /// <summary>
    /// An empty levels list counts as fully unlocked.
    /// </summary>
    public void CheckFullyUnlocked(){
        foreach (var l in levels)
        {
            if(l == false){
                isFullyUnlocked = false;
                return;
            }
        }
        isFullyUnlocked = true;
    }
}
