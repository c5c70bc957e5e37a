/*
 * Rotates this object around Z while A or D is held, with A checked first.
 */
using UnityEngine;

public class NewBehaviourScript : MonoBehaviour
{
    private void Update()
    {
        if (Input.GetKey(KeyCode.A))
        {
            // 10 times 10 gives 100 degrees per second, independent of frame rate.
            gameObject.transform.Rotate(0, 0, 10 * Time.deltaTime * 10);
        }
        else if (Input.GetKey(KeyCode.D))
        {
            gameObject.transform.Rotate(0, 0, -10 * Time.deltaTime * 10);
        }
    }
}
