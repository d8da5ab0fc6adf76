/*
 * An asset event: Raise calls every listener added to it, in the order they were added.
 */
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "New Game Event", menuName = "Events/Game Event")]
public class GameEvent : ScriptableObject
{
    public UnityEvent listeners = new UnityEvent();

    public void Raise()
    {
        listeners.Invoke();
    }
}
