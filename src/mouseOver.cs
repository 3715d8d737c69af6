/*
 * Sets the public hover flag when the pointer enters this object and clears it when the pointer
 * leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class mouseOver : MonoBehaviour , IPointerEnterHandler, IPointerExitHandler
{
    public bool hover;

    public void OnPointerEnter(PointerEventData eventData)
    {
        this.hover=true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        this.hover=false;
    }
}
