/*
 * Component for the waiting window; its Start and Update hooks are empty.
 */
using UnityEngine;

public class WndWaittingMono : BaseMono
{
    private void Start()
    {
        
    }

    private void Update()
    {
            
    }
}
