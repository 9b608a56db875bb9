using UnityEngine;

/// <summary>
/// Marks the part of a switch or rotate button that sinks when it is pressed.
/// </summary>
public class button : MonoBehaviour
{
}
