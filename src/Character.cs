/*
 * Controls one selectable character model. On Start it grays out its skinned meshes when its
 * template is locked. Selected and Unselected tween its scale over 0.15 s and set the animator's
 * "Selected" bool, so the scroll scene can highlight whichever character sits at the centre.
 */
using UnityEngine;
using DG.Tweening;

public class Character : MonoBehaviour
{
    public PlayerTemplate Template
    {
        get;
        set;
    }

    private Animator mMainAnimator;
    public Animator MainAnimator
    {
        get
        {
            // Looks up the Animator on first use and keeps it, so later selection calls skip the
            // component search.
            if (mMainAnimator == null)
            {
                mMainAnimator = gameObject.GetComponent<Animator>();
            }
            return mMainAnimator;
        }
    }
    private int mSelectedParamHash;

    private Transform mTrans;

    void Awake()
    {
        // The hash is computed in Awake, so Selected and Unselected must not run before Awake has
        // run.
        mSelectedParamHash = Animator.StringToHash("Selected");

        mTrans = transform;
    }

    void Start()
    {
        var renderers = GetComponentsInChildren<SkinnedMeshRenderer>();
        var propID = Shader.PropertyToID("_GrayFactor");
        foreach (var render in renderers)
        {
            // Reading material gives each renderer its own material instance, so the gray factor
            // (1 when locked, 0 when unlocked) affects only this character.
            render.material.SetFloat(propID, GameArchives.IsLocked(Template) ? 1 : 0);
        }
    }

    public void Selected(float selectedScale)
    {
        // Kills any running scale tween first, so a quick select followed by unselect cannot leave
        // two tweens fighting over the scale.
        mTrans.DOKill();
        mTrans.DOScale(selectedScale, 0.15f).SetEase(Ease.Linear);
        MainAnimator.SetBool(mSelectedParamHash, true);
    }

    public void Unselected()
    {
        mTrans.DOKill();
        mTrans.DOScale(1, 0.15f).SetEase(Ease.Linear);
        MainAnimator.SetBool(mSelectedParamHash, false);
    }
}
