/*
 * Scene singleton that hands a clip to the StreamVideoOnCanvas on videoplayer and starts it;
 * GetClip must run before Play, since stream is only fetched there.
 */
using UnityEngine;
using UnityEngine.Video;

public class HistoryCrumbPlayer : MonoBehaviour
{
    public static HistoryCrumbPlayer instance;
    public VideoClip clip;
    public GameObject videoplayer;
    private StreamVideoOnCanvas stream;

    private void Awake() {
        if(instance == null){
          instance = this;
        }

        // A second instance destroys its own GameObject, so the first one stays reachable through
        // instance.
        if(instance != this){
            Destroy(this.gameObject);
        }
    }
    public void GetClip(VideoClip _clip){
        clip = _clip;
        stream = videoplayer.GetComponent<StreamVideoOnCanvas>();
        stream.clip = clip;
    }

    public void Play(){
        stream.Play();
    }
}
