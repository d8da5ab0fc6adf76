/*
 * Rebuilds a panel of HistoryCrumbSelect buttons each time the object is enabled, clearing old
 * children and choosing a prefab by how many levels each crumb has.
 */
using System.Collections.Generic;
using UnityEngine;

public class HistoryCrumbSelectUI : MonoBehaviour
{
    /// <summary>
    /// Prefabs for crumbs with 3, 4 and 7 levels; each must carry a HistoryCrumbSelect component.
    /// </summary>
    public GameObject selectButton3, selectButton4, selectButton7;
    public List<HistoryCrumb> historyCrumbs = new List<HistoryCrumb>();

    private void OnEnable() {
        UpdateHistoryCrumbPanel();
    }

    public void UpdateHistoryCrumbPanel(){
        // Destroy takes effect at the end of the frame, so the old children are still present
        // while the new buttons are parented.
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
        if(historyCrumbs.Count != 0){
            foreach (var crumb in historyCrumbs)
            {
                // Crumbs whose level count is not 3, 4 or 7 get no button.
                if(crumb.levels.Count == 3){
                    var crumbButton = Instantiate(selectButton3);
                    // Passing false keeps the button's local layout relative to the panel instead
                    // of its world position.
                    crumbButton.transform.SetParent(gameObject.transform, false);
                    var crumbSelect = crumbButton.GetComponent<HistoryCrumbSelect>();
                    // The crumb is assigned before the new button's Start runs, so UpdateSelectUI
                    // there reads this crumb.
                    crumbSelect.crumb = crumb;
                } else if(crumb.levels.Count == 4){
                    var crumbButton = Instantiate(selectButton4);
                    crumbButton.transform.SetParent(gameObject.transform, false);
                    var crumbSelect = crumbButton.GetComponent<HistoryCrumbSelect>();
                    crumbSelect.crumb = crumb;
                } else if(crumb.levels.Count == 7){
                    var crumbButton = Instantiate(selectButton7);
                    crumbButton.transform.SetParent(gameObject.transform, false);
                    var crumbSelect = crumbButton.GetComponent<HistoryCrumbSelect>();
                    crumbSelect.crumb = crumb;
                }
            }
        }
    }
}
