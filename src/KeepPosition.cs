using UnityEngine;

public class KeepPosition : MonoBehaviour
{
	public Transform Target;
	
	// Update is called once per frame
	void Update ()
	{
        // Unity's bool check also skips a destroyed Target, not just null.
        if (Target)
        {
            transform.position = Target.position;
        }
	}
}
