/*
 * A data-only component holding a door's code and its auto-door flag.
 */
using UnityEngine;

public class DoorScript : MonoBehaviour
{
    public int doorCode;
    public bool isAutoDoor;
}
