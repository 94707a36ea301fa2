using UnityEngine;

/// <summary>
/// Sits on a color changer. GameManager sets ColorIndex and paints MatColor's material when it
/// builds the changer; BallCollision reads ColorIndex when the ball passes through.
/// </summary>
public class CColorScript : MonoBehaviour
{
    public int ColorIndex;
    public Renderer MatColor;
}
