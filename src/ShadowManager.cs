/*
 * Defines a component whose Start is empty, so it adds no behaviour.
 */
using UnityEngine;

public class ShadowManager : MonoBehaviour
{
    void Start()
    {
    }
}
