/*
 * Horizontal carousel that moves its own transform along local x. Nodes sit CellGap apart starting
 * at x 0, and the centred node index is roughly -x / CellGap rounded. Each Update recomputes that
 * index and fires onExit for the old one and onEnter for the new. Drags call Move, which damps
 * past the ends; release calls Sprint to snap; MoveToIndex jumps or tweens to a node.
 */
using UnityEngine;
using DG.Tweening;

public class ScrollRoot : MonoBehaviour
{
    public float CellGap = 2;
    public float ScrollFactor = 9;
    public float InertiaForce = 10;
    public float SelectedScale = 2;

    public event System.Action<int> onEnter;
    public event System.Action<int> onExit;

    private int mNodeCount = 0;
    private float mTotalLength = 0;
    private int mLastEnterIndex = -1;

    private Transform mTrans;

    void Awake()
    {
        mTrans = transform;
    }

    void Update()
    {
        ExcuteNodeEnterExitTest();
    }

    private void ExcuteNodeEnterExitTest()
    {
        // Adding 0.5 before truncating rounds to the nearest node. With CellGap 2 and x -3.2, 0.5
        // + 1.6 = 2.1 gives index 2.
        var index = (int)(0.5f - mTrans.localPosition.x / CellGap);
        index = Mathf.Clamp(index, 0, mNodeCount - 1);
        if (mLastEnterIndex != index)
        {
            // -1 means nothing has entered yet, so the first pass fires only onEnter.
            if (mLastEnterIndex != -1)
            {
                if (onExit != null)
                {
                    onExit(mLastEnterIndex);
                }
            }
            mLastEnterIndex = index;
            if (onEnter != null)
            {
                onEnter(mLastEnterIndex);
            }
        }
    }

    public GameObject AddNode(string prefabPath)
    {
        // Set before the increment, so it equals the x of the last node. With CellGap 2 and three
        // nodes it ends at 4.
        mTotalLength = mNodeCount * CellGap;
        return WJUtils.InstantiatePrefab(prefabPath, new Vector3(CellGap * mNodeCount++, 0, 0), Quaternion.Euler(0, -90, 0), gameObject);
    }

    public void DragBegin()
    {
        mTrans.DOKill();
    }

    public void Move(float x)
    {
        var curX = mTrans.localPosition.x;
        // Scaling by screen height makes the same finger travel scroll the same distance at any
        // resolution.
        x *= ScrollFactor / Screen.height;
        if (curX <= -mTotalLength)
        {
            // Past an end, motion shrinks with the overshoot. At 1 unit beyond, it is multiplied
            // by 0.5 / 2 = 0.25.
            x *= 0.5f / (-mTotalLength - curX + 1);
        }
        else if (curX > 0)
        {
            x *= 0.5f / (curX + 1);
        }
        mTrans.DOKill();
        mTrans.localPosition += new Vector3(x, 0, 0);
    }

    public void MoveToIndex(int index, bool immediate)
    {
        mTrans.DOKill();
        var pos = new Vector3(-Mathf.Clamp(index, 0, mNodeCount - 1) * CellGap, 0, 0);
        if (immediate)
        {
            mTrans.localPosition = pos;
        }
        else
        {
            mTrans.DOLocalMove(pos, 0.6f).SetEase(Ease.OutSine);
        }
    }

    /// <summary>
    /// Projects the release velocity forward by InertiaForce, snaps to the nearest clamped cell and
    /// tweens there. Duration is 0.2 s per unit of local distance, clamped to 0.15 to 0.6 s.
    /// </summary>
    public void Sprint(float x)
    {
        x *= InertiaForce * ScrollFactor / Screen.height;
        var index = (int)(0.5f - (mTrans.localPosition.x + x) / CellGap);
        index = Mathf.Clamp(index, 0, mNodeCount - 1);
        mTrans.DOKill();
        // Duration comes from the current x clamped to the content range, so overscroll does not
        // lengthen it. From x -1 to node 1 at -2, the distance is 1, giving 0.2 s.
        mTrans.DOLocalMoveX(-index * CellGap, Mathf.Clamp((Mathf.Abs(-Mathf.Clamp(mTrans.localPosition.x, -mTotalLength, 0) - Mathf.Abs(-index * CellGap))) * 0.2f, 0.15f, 0.6f)).SetEase(Ease.OutSine);
    }
}
