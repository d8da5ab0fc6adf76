/*
 * An asset holding the player's chosen language as a string.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Player Configuration", menuName = "Player/Player Configuration")]
public class PlayerConfiguration : ScriptableObject
{
    public string language;
}
