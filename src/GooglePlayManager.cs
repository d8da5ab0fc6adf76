/*
 * The first instance is kept in instance, and any later copy destroys its whole game object. Also
 * holds the player's email.
 */
using UnityEngine;

public class GooglePlayManager : MonoBehaviour
{
    public static GooglePlayManager instance;
    [Header("Signed-in player")]
    public string email;

    private void Awake() {
        if(instance == null){
            instance = this;
        }

        if(instance != this){
            Destroy(this.gameObject);
        }
    }
}
