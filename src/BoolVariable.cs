/*
 * Holds one shared flag as an asset; every holder reads the same value.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Bool Variable", menuName = "Variables/Bool Variable")]
public class BoolVariable : ScriptableObject
{
    public bool value;
}
