/*
 * A data-only component holding the code a key carries.
 */
using UnityEngine;

public class KeyScript : MonoBehaviour
{
    public int code;
}
