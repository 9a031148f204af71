/*
 * Slides the object in from one side on Start. It overshoots its placed position by 5% of
 * distance, then settles back onto it. For dir left and distance 10 at x=0, the object starts at
 * x=-10, eases to x=0.5 over 0.7 seconds, then returns to x=0 over 0.1 seconds.
 */
using UnityEngine;
using DG.Tweening;

public class EnterEffect : MonoBehaviour
{
    public enum Dir
    {
        left,
        right,
        top,
    }

    public Dir dir = Dir.left;
    public int distance = 10;
    public float moveTime = 1f;

    void Start()
    {
        // The placed position is read before it is moved, so the final step can return to it.
        Vector3 original = transform.position;
        Vector3 start = transform.position;
        Vector3 end = transform.position;
        switch (dir)
        {
            case Dir.left:
                start.x -= distance;
                end.x += distance * 0.05f;
                break;
            case Dir.right:
                start.x += distance;
                end.x -= distance * 0.05f;
                break;
            case Dir.top:
                start.y += distance;
                end.y -= distance * 0.05f;
                break;
        }

        transform.position = start;

        DOTween.Sequence().Append(transform.DOMove(end, 0.7f).SetEase(Ease.InOutQuad)).AppendInterval(0f)
            .Append(transform.DOMove(original, 0.1f).SetEase(Ease.InSine));
    }

}
