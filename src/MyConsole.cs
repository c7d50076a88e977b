/*
 * Holds a reference to a cheat console object; Awake does nothing.
 */
using UnityEngine;

class MyConsole : MonoBehaviour
{
    public GameObject goCheatConsole;

    private void Awake()
    {
    }
}
