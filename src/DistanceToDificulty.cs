/*
 * Raises the game's difficulty in tiers as the shared distance value grows, and with each tier
 * rescales the shared scroll speed, the telegraph time multiplier and the player animation speed.
 * Update checks the tiers from highest to lowest and applies the first one whose threshold is met
 * and whose one-shot flag is still clear. ChangeDificulty writes the new level, snapshots the
 * analytics fields and raises two events. Past 2500 the level instead alternates between 6 and 8
 * each time deltaDistance reaches 500. ResetChangeFlags and PepperActive let other code re-arm
 * tiers or skip them.
 */
using UnityEngine;

public class DistanceToDificulty : MonoBehaviour
{
   

    public FloatVariable distance;
    public FloatVariable dificulty;
    public FloatVariable globalScroll;
    public FloatVariable telegraphTimeMultiplier;
    public FloatVariable thisMatchDeaths;

    [Space(10)]
    public FloatVariable deltaDistance;

    public GameEvent dificultyChange;
    public GameEvent dificultyEventSend;

    [Header("Analytics Variables")]
    public int currentDificulty;
    public int currentDistance;
    public int currentMatchDeaths;

    [Space(10)]
    public bool dificultyLvl1Change;
    public bool dificultyLvl2Change;
    public bool dificultyLvl3Change;
    public bool dificultyLvl4Change;
    public bool dificultyLvl5Change;
    public bool dificultyLvl6Change;
    public bool dificultyLvl7Change;
    public bool dificultyLvl8Change;

    /// <summary>
    /// Toggle pair for the phase past 2500: Start arms loop1, so the first switch there applies
    /// level 6, the next level 8, then 6 again, and so on.
    /// </summary>
    private bool loop1;
    private bool loop2;

    public Animator playerAnim;

    void Start()
    {
        loop1 = true;
        loop2 = false;
    }

    void Update()
    {
        if (distance.value >= 2500f)
        {
            // deltaDistance is zeroed on each switch, so a switch happens once per 500 units it
            // gains after the previous one.
            if (deltaDistance.value >= 500f)
            {
                if (loop1)
                {
                    ChangeDificulty(6);
                    telegraphTimeMultiplier.value = 0.71f;
                    loop1 = false;
                    loop2 = true;
                    deltaDistance.value = 0;
                }
                else if (loop2)
                {
                    ChangeDificulty(8);
                    telegraphTimeMultiplier.value = 0.71f;
                    loop1 = true;
                    loop2 = false;
                    deltaDistance.value = 0;
                }
            }
        }
        else if (distance.value >= 2000f && dificultyLvl8Change == false)
        {
            ChangeDificulty(8);
            globalScroll.value *= 1f;
            playerAnim.speed = 1.1f;
            telegraphTimeMultiplier.value = 0.71f;
            dificultyLvl8Change = true;
        }
        else if (distance.value >= 1500f && dificultyLvl7Change == false)
        {
            ChangeDificulty(7);
            globalScroll.value *= 1f;
            playerAnim.speed = 1.1f;
            telegraphTimeMultiplier.value = 0.76f;
            dificultyLvl7Change = true;
        }
        else if (distance.value >= 1200f && dificultyLvl6Change == false)
        {
            ChangeDificulty(6);
            globalScroll.value *= 1.1f;
            telegraphTimeMultiplier.value = 0.76f;
            dificultyLvl6Change = true;
        }
        else if (distance.value >= 1000f && dificultyLvl5Change == false)
        {
            ChangeDificulty(5);
            globalScroll.value *= 1.1f;
            playerAnim.speed = 1.1f;
            telegraphTimeMultiplier.value = 0.76f;
            dificultyLvl5Change = true;
        }
        else if (distance.value >= 500f && dificultyLvl4Change == false)
        {
            ChangeDificulty(4);
            globalScroll.value *= 1.2f;
            playerAnim.speed = 1.1f;
            telegraphTimeMultiplier.value = 0.80f;
            dificultyLvl4Change = true;
        }
        else if (distance.value >= 200f && dificultyLvl3Change == false)
        {
            ChangeDificulty(3);
            globalScroll.value *= 1.3f;
            playerAnim.speed = 1.1f;
            telegraphTimeMultiplier.value = 0.83f;
            dificultyLvl3Change = true;
        }
        else if (distance.value >= 100f && dificultyLvl2Change == false)
        {
            ChangeDificulty(2);
            // Scroll factors compound: starting from 1 and firing tiers 2 to 6 in turn gives 1.1 ×
            // 1.3 × 1.2 × 1.1 × 1.1, about 2.08.
            globalScroll.value *= 1.1f;
            dificultyLvl2Change = true;
        }
        else if (distance.value < 100f && dificultyLvl1Change == false)
        {
            ChangeDificulty(1);
            dificultyLvl1Change = true;
        }
    }

    /// <summary>
    /// Fills the analytics snapshot fields before raising the events so listeners read the values
    /// for this change; dificultyEventSend is raised before dificultyChange.
    /// </summary>
    public void ChangeDificulty(int value)
    {
        dificulty.value = value;
        currentDistance = Mathf.RoundToInt(distance.value);
        currentDificulty = value;
        currentMatchDeaths = Mathf.RoundToInt(thisMatchDeaths.value);
        dificultyEventSend.Raise();
        dificultyChange.Raise();
    }

    public void ResetChangeFlags()
    {
        dificultyLvl1Change = false;
        dificultyLvl2Change = false;
        dificultyLvl3Change = false;
        dificultyLvl4Change = false;
        dificultyLvl5Change = false;
        dificultyLvl6Change = false;
    }

    public void PepperActive()
    {
        dificultyLvl1Change = true;
        dificultyLvl2Change = true;
        dificultyLvl3Change = true;
    }

    
}
