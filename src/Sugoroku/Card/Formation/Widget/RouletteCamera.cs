using UnityEngine;
namespace Sugoroku.Card.Formation.Widget
{
/// <summary>
/// ルーレットカメラ.
/// </summary>
public class RouletteCamera : MonoBehaviour
{
    /// <summary>
    /// The roulette container.
    /// </summary>
    public GameObject RouletteContainerObject;

    /// <summary>
    /// The roulette container.
    /// </summary>
    private RouletteContainer RouletteContainer;

    /// <summary>
    /// The start position.
    /// </summary>
    private Vector2 startPosition;

    /// <summary>
    /// The is pressed.
    /// </summary>
    private bool isPressed = false;

    /// <summary>
    /// The is dragged.
    /// </summary>
    private bool isDragged = false;

    /// <summary>
    /// The is swiped.
    /// </summary>
    private bool isSwiped = false;

    /* Use this for initialization */
    void Awake()
    {
        // An unassigned inspector field falls back to a scene lookup; the name "Roulett Container"
        // must match the scene exactly.
        if (RouletteContainerObject == null)
        {
            RouletteContainerObject = GameObject.Find("Roulett Container");
        }

        // When the component is missing it is added, so the forwarders below always have a target.
        this.RouletteContainer = RouletteContainerObject.GetComponent<RouletteContainer>();
        if (this.RouletteContainer == null)
        {
            this.RouletteContainer = RouletteContainerObject.AddComponent<RouletteContainer>();
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Raises the drag over event.
    /// </summary>
    void OnDragOver()
    {
        // Drag events are forwarded unchanged; all swipe logic lives in RouletteContainer.
        Debug.Log("DragOver --> " + RouletteContainerObject.name);
        this.RouletteContainer.OnDragOver();
    }

    /// <summary>
    /// Raises the drag out event.
    /// </summary>
    void OnDragOut()
    {
        Debug.Log("DragOut --> " + RouletteContainerObject.name);
        this.RouletteContainer.OnDragOut();
    }

    /// <summary>
    /// Raises the drag event.
    /// </summary>
    /// <param name="delta">Delta.</param>
    void OnDrag(Vector2 delta)
    {
        Debug.Log("Delta --> " + delta);
        this.RouletteContainer.OnDrag(delta);
    }

    /// <summary>
    /// Raises the enable event.
    /// </summary>
    void OnEnable()
    {
        // As NGUI fallThrough, this object gets touches that hit no other widget, so swipes on
        // empty space reach the container. Disabling it clears the hook only while it holds it.
        UICamera.fallThrough = this.gameObject;
    }

    /// <summary>
    /// Raises the disable event.
    /// </summary>
    void OnDisable()
    {
        if (UICamera.fallThrough == this.gameObject) UICamera.fallThrough = null;
    }
}
}
