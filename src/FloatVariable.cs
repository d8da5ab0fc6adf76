/*
 * Holds one shared number as an asset; every holder reads and writes it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Float Variable", menuName = "Variables/Float Variable")]
public class FloatVariable : ScriptableObject
{
    public float value;
}
