/*
 * Shows elapsed time as mm:ss in the Text on the same object, restarting from 00:00 each time the
 * object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour {

    private Text text;

    private float totleTime=0;
    private float second=0;

    void Start()
    {
        text = transform.GetComponent<Text>();
        text.text = "00:00";
    }

    void OnEnable()
    {
        totleTime = 0;
        second = 0;
        // On first activation OnEnable runs before Start has cached text, hence the null check.
        if(text!=null)
        {
            text.text = "00:00";
        }
    }

    void Update () {
		totleTime += Time.deltaTime;
        if (totleTime>=1)
        {
            totleTime -= 1;
            second++;
            // For example, after 75 counted seconds this shows "01:15".
            text.text = string.Format("{0:d2}:{1:d2}", (int)second/60, (int)second%60);
        }
	}
}
