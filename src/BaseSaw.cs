using BRIVONOR;
using UnityEngine;

/// <summary>
/// Patrols between two local points, first towards the second one, turning at each.
/// </summary>
public class BaseSaw : BaseMonoBehaviour
{
    public float moveSpeed;
    private Vector2 startPoint;
    private Vector2 endPoint;
    private bool isMovingToEnd = true;

    public void SetPatrolPoint(Vector2 startPoint, Vector2 endPoint)
    {
        this.startPoint = startPoint;
        this.endPoint = endPoint;
    }

    void Update()
    {
        Vector2 target = isMovingToEnd ? endPoint : startPoint;
        t_transform.localPosition = Vector2.MoveTowards(t_transform.localPosition, target, moveSpeed * Time.deltaTime);
        if ((Vector2)t_transform.localPosition == target)
        {
            isMovingToEnd = !isMovingToEnd;
        }
    }
}
