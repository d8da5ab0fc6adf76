using UnityEngine;

/// <summary>
/// Moves the body left at scrollSpeed times the global scroll speed while scrolling is on.
/// </summary>
public class ScrollBackground : MonoBehaviour
{
    public BoolVariable isScrolling;
    public FloatVariable globalScrollSpeed;
    public Rigidbody2D rb2d;
    public float scrollSpeed;

    void FixedUpdate()
    {
        if (isScrolling.value)
        {
            rb2d.MovePosition(rb2d.position + Vector2.left * (scrollSpeed * globalScrollSpeed.value * Time.deltaTime));
        }
    }
}
