/*
 * Declares a plain class whose two methods have empty bodies.
 */
using UnityEngine;

public class WponComponent
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
