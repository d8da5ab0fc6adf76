/*
 * Component holding only an integer id set in the Inspector.
 */
using UnityEngine;

public class WarningId : MonoBehaviour
{
    public int id;
}
