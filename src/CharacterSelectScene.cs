/*
 * Builds the character selection carousel. SuperStart adds one node per PlayerTemplate to
 * ScrollRoot, feeds drag input from the TouchEvent object into ScrollRoot, and scrolls to the
 * saved character. ScrollRoot's enter and exit callbacks then scale characters up or down and pass
 * the centred template to the info panel.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class CharacterSelectScene : PBase
{
    private ScrollRoot mScrollRoot;
    private UGUIEvent mUGUIEvent;
    private CharacterInfoPanel mCharacterInfoPanel;

    private List<Character> mCharacterList = new List<Character>();

    private bool mIsFirstEnter = true;

    protected override void SuperStart()
    {
        base.SuperStart();

        mScrollRoot = GameObject.Find("ScrollRoot").GetComponent<ScrollRoot>();
        // ScrollRoot raises these from its Update, so the panel created below exists before the
        // first callback arrives.
        mScrollRoot.onEnter += OnCharacterEnterSelectRegion;
        mScrollRoot.onExit += OnCharacterExitSelectRegion;

        mUGUIEvent = GameObject.Find("TouchEvent").AddComponent<UGUIEvent>();
        mUGUIEvent.onBeginDrag += OnDragRootBegin;
        mUGUIEvent.onDrag += OnDragRoot;
        mUGUIEvent.onEndDrag += OnDragRootEnd;

        // Node order follows the dictionary's enumeration order, and the list index matches the
        // ScrollRoot node index.
        foreach (var kvp in PlayerTemplate.Dic())
        {
            var character = mScrollRoot.AddNode(kvp.Value.PrefabPath01).AddComponent<Character>();
            character.Template = kvp.Value;
            mCharacterList.Add(character);
        }

        // Assumes keys run upward from 1001 in the same order as the nodes; for example, key
        // "1003" gives index 2.
        var selectedPlayerIndex = int.Parse(GameArchives.SelectedPlayer.key) - 1001;
        // Jumps to the far end first, so the tween below slides across the carousel. With 6
        // characters and index 1 (less than 3), it starts at index 5 and slides back to 1.
        if (selectedPlayerIndex < mCharacterList.Count / 2)
        {
            mScrollRoot.MoveToIndex(mCharacterList.Count - 1, true);
        }
        else
        {
            mScrollRoot.MoveToIndex(0, true);
        }
        mScrollRoot.MoveToIndex(selectedPlayerIndex, false);

        mCharacterInfoPanel = CharacterInfoPanel.Create();

        // Reaching this screen counts as having seen the new unlock, so the flag is cleared and
        // saved.
        if (GameArchives.HasNewUnlock)
        {
            GameArchives.HasNewUnlock = false;
            GameArchives.SaveArchives();
        }
    }

    private void OnDragRootBegin(PointerEventData eventData)
    {
        mScrollRoot.DragBegin();
    }

    private void OnDragRoot(PointerEventData eventData)
    {
        // Projects the pixel delta onto the (1,1) diagonal, so rightward and upward drags both
        // scroll. A delta of (10,0) gives about 7.07.
        mScrollRoot.Move(Vector2.Dot(Vector2.one.normalized, eventData.delta));
    }

    private void OnDragRootEnd(PointerEventData eventData)
    {
        // Uses the final frame's delta as the release speed for the snap.
        mScrollRoot.Sprint(Vector2.Dot(Vector2.one.normalized, eventData.delta));
    }

    private void OnCharacterEnterSelectRegion(int index)
    {
        // The first enter reports the starting position before the slide arrives. It gets no
        // scale-up or sound but still fills the panel.
        if (mIsFirstEnter)
        {
            mIsFirstEnter = false;
        }
        else
        {
            mCharacterList[index].Selected(mScrollRoot.SelectedScale);
            Common.PlaySoundEffect("Common:select");
        }
        mCharacterInfoPanel.Template = mCharacterList[index].Template;
    }

    private void OnCharacterExitSelectRegion(int index)
    {
        mCharacterList[index].Unselected();
    }
}
