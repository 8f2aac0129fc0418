using UnityEngine;

/// <summary>
/// The ball prefab's second body (the bottom one), made kinematic while the ball is held.
/// </summary>
public class Ball : MonoBehaviour
{
    public Rigidbody2D ballBottomRigidbody;
}
