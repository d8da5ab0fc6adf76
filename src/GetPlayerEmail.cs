/*
 * Counts play sessions in PlayerPrefs and, when the count reaches 1, 3 and 7, raises one GameEvent
 * per threshold to add the player's email to a mailing list, each at most once per install. Start
 * loads the stored count and starts a connectivity probe whose result sets hasInternet.
 * AddToSessions must be called once per session to bump the count and run the threshold checks,
 * which do nothing until the probe has reported success. A separate coroutine instantiates the
 * rate-us panel after a one-second real-time delay when the count is above 7 or above 14.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GetPlayerEmail : MonoBehaviour
{
    /// <summary>
    /// Mirrors the persisted "email_sessions" counter; the threshold checks read PlayerPrefs
    /// directly, not this field.
    /// </summary>
    public int sessions;
    public GameEvent sendEmailBase;
    public GameEvent sendEmailBasePtBr;
    public GameEvent sendEmailNormal;
    public GameEvent sendEmailSpecial;

    [Space(10)]
    public GameObject RateUsPanel;
    
    public string email;

    [Space(10)]
    public PlayerConfiguration playerConfig;
    /// <summary>
    /// Stays false until the probe started in Start reports success, so no list event fires before
    /// the request has finished.
    /// </summary>
    private bool hasInternet;
    // Start is called before the first frame update
    void Start()
    {
        email = GooglePlayManager.instance.email;
        // Without the key, sessions keeps its Inspector value.
        if (PlayerPrefs.HasKey("email_sessions"))
        {
            sessions = PlayerPrefs.GetInt("email_sessions");
        }
        // The callback runs only when the request completes, possibly several frames after Start,
        // so AddToSessions calls made before then see hasInternet as false.
        StartCoroutine(CheckInternetConnection((isConnected) => {
         // handle connection status here
         if (isConnected)
         {
            hasInternet = true;
         }
         else
         {
            hasInternet = false;
         }
     }));
    }

    public void AddToSessions()
    {
        email = GooglePlayManager.instance.email;
        // The first session ever writes 1; later ones read, add one and write back, so after the
        // third call the key holds 3.
        if (!PlayerPrefs.HasKey("email_sessions"))
        {
            PlayerPrefs.SetInt("email_sessions", 1);
            sessions = PlayerPrefs.GetInt("email_sessions");

        }
        else
        {
            PlayerPrefs.SetInt("email_sessions", PlayerPrefs.GetInt("email_sessions") + 1);
            sessions = PlayerPrefs.GetInt("email_sessions");
        }
        CheckSendEmail();
    }

    void CheckSendEmail()
    {
        // Each block writes its flag before raising its event, so a list is only ever sent to
        // once. With the count at 7 and no flags set, all three events fire in the same call.
        if (PlayerPrefs.GetInt("email_sessions") >= 1 && !PlayerPrefs.HasKey("sent_to_base_list") && hasInternet)
        {
            PlayerPrefs.SetInt("sent_to_base_list", 1);
            // The language is compared as an exact string; any other value takes the default base
            // list.
            if(playerConfig.language == "Portuguese"){
                sendEmailBasePtBr.Raise();
            } else {
                sendEmailBase.Raise();
            }
        }

        if (PlayerPrefs.GetInt("email_sessions") >= 3 && !PlayerPrefs.HasKey("sent_to_normal_list") && hasInternet)
        {
            PlayerPrefs.SetInt("sent_to_normal_list", 1);
            sendEmailNormal.Raise();
        }

        if (PlayerPrefs.GetInt("email_sessions") >= 7 && !PlayerPrefs.HasKey("sent_to_special_list") && hasInternet)
        {
            PlayerPrefs.SetInt("sent_to_special_list", 1);
            sendEmailSpecial.Raise();
        }
    }

    /// <summary>
    /// Reports true when the request finishes with no error and false otherwise, so any HTTP or
    /// network failure counts as offline.
    /// </summary>
    IEnumerator CheckInternetConnection(System.Action<bool> action)
    {
        WWW www = new WWW("http://google.com");
        yield return www;
        if (www.error != null)
        {
            action.Invoke(false);
        }
        else
        {
            action.Invoke(true);
        }
        www.Dispose();
    }

    public void EmailSendSuccess()
    {
    }

    public void EmailSendFail()
    {
    }

   public void CheckRateUSFunction(){
    StartCoroutine(CheckRateUs());
   }

   IEnumerator CheckRateUs(){
    Debug.Log("Rate Panel Function");
    yield return new WaitForSecondsRealtime(1);
    // The else-if branch runs only when the count is above 14, "rate_us_7" already exists and
    // "rate_us_15" does not, since a count above 14 always passes the first count check.
    if (PlayerPrefs.GetInt("email_sessions") > 7 && !PlayerPrefs.HasKey("rate_us_7") && hasInternet)
        {
            Instantiate(RateUsPanel);
            Debug.Log("Rate Panel Called");
        } else if (PlayerPrefs.GetInt("email_sessions") > 14 && !PlayerPrefs.HasKey("rate_us_15") && hasInternet)
        {
            Instantiate(RateUsPanel);
            Debug.Log("Rate Panel Called");
        }
   }
}
