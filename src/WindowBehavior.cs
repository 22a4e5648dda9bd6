/*
 * Lets a window be dragged around its canvas and hidden with CloseSelf. It registers with
 * GUIController in Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WindowBehavior : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    private static WindowBehavior activeWindow;

    private RectTransform rectTransform;

    [SerializeField] private Canvas canvas;

    public GameObject draghandle;

    string initialText;

    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        GUIController.Register(this);


    }

    #region EVENT HANDLING
    public void OnDrag(PointerEventData eventData)
    {
        Debug.Log("OnDrag");
        // Uses the same scaling as icon dragging: the pointer delta divided by the canvas
        // scaleFactor gives canvas units.
        rectTransform.anchoredPosition += eventData.delta / canvas.scaleFactor;

    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        Debug.Log("OnBeginDrag");


    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Debug.Log("OnEndDrag");


    }

    #endregion
    // Update is called once per frame
    void Update()
    {

    }

    public void CloseSelf()
    {
        // Deactivates the whole window object; nothing here reactivates it.
        gameObject.active = false;
    }
}
