/*
 * Tracks which canvas UI elements the pointer is over, so the grid cursor can give the UI
 * priority, and drives the work-mode toggle button. It registers itself with GridCursor in Awake.
 * Hover enter and exit handlers add and remove elements in allHovered. Update also drops entries
 * whose objects are no longer active in the hierarchy. The work button shows a pressed sprite
 * while held and flips GridCursor.workMode on release.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vector2Int = UnityEngine.Vector2Int;
using Vector3Int = UnityEngine.Vector3Int;
using UnityEngine;

public class CanvasUI : CursorInteractableMB
{
    public int nUiElementsHovered = 0;

    public List<UIBehaviour> allHovered = new List<UIBehaviour>();

    [SerializeField] Sprite workingModeOnBtnSprite = null;
    [SerializeField] Sprite workingModeOffBtnSprite = null;
    [SerializeField] Sprite workingModeBtnPressedSprite = null;

    [SerializeField] Image workingButton = null;

    bool workingButtonHeld = false;

    void Awake()
    {
        GridCursor.RegisterInteractable(this);

        setUpWorkToggleButton();
    }

    void setUpWorkToggleButton()
    {
        // PointerDown only marks the button as held and swaps in the pressed sprite; the mode
        // itself changes on PointerUp.
        workingButton.gameObject.GetOrAddComponent<EventTrigger>().AddEntry(EventTriggerType.PointerDown, e =>
        {
            workingButtonHeld = true;
            workingButton.sprite = workingModeBtnPressedSprite;
        });
        workingButton.gameObject.GetOrAddComponent<EventTrigger>().AddEntry(EventTriggerType.PointerUp, e => {
            workingButtonHeld = false;
            // workMode is static on GridCursor, so this flip is seen by everything that reads it.
            GridCursor.workMode = !GridCursor.workMode;
            refreshWorkingButtonVisuals();
        });
        // The work button is also tracked as hovered, so the override check below reports true
        // while the pointer is over it.
        addHoverEvents(workingButton);
    }

    public override bool hasInteractionThatOverridesWalkOrWorkAtCurrentMousePos(ref GridCursor.CursorType overrideCursorSprite)
    {
        // Returns true whenever any tracked element is hovered, and leaves the cursor sprite
        // argument unchanged.
        return allHovered.Count > 0;
    }

    public override void doInteraction()
    {
    }

    void refreshWorkingButtonVisuals()
    {
        workingButton.sprite = GridCursor.workMode ? workingModeOnBtnSprite : workingModeOffBtnSprite;
    }

    //
    // Hover Events
    //
    void addHoverEvents(UIBehaviour btn)
    {
        // add our hover events
        EventTrigger trigger = btn.gameObject.GetOrAddComponent<EventTrigger>();

        trigger.AddEntry(EventTriggerType.PointerEnter, (e) =>
        {
            // The Contains check keeps one entry per element even if enter fires twice, so a
            // single exit clears it.
            if (!allHovered.Contains(btn))
                allHovered.Add(btn);
        });

        trigger.AddEntry(EventTriggerType.PointerExit, (e) => allHovered.Remove(btn));
    }

    void pointerEnterUiElement(BaseEventData e)
    {
        nUiElementsHovered += 1;
    }

    void pointerExitUiElement(BaseEventData e)
    {
        nUiElementsHovered -= 1;
    }

    void Update()
    {
        // clean up any inactive elements within our list
        // iterate backwards because we are removing as we iterate
        for (var i = allHovered.Count - 1; i >= 0; i--)
        {
            if (!allHovered[i].gameObject.activeInHierarchy)
                allHovered.RemoveAt(i);
        }

        // Refreshed each frame once released, so the pressed sprite shows while the button is held.
        if (!workingButtonHeld) refreshWorkingButtonVisuals();
    }
}
