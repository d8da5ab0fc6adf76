/*
 * Freezes the game by setting Time.timeScale to zero for a given real-time duration, then restores
 * it to 1; WaitForSecondsRealtime keeps counting while time is stopped.
 */
using System.Collections;
using UnityEngine;

public class FrameHold : MonoBehaviour
{
    public float holdTime;


    public void FrameHoldMethod()
    {

        StartCoroutine(FrameStop(holdTime));


    }


    public void FrameHoldFor(float hTime)
    {

        StartCoroutine(FrameStop(hTime));


    }

    IEnumerator FrameStop(float hold)
    {

        Time.timeScale = 0f;

        yield return new WaitForSecondsRealtime(hold);

        Time.timeScale = 1f;

    }
}
