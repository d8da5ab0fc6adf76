using System.Collections;
using TMPro;
using UnityEngine;

public class PopUpManager : MonoBehaviour
{
    public static PopUpManager instance;
    public GameObject popUp;
    public TextMeshProUGUI messageText;

    private void Awake() {
        if(instance == null){
            instance = this;
        }

        if(instance != this){
            Destroy(this.gameObject);
        }
    }

    public void ShowMessage(string message, float delay)
    {
        StartCoroutine(Show(message, delay));
    }

    /// <summary>
    /// Waits in real time, so the message also comes while time is scaled to zero.
    /// </summary>
    IEnumerator Show(string message, float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        messageText.text = message;
        popUp.SetActive(true);
    }
}
