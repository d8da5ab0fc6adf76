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
     
         // Checks every 1.5 seconds until preparation has finished, so the texture is ready when it
         // is assigned.
         while (!player.isPrepared) {
             yield return new WaitForSeconds(1.5f);
         }
     
         rawImage.texture = player.texture;
         player.Play();
     }
 }
