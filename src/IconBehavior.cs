/*
 * A desktop-style icon: pressing it selects it, dragging moves it in canvas space, and a double
 * click invokes doubleClickEvent. A static reference to the highlighted icon lets each new
 * selection deselect the previous one. It also offers handlers that load the next build scene and
 * open or close a panel, for wiring to events.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class IconBehavior : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerClickHandler
{
    private RectTransform rectTransform;

    [SerializeField] private Canvas canvas;

    public UnityEvent doubleClickEvent;

    public Sprite defaultSprite;

    public Sprite selectedSprite;

    public GameObject icon;
    private Image iconSprite;

    public Text text;

    private bool selected;

    private Color black;
    private Color white;

    public GameObject panel;

    private static IconBehavior currentHighlighticon;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        // Registering in Awake puts the icon in GUIController's list before any Start runs.
        GUIController.Register(this);
    }

    // Start is called before the first frame update
    void Start()
    {
        // selectIcon and deselectIcon both use iconSprite, which is assigned here.
        iconSprite = icon.GetComponent<Image>();
        white = new Color(255, 255, 255);
        black = new Color(0, 0, 0);

    }



    #region Events
    public void OnPointerDown(PointerEventData eventData)
    {
        Debug.Log("OnPointerDown");

        selectIcon();
    }

    public void OnDrag(PointerEventData eventData)
    {
        Debug.Log("OnDrag");
        // Dividing by scaleFactor turns the screen-pixel delta into canvas units; a 20 px move at
        // scale 2 shifts the icon 10 units.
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

    public void OnPointerClick(PointerEventData eventData)
    {
        // clickCount counts rapid successive clicks, so the second click of a double click, and
        // any later ones, trigger activation.
        if (eventData.clickCount > 1)
        {
            activateIcon();
        }
    }
    #endregion

    void activateIcon()
    {
        Debug.Log("DoubleClick!");
        doubleClickEvent.Invoke();
    }

    public void selectIcon()
    {
        // If the previous icon is this one, it is deselected and then immediately reselected.
        if (currentHighlighticon != null)
        {
            currentHighlighticon.deselectIcon();
        }

        currentHighlighticon = this;
        iconSprite.sprite = selectedSprite;
        selected = true;

        // The selected look inverts the colours to a dark background with a light label;
        // deselectIcon restores them.
        GetComponent<Image>().color = black;
        text.color = white;
    }

    public void deselectIcon()
    {
        iconSprite.sprite = defaultSprite;
        selected = false;

        GetComponent<Image>().color = white;
        text.color = black;
    }

    public void startGame()
    {
        Debug.Log("advancing to the next scene...");
        int nextSceneIndex = SceneManager.GetActiveScene().buildIndex + 1;
        // Loads only when another scene follows in build settings; on the last scene nothing
        // happens.
        if (SceneManager.sceneCountInBuildSettings > nextSceneIndex)
        {
            SceneManager.LoadScene(nextSceneIndex);
        }
    }

    public void openPanel()
    {
        panel.active = true;
    }

    public void closePanel()
    {
        panel.active = false;
    }




}
