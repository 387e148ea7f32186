/*
 * Gives the linked input field focus whenever a pointer is released over this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectInput : MonoBehaviour, IPointerUpHandler {
    public InputField text;

    public void OnPointerUp(PointerEventData pointerEventData)
    {
        text.Select();
    }
}
