/*
 * When clicked, makes this object the Viewer's target and tints its material yellow; nothing here
 * restores the earlier colour.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ObjectClick : MonoBehaviour, IPointerClickHandler
{
    public bool state;
    void Update()
    {

    }
    public void OnPointerClick(PointerEventData eventData)
    {
        GameObject.Find("Viewer").GetComponent<Viewer>().target = this.gameObject;
        this.GetComponent<MeshRenderer>().material.color = Color.yellow;
    }
}
