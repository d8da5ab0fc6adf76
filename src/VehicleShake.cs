/*
 * Fires a one-off camera shake through EZCameraShake, scaling the base magnitude and roughness by
 * difficulty flags that the Set methods turn on.
 */
using EZCameraShake;
using UnityEngine;

public class VehicleShake : MonoBehaviour
{
    public bool easy, normal, hard, monster;
    [Space(20)]
    public float magnitude;
    public float roughness;
    [Space(20)]
    public float fadeIn;
    public float fadeOut;

    public Vector3 posInfluence = new Vector3(0, 0, 0);
    public Vector3 rotInfluence = new Vector3(0, 0, 0);

    public void Shake() {
        float tempMag = magnitude;
        float tempRough = roughness;
        // The flags stack because they are separate ifs and nothing here clears them: with normal
        // and hard both true, a magnitude of 2 becomes 2 × 1.2 × 1.3 = 3.12. Easy leaves the
        // values unchanged.
        if(easy){
            tempMag *= 1f;
            tempRough *= 1f;
        }
        if(normal){
            tempMag *= 1.2f;
            tempRough *= 1.2f;
        }
        if(hard){
            tempMag *= 1.3f;
            tempRough *= 1.3f;
        }
        if(monster){
            tempMag *= 1.4f;
            tempRough *= 1.4f;
        }
        CameraShaker.Instance.ShakeOnce(tempMag, tempRough, fadeIn, fadeOut, posInfluence, rotInfluence);
    }

    public void SetEasy(){
        easy = true;
    }
    public void SetNormal(){
        normal = true;
    }
    public void SetHard(){
        hard = true;
    }
    public void SetMonster(){
        monster = true;
    }
}
