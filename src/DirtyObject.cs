using UnityEngine;

/// <summary>
/// Redraws at most once a frame: Dirty() marks it, and its next Update calls OnDoRefresh once.
/// </summary>
public class DirtyObject : MonoBehaviour
{
    private bool mDirty;

    public void Dirty()
    {
        mDirty = true;
    }

    void Update()
    {
        if (mDirty)
        {
            mDirty = false;
            OnDoRefresh();
        }
    }

    protected virtual void OnDoRefresh()
    {
    }
}
