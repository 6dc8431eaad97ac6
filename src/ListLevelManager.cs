/*
 * Holds two public level numbers and calls PlusLevel once when the component starts.
 */
using UnityEngine;

public class ListLevelManager : MonoBehaviour
{
    public int startLevel;
    public int plusLevel;

    void Start()
    {
        PlusLevel();
    }

    private void PlusLevel()
    {
    }
}
