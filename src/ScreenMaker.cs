/*
 * Saves a screenshot at normal resolution each time the right mouse button is pressed, naming the
 * file with a random number.
 */
using UnityEngine;

public class ScreenMaker : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Mouse1))
        {
            int i = Random.Range(100, 100000);
            // The number runs from 100 to 99999, because Random.Range with integers excludes the
            // upper bound.
            ScreenCapture.CaptureScreenshot("E:\\Screenshots\\Hill\\screen" + i.ToString() + ".png", 1);
            Debug.Log("OK");
        }
    }
}
