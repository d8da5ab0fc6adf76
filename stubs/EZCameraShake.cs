// Stand-in for the EZCameraShake camera effect: it moves no camera, it keeps each shake asked for.
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
    public class CameraShaker : MonoBehaviour
    {
        public static CameraShaker Instance;
        public readonly List<(float magnitude, float roughness, float fadeInTime, float fadeOutTime, Vector3 posInfluence, Vector3 rotInfluence)> shakes =
            new List<(float, float, float, float, Vector3, Vector3)>();

        void Awake() => Instance = this;

        public void ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime, Vector3 posInfluence, Vector3 rotInfluence) =>
            shakes.Add((magnitude, roughness, fadeInTime, fadeOutTime, posInfluence, rotInfluence));
    }
}
