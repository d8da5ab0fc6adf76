/*
 * Staggers the start-up of gameplay systems. Awake switches them all off and clears
 * gameplayActivated, then Start runs one of two coroutines that turns them back on one at a time
 * in a fixed order, canvases last. The timed path first waits for bundlesLoaded for at most about
 * five seconds, then spaces each activation by delay seconds. The per-frame path waits one frame
 * between steps. Both paths end by raising gameplaySystemsLoaded and setting gameplayActivated.
 */
using System.Collections;
using UnityEngine;

public class InitializationTimeSlicing : MonoBehaviour
{
    public bool frameDelay;
    [Space(5)]
    public GameObject sceneMaster;
    public GameObject crumbSystem;
    public GameObject vehicleSystem;
    public GameObject backgroundSystem;
    public GameObject distanceSystem;
    public GameObject playerSystem;
    public GameObject canvases;

    [Space(5)]
    public GameEvent gameplaySystemsLoaded;
    public BoolVariable gameplayActivated;
    public BoolVariable bundlesLoaded;

    public float delay = 0.5f;


    private bool loadLimit;
    private bool jumpLoad;

    private void Awake()
    {
        gameplayActivated.value = false;
        sceneMaster.SetActive(false);
        playerSystem.SetActive(false);
        crumbSystem.SetActive(false);
        vehicleSystem.SetActive(false);
        backgroundSystem.SetActive(false);
        distanceSystem.SetActive(false);
        canvases.SetActive(false);
    }

    public void Start()
    {
        loadLimit = false;
        jumpLoad = false;
        if (frameDelay == false)
        {
            StartCoroutine(SetSystemsActive());
        }
        else
        {
            StartCoroutine(SetSystemsActivePerFrame());
        }
    }

    /// <summary>
    /// Runs alongside the bundle wait and sets loadLimit after five seconds, which lets
    /// SetSystemsActive stop waiting when bundles never load.
    /// </summary>
    private IEnumerator LoadLimit()
    {
        yield return new WaitForSeconds(5f);
        loadLimit = true;
    }

    IEnumerator SetSystemsActive()
    {
        StartCoroutine(LoadLimit());
        // Polls every 0.05 s; once loadLimit is set, jumpLoad is raised and the loop ends on its
        // next check without yielding again.
        while ((!bundlesLoaded.value) && (jumpLoad == false))
        {
            if (loadLimit == false)
            {
                yield return new WaitForSeconds(0.05f);
            }
            else
            {
                jumpLoad = true;
            }
        }
        sceneMaster.SetActive(true);
        // With the default delay of 0.5 s, canvases come on about 3 s after sceneMaster, after six
        // waits.
        yield return new WaitForSeconds(delay);
        backgroundSystem.SetActive(true);
        yield return new WaitForSeconds(delay);
        crumbSystem.SetActive(true);

        yield return new WaitForSeconds(delay);
        vehicleSystem.SetActive(true);
        yield return new WaitForSeconds(delay);

        distanceSystem.SetActive(true);
        yield return new WaitForSeconds(delay);
        playerSystem.SetActive(true);
        yield return new WaitForSeconds(delay);
        canvases.SetActive(true);
        // Here the event is raised before gameplayActivated is set, while the per-frame path sets
        // the flag first.
        gameplaySystemsLoaded.Raise();
        gameplayActivated.value = true;
    }

    /// <summary>
    /// Per-frame path skips the bundle wait and turns one system on per frame, canvases last.
    /// </summary>
    IEnumerator SetSystemsActivePerFrame()
    {
        sceneMaster.SetActive(true);
        yield return new WaitForEndOfFrame();
        backgroundSystem.SetActive(true);
        yield return new WaitForEndOfFrame();
        crumbSystem.SetActive(true);
        yield return new WaitForEndOfFrame();
        vehicleSystem.SetActive(true);

        yield return new WaitForEndOfFrame();
        distanceSystem.SetActive(true);
        yield return new WaitForEndOfFrame();
        playerSystem.SetActive(true);
        yield return new WaitForEndOfFrame();
        canvases.SetActive(true);
        gameplayActivated.value = true;
        gameplaySystemsLoaded.Raise();
    }

   
}
