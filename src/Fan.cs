using UnityEngine;

/// <summary>
/// A floor fan: once opened it blows for OpenTime seconds, pushing the fighters in its trigger
/// along its forward axis and marking them unsafe.
/// </summary>
public class Fan : MonoBehaviour
{
    public GameObject Wind;
    public float OpenTime = 5f;
    public float Force = 10f;

    public bool Open { get; private set; }

    public void OpenFan()
    {
        Open = true;
        Wind.SetActive(true);
        Invoke(nameof(CloseFan), OpenTime);
    }

    void CloseFan()
    {
        Open = false;
        Wind.SetActive(false);
    }

    void OnTriggerStay(Collider other)
    {
        PlayerCtrl ctrl = other.GetComponentInParent<PlayerCtrl>();
        if (ctrl != null)
        {
            ctrl.WindVel = Open ? transform.forward * Force : Vector3.zero;
            ctrl.IsSafe = !Open;
        }
    }

    void OnTriggerExit(Collider other)
    {
        PlayerCtrl ctrl = other.GetComponentInParent<PlayerCtrl>();
        if (ctrl != null)
        {
            ctrl.WindVel = Vector3.zero;
            ctrl.IsSafe = true;
        }
    }
}
