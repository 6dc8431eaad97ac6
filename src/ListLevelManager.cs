using UnityEngine;

/// <summary>
/// startLevel and plusLevel are not read by the shown code.
/// </summary>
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
