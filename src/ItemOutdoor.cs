/*
 * Manages three pooled outdoor objects that scroll across the scene, each tied to a rewarded ad
 * bonus, and ends each granted bonus after enough distance has been travelled. Start builds the
 * three objects parked off screen and runs a connectivity check that decides whether outdoors may
 * be rolled. Every third frame, FixedUpdate enforces a distance gap after an outdoor is shown,
 * rolls for a new one on a timer, parks outdoors that have scrolled past the left side, and
 * expires active bonuses. ShowAd, given slot index 1 to 3, waits for an ad under a ten-second
 * limit and shows it. Its result callbacks then set the bonus flag and park that slot.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;


public class ItemOutdoor : MonoBehaviour
{
    [Header("Skins")]
    public SkinInventory skinInventory;

    [Header("Global Variables")]
    public FloatVariable globalScroolSpeed;
    public BoolVariable isScrolling;
    public BoolVariable vehicleActive;

    /// <summary>
    /// Accumulates only while outdoorActive is set and is reset to zero after each roll at
    /// checkTimer.
    /// </summary>
    private float timer;

    [Header("Analytics Variables")]
    public string currentOutdoor;
    public int currentDistance;

    [Space(20)]
    public GameObject outdoorPrefabDouble;
    public GameObject outdoorPrefabLife;
    public GameObject outdoorPrefabDistance;
    public BoolVariable outdoorActive;
    public GameEvent returnFromAd;



    [Space(20)]
    public FloatVariable distance;

    [Space(20)]
    public BoolVariable adDouble;
    public BoolVariable adLife;
    public BoolVariable adCrumbs;
    public float doubleDuration;
    public float lifeDuration;
    public float crumbsDuration;

    /// <summary>
    /// There are three slots, each made of a holder with a kinematic body and scroller plus the
    /// spawned instance under it. Slot 1 is double, 2 is life and 3 is crumbs, matching the indices
    /// used by ResetPos, ShowAd and the bonus checks.
    /// </summary>
    private GameObject outdoorHolder1;
    private GameObject outdoorHolder2;
    private GameObject outdoorHolder3;
    /// <summary>
    /// Width of the most recently spawned instance's collider; all three slots share it for their
    /// launch position and off-screen test.
    /// </summary>
    private float outdoorColliderSize;
    private ScrollBackground scroll1;
    private ScrollBackground scroll2;
    private ScrollBackground scroll3;

    private GameObject outdoorDouble;
    private GameObject outdoorLife;
    private GameObject outdoorCrumbs;
    /// <summary>
    /// Each flag marks that the start distance of a granted bonus has been sampled; the matching
    /// Call method clears it so the next grant resamples.
    /// </summary>
    private bool sampleDistance1;
    private float startDistance1;
    private bool sampleDistance2;
    private float startDistance2;
    private bool sampleDistance3;
    private float startDistance3;

    private bool sampleDistanceMargin;
    private float startDistanceMargin;
    public BoolVariable doubleCalled;
    public BoolVariable lifeCalled;
    public BoolVariable crumbsCalled;
    public BoolVariable outdoorShown;
    public GameEvent adShown;
    public float minDistanceMargin = 300f;
    public float probability = 1f;
    public float checkTimer = 10f;
    private float deltaDistance;
    /// <summary>
    /// Cleared when an ad wait starts and set once the ad is ready; WaitLimit reads it after ten
    /// seconds.
    /// </summary>
    private bool adLoaded;
    private int adRequests;
    public float scrollSpeed = 5f;

    /// <summary>
    /// Parking spot for idle holders. Its x of 15 lies right of the off-screen threshold 6 - size,
    /// which never exceeds 6 for a non-negative size, so a parked outdoor is not reparked.
    /// </summary>
    public Vector2 outdoorPoolPos = new Vector2(15f, -35f);


    /// <summary>
    /// FixedUpdate does its work only on frames whose count is a multiple of this value.
    /// </summary>
    private int interval = 3;

    void Start()
    {
        // The three calls fill the slots in order, so outdoorPrefabDistance ends up in the crumbs
        // slot.
        SpawnOutdoor(outdoorPrefabDouble);
        SpawnOutdoor(outdoorPrefabLife);
        SpawnOutdoor(outdoorPrefabDistance);

        // Until the request completes, outdoorActive keeps its prior value; an error sets it
        // false, so no outdoor is rolled.
        StartCoroutine(CheckInternetConnection((isConnected) =>
        {
            if (isConnected)
            {
                outdoorActive.value = true;
            }
            else
            {
                outdoorActive.value = false;
            }
        }));
    }

    /// <summary>
    /// Fills the first empty slot of the three; once all are filled, a further call does nothing.
    /// The instance gets a trigger collider and the holder a kinematic body driven by a
    /// ScrollBackground that shares the global scroll variables. The holder is parked at
    /// outdoorPoolPos with scroll speed 0 and the instance inactive.
    /// </summary>
    public void SpawnOutdoor(GameObject outdoorPrefab)
    {
        if (outdoorDouble == null)
        {
            outdoorHolder1 = new GameObject("Outdoor Holder1");
            outdoorHolder1.transform.SetParent(gameObject.transform);
            outdoorDouble = Instantiate(outdoorPrefab, outdoorHolder1.transform);

            Rigidbody2D holderRb = outdoorHolder1.AddComponent<Rigidbody2D>();
            holderRb.bodyType = RigidbodyType2D.Kinematic;
            BoxCollider2D outdoorCollider = outdoorDouble.AddComponent<BoxCollider2D>();
            outdoorCollider.isTrigger = true;
            // Overwrites the shared width, so the last slot spawned decides it for all three.
            outdoorColliderSize = outdoorCollider.size.x;
            outdoorHolder1.transform.position = outdoorPoolPos;

            scroll1 = outdoorHolder1.AddComponent<ScrollBackground>();
            scroll1.isScrolling = isScrolling;
            scroll1.globalScrollSpeed = globalScroolSpeed;
            scroll1.rb2d = holderRb;
            scroll1.scrollSpeed = 0;
            outdoorDouble.SetActive(false);

        }
        else if (outdoorLife == null)
        {
            outdoorHolder2 = new GameObject("Outdoor Holder2");
            outdoorHolder2.transform.SetParent(gameObject.transform);
            outdoorLife = Instantiate(outdoorPrefab, outdoorHolder2.transform);

            Rigidbody2D holderRb = outdoorHolder2.AddComponent<Rigidbody2D>();
            holderRb.bodyType = RigidbodyType2D.Kinematic;
            BoxCollider2D outdoorCollider = outdoorLife.AddComponent<BoxCollider2D>();
            outdoorCollider.isTrigger = true;
            outdoorColliderSize = outdoorCollider.size.x;
            outdoorHolder2.transform.position = outdoorPoolPos;

            scroll2 = outdoorHolder2.AddComponent<ScrollBackground>();
            scroll2.isScrolling = isScrolling;
            scroll2.globalScrollSpeed = globalScroolSpeed;
            scroll2.rb2d = holderRb;
            scroll2.scrollSpeed = 0;
            outdoorLife.SetActive(false);
        }
        else if (outdoorCrumbs == null)
        {
            outdoorHolder3 = new GameObject("Outdoor Holder3");
            outdoorHolder3.transform.SetParent(gameObject.transform);
            outdoorCrumbs = Instantiate(outdoorPrefab, outdoorHolder3.transform);

            Rigidbody2D holderRb = outdoorHolder3.AddComponent<Rigidbody2D>();
            holderRb.bodyType = RigidbodyType2D.Kinematic;
            BoxCollider2D outdoorCollider = outdoorCrumbs.AddComponent<BoxCollider2D>();
            outdoorCollider.isTrigger = true;
            outdoorColliderSize = outdoorCollider.size.x;
            outdoorHolder3.transform.position = outdoorPoolPos;

            scroll3 = outdoorHolder3.AddComponent<ScrollBackground>();
            scroll3.isScrolling = isScrolling;
            scroll3.globalScrollSpeed = globalScroolSpeed;
            scroll3.rb2d = holderRb;
            scroll3.scrollSpeed = 0;
            outdoorCrumbs.SetActive(false);

        }
    }

    void FixedUpdate()
    {
        // FixedUpdate may run several times or not at all in one frame, so this gate counts
        // rendered frames, not physics steps.
        if (Time.frameCount % interval == 0)
        {
            if (outdoorShown.value)
            {
                // The first step after an outdoor is shown records the distance and suspends
                // rolling. For example, if shown at 1200 with the default margin of 300, rolling
                // resumes once distance passes 1500.
                if (!sampleDistanceMargin)
                {
                    startDistanceMargin = distance.value;
                    outdoorActive.value = false;
                    sampleDistanceMargin = true;
                }

                deltaDistance = Mathf.Abs(distance.value - startDistanceMargin);

                if (deltaDistance > minDistanceMargin)
                {
                    outdoorActive.value = true;
                    sampleDistanceMargin = false;
                    outdoorShown.value = false;
                }
            }

            if (outdoorActive.value)
            {
                // Inside FixedUpdate, Time.deltaTime returns the fixed step, so with a 0.02 s step
                // and the default checkTimer of 10 this needs 500 gated steps.
                timer = timer + Time.deltaTime;
                if (timer >= checkTimer)
                {
                    // Integer Random.Range excludes the upper bound and gives 0 to 99, so the
                    // default probability of 1 passes on 0 or 1, two chances in a hundred.
                    if (Random.Range(0, 100) <= probability)
                    {
                        // Each branch draws again. Double is picked on a draw of 0 to 33,
                        // otherwise life on a fresh draw of 0 to 66, otherwise crumbs. A type
                        // whose Called flag is set is passed over, and if all three are set
                        // nothing spawns.
                        if (Random.Range(0, 100) <= 33 && !doubleCalled.value)
                        {
                            CallOutdoorDouble();
                            // vehicleActive stays false while an outdoor is on screen and is set
                            // true again when that outdoor is parked after leaving.
                            vehicleActive.value = false;

                        }
                        else if (Random.Range(0, 100) <= 66 && !lifeCalled.value)
                        {
                            CallOutdoorLife();
                            vehicleActive.value = false;

                        }
                        else if (!crumbsCalled.value)
                        {
                            CallOutdoorCrumbs();
                            vehicleActive.value = false;
                        }

                    }

                    timer = 0f;

                }
            }

            // An outdoor counts as gone once its x drops below 6 - outdoorColliderSize; with a
            // width of 20, that is x < -14.
            if (outdoorDouble.transform.position.x < -(outdoorColliderSize - 6f))
            {
                ResetPos(1);
                vehicleActive.value = true;

            }

            if (outdoorLife.transform.position.x < -(outdoorColliderSize - 6f))
            {
                ResetPos(2);
                vehicleActive.value = true;

            }

            if (outdoorCrumbs.transform.position.x < -(outdoorColliderSize - 6f))
            {
                ResetPos(3);
                vehicleActive.value = true;

            }
            // When an ad result sets a bonus flag, the first step samples the distance, and the
            // flag is cleared once distance has moved more than doubleDuration from there. For
            // example, sampled at 800 with a duration of 250, the bonus ends after 1050.
            if (adDouble.value)
            {
                if (!sampleDistance1)
                {
                    vehicleActive.value = true;
                    startDistance1 = distance.value;
                    sampleDistance1 = true;
                }

                float deltaDistance1 = Mathf.Abs(distance.value - startDistance1);

                if (deltaDistance1 > doubleDuration)
                {
                    adDouble.value = false;
                }
            }

            if (adLife.value)
            {
                if (!sampleDistance2)
                {
                    vehicleActive.value = true;
                    startDistance2 = distance.value;
                    sampleDistance2 = true;
                }

                float deltaDistance2 = Mathf.Abs(distance.value - startDistance2);

                if (deltaDistance2 > lifeDuration)
                {
                    adLife.value = false;
                }
            }

            if (adCrumbs.value)
            {
                if (!sampleDistance3)
                {
                    vehicleActive.value = true;
                    startDistance3 = distance.value;
                    sampleDistance3 = true;
                }

                float deltaDistance3 = Mathf.Abs(distance.value - startDistance3);

                if (deltaDistance3 > crumbsDuration)
                {
                    adCrumbs.value = false;
                }
            }
        }
    }


    /// <summary>
    /// Activates the double slot and clears its bonus sample so a later grant measures from its own
    /// start. It then launches the holder from x = outdoorColliderSize at scrollSpeed;
    /// CallOutdoorLife and CallOutdoorCrumbs do the same for slots 2 and 3.
    /// </summary>
    public void CallOutdoorDouble()
    {
        currentOutdoor = "double";
        outdoorShown.value = true;
        doubleCalled.value = true;
        outdoorDouble.SetActive(true);
        sampleDistance1 = false;
        scroll1.scrollSpeed = scrollSpeed;
        outdoorHolder1.transform.position = new Vector2(outdoorColliderSize, 0);

    }

    public void CallOutdoorLife()
    {
        currentOutdoor = "life";
        outdoorShown.value = true;
        lifeCalled.value = true;
        outdoorLife.SetActive(true);
        sampleDistance2 = false;
        scroll2.scrollSpeed = scrollSpeed;
        outdoorHolder2.transform.position = new Vector2(outdoorColliderSize, 0);

    }

    public void CallOutdoorCrumbs()
    {
        currentOutdoor = "crumbs";
        outdoorShown.value = true;
        crumbsCalled.value = true;
        outdoorCrumbs.SetActive(true);
        sampleDistance3 = false;
        scroll3.scrollSpeed = scrollSpeed;
        outdoorHolder3.transform.position = new Vector2(outdoorColliderSize, 0);

    }

    /// <summary>
    /// Parks a slot at outdoorPoolPos, hides its instance and stops its scroller; an index outside
    /// 1 to 3 does nothing.
    /// </summary>
    private void ResetPos(int index)
    {
        if (index == 1)
        {
            outdoorHolder1.transform.position = outdoorPoolPos;
            outdoorDouble.SetActive(false);
            scroll1.scrollSpeed = 0;

        }
        else if (index == 2)
        {
            outdoorHolder2.transform.position = outdoorPoolPos;
            outdoorLife.SetActive(false);
            scroll2.scrollSpeed = 0;
        }
        else if (index == 3)
        {
            outdoorHolder3.transform.position = outdoorPoolPos;
            outdoorCrumbs.SetActive(false);
            scroll3.scrollSpeed = 0;
        }
    }

    /// <summary>
    /// Records the distance for analytics before the ad wait starts.
    /// </summary>
    public void ShowAd(int index)
    {
        currentDistance = Mathf.RoundToInt(distance.value);
        StartCoroutine(WaitForAd(index));
    }

    /// <summary>
    /// Shows a loading popup, starts the ten-second limit and polls Advertisement.IsReady once per
    /// frame; when it reports ready, the ad is shown with the result callback for that slot. An
    /// index outside 1 to 3 shows the popup and starts the limit but never shows an ad.
    /// </summary>
    IEnumerator WaitForAd(int index)
    {
        PopUpManager.instance.ShowMessage(TextLocalizationManager.instance.GetLocalizedValue("title_ad_loading"), 0f);
        adLoaded = false;
        StartCoroutine(WaitLimit());

        if (index == 1)
        {
            while (!Advertisement.IsReady())
            {
                yield return null;
            }
            // Setting adLoaded before the limit fires keeps WaitLimit from showing the limit
            // message.
            adLoaded = true;
            var options = new ShowOptions { resultCallback = AdShowResultForDouble };
            Advertisement.Show(options);
            
        }
        else if (index == 2)
        {
            while (!Advertisement.IsReady())
            {
                yield return null;
            }
            adLoaded = true;
            var options = new ShowOptions { resultCallback = AdShowResultForLife };
            Advertisement.Show(options);
        }
        else if (index == 3)
        {
            while (!Advertisement.IsReady())
            {
                yield return null;
            }
            adLoaded = true;
            var options = new ShowOptions { resultCallback = AdShowResultForCrumbs };
            Advertisement.Show(options);
            
        }
    }

    public IEnumerator WaitLimit()
    {
        int request = ++adRequests;
        yield return new WaitForSecondsRealtime(10f);
        // Only the latest request's limit applies; an earlier one would cut a newer wait short.
        if (!adLoaded && request == adRequests)
        {
            PopUpManager.instance.ShowMessage(TextLocalizationManager.instance.GetLocalizedValue("title_ad_loading_limit"), 0f);
            // StopAllCoroutines ends every coroutine on this behaviour, including the polling loop
            // in WaitForAd, so no ad is shown late.
            StopAllCoroutines();
        }
    }

    /// <summary>
    /// Only a finished ad grants the bonus: it sets adDouble, raises returnFromAd then adShown, and
    /// parks slot 1. A failed ad shows a message and a skipped one does nothing; the life and
    /// crumbs handlers mirror this for slots 2 and 3.
    /// </summary>
    public void AdShowResultForDouble(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Failed:
                PopUpManager.instance.ShowMessage(TextLocalizationManager.instance.GetLocalizedValue("title_ad_failed"), 0f);
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Finished:
                adDouble.value = true;
                returnFromAd.Raise();
                adShown.Raise();
                ResetPos(1);
                break;
            default:
                break;
        }
    }

    public void AdShowResultForLife(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Failed:
                PopUpManager.instance.ShowMessage(TextLocalizationManager.instance.GetLocalizedValue("title_ad_failed"), 0f);
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Finished:
                adLife.value = true;
                returnFromAd.Raise();
                adShown.Raise();
                ResetPos(2);
                break;
            default:
                break;
        }
    }

    public void AdShowResultForCrumbs(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Failed:
                PopUpManager.instance.ShowMessage(TextLocalizationManager.instance.GetLocalizedValue("title_ad_failed"), 0f);

                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Finished:
                adCrumbs.value = true;
                returnFromAd.Raise();
                adShown.Raise();
                ResetPos(3);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Makes one web request and passes true to the callback when it finishes without error, false
    /// otherwise, then disposes the request.
    /// </summary>
    private IEnumerator CheckInternetConnection(System.Action<bool> action)
    {
        WWW www = new WWW("http://google.com");
        yield return www;
        if (www.error != null)
        {
            action(false);
        }
        else
        {
            action(true);
        }
        www.Dispose();
    }
}
