using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;

public class StreamVideoOnCanvas : MonoBehaviour {
     public VideoClip clip;
     public VideoPlayer player;
     public RawImage rawImage;

     void Start() {
       rawImage = GetComponent<RawImage>();   
     }

    public void Play(){
        StartCoroutine(PlayVideo());
    }
 
     IEnumerator PlayVideo() {
     
        player.clip = clip;
        player.Prepare();
     
         // The loop exits after a single 1.5 second wait whether or not preparation has finished.
         // The texture may not be ready yet when it is assigned.
         while (!player.isPrepared) {
             yield return new WaitForSeconds(1.5f);
             break;
         }
     
         rawImage.texture = player.texture;
         player.Play();
     }
 }
