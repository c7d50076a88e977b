/*
 * Only exposes one GameObject field, goSliding, set in the Inspector.
 */
using UnityEngine;

public class Panel_Guide : MonoBehaviour
{
    public GameObject goSliding;
}
