/*
 * A sliding menu of UI_Control_ScrollFlow_Item entries. An item's value v is its distance from the
 * middle in item widths: it gives the item's x position, opacity (1 in the middle) and scale.
 * Dragging moves every item; on release the items settle so that one is in the middle, and Check
 * lets the fully opaque one fire its trigger.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class UI_Control_ScrollFlow : MonoBehaviour, IDragHandler, IEndDragHandler
{
    public float width = 300;
    public List<UI_Control_ScrollFlow_Item> items = new List<UI_Control_ScrollFlow_Item>();

    public float GetPosition(float v)
    {
        return v * width;
    }

    public float GetApa(float v)
    {
        return Mathf.Clamp01(1 - Mathf.Abs(v) * 0.5f);
    }

    public float GetScale(float v)
    {
        return Mathf.Clamp(1 - Mathf.Abs(v) * 0.3f, 0.4f, 1);
    }

    public void OnDrag(PointerEventData eventData)
    {
        foreach (UI_Control_ScrollFlow_Item item in items)
        {
            item.Drag(eventData.delta.x / width);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        UI_Control_ScrollFlow_Item middle = items[0];
        foreach (UI_Control_ScrollFlow_Item item in items)
        {
            if (Mathf.Abs(item.v) < Mathf.Abs(middle.v))
            {
                middle = item;
            }
        }
        float offset = -middle.v;
        foreach (UI_Control_ScrollFlow_Item item in items)
        {
            item.Drag(offset);
        }
        Check();
    }

    public void Check()
    {
        foreach (UI_Control_ScrollFlow_Item item in items)
        {
            item.Check();
        }
    }
}
