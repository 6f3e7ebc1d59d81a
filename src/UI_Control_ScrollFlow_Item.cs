/*
 * Drives one entry of a sliding menu owned by the UI_Control_ScrollFlow on its parent. Init caches
 * components, sets the label and takes the animator of the navigation system's current subsystem.
 * The parent calls Drag, which adds to v and asks the parent for the x position, opacity and scale
 * at that value. Check fires the animator trigger named after this object when the item is fully
 * opaque.
 */
using UnityEngine;
using System.Collections;
using NORTERIX;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_Control_ScrollFlow_Item : MonoBehaviour {

    private UI_Control_ScrollFlow parent;
    [HideInInspector]
    public RectTransform rect;
    private Image img;
    private Vector3 p, s;
    [HideInInspector]
    public float sv;
    private Color color,colorChild;
    [HideInInspector]
    public float v = 0;

    private Animator anim;
    private List<string> foodNames = new List<string>();

    public void Init(string name)
    {
        rect = GetComponent<RectTransform>();
        img = GetComponent<Image>();
        parent = transform.parent.GetComponent<UI_Control_ScrollFlow>();
        // The original color is cached so Drag changes only the alpha and keeps the RGB.
        color = img.color;
        transform.Find("Text").GetComponent<Text>().text = name;
        anim = SystemManager.Instance.GetCurrentSys<NavigationSystem>(ModeSystemType.Navigation).currentSubSystem.anim;
        v = 0;
    }

    public void Drag(float value)
    {
        v += value;
        p = rect.localPosition;
        p.x = parent.GetPosition(v);
        rect.localPosition = p;
        color.a = parent.GetApa(v);
        img.color = color;
        sv = parent.GetScale(v);
        s.x = sv;
        s.y = sv;
        // Z stays at 1 so only width and height scale.
        s.z = 1;
        rect.localScale = s;
    }

    public void Check()
    {
        // Counts as opaque within 0.01: an alpha of 0.995 passes, 0.98 does not.
        if ((1 - transform.GetComponent<Image>().color.a) < 0.01)
        {
            // The animator needs a trigger with exactly this object's name.
            anim.SetTrigger(transform.gameObject.name);
            print(transform.gameObject.name);
        }
    }

    IEnumerator wait1()
    {
        yield return new WaitForSeconds(0.2f);
        
    }

    // Update is called once per frame
    void Update () {
        
    }
}
