/*
 * Holds an id for a tap target whose mouse-down handler does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayerDPTapHandler : MonoBehaviour
{
    public int id;

    void OnMouseDown()
    {

    }

}
