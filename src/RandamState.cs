/*
 * Each time the animator enters this state, writes a randomly chosen entry of m_stateIDArray to
 * the integer parameter named m_parametersName, or writes 0 when the array is empty.
 */
using UnityEngine;

public class RandamState : StateMachineBehaviour {    
    public string m_parametersName = "Idle";
    public int[] m_stateIDArray = new int[] { 0,1,2,3,4 };

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(m_stateIDArray.Length == 0)
        {
            animator.SetInteger(m_parametersName, 0);
            return;
        }
        // The integer Random.Range excludes its max, so indices run 0 to Length-1. With the
        // default five entries, each value has a 1-in-5 chance.
        int temp = m_stateIDArray[Random.Range(0, m_stateIDArray.Length)];
        animator.SetInteger(m_parametersName, temp);
    }
}
