/*
 * Turns pointer events on a UI element into fire input: pressing starts firing, releasing stops
 * it, and dragging downward while held lowers a factor that callers read through the getters.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ActionTriggerController : MonoBehaviour
{
    public float FireDragThreshold = 15f;
    public float FireDragSensitivity = 200f;
    public float MinRecoilFactor = 0.1f;
        
    private bool _fireDown;
    private bool _fire;
    private Vector3 _pressPosition;
    private float _dragFactor = 1f;
    
    /// <summary>
    /// Returns true only once per press. The flag set by a pointer down is cleared on the first
    /// read, so later calls return false until the next press.
    /// </summary>
    public bool GetFireDown()
    {
        var wasFireDown = _fireDown;
        _fireDown = false;
        return wasFireDown;
    }
    
    public bool GetFire()
    {
        return _fire;
    }

    public float GetFireDragFactor()
    {
        return _dragFactor;
    }

    private void Start()
    {
        // Needs an EventTrigger on the same GameObject. The three entries are appended at runtime,
        // so any entries already in its list stay.
        var eventTrigger = GetComponent<EventTrigger>();
        var downEntry = new EventTrigger.Entry {eventID = EventTriggerType.PointerDown};
        downEntry.callback.AddListener(data => OnPointerDownDelegate((PointerEventData) data));
        eventTrigger.triggers.Add(downEntry);
        
        var upEntry = new EventTrigger.Entry {eventID = EventTriggerType.PointerUp};
        upEntry.callback.AddListener(data => OnPointerUpDelegate((PointerEventData) data));
        eventTrigger.triggers.Add(upEntry);
        
        var dragEntry = new EventTrigger.Entry {eventID = EventTriggerType.Drag};
        dragEntry.callback.AddListener(data => OnDragDelegate((PointerEventData) data));
        eventTrigger.triggers.Add(dragEntry);
    }
    
    public void OnPointerDownDelegate(PointerEventData data)
    {
        _fire = true;
        _fireDown = true;
        // The press position is the reference point for measuring drag distance. The factor resets
        // so each press starts at full value.
        _pressPosition = data.position;
        _dragFactor = 1f;
    }
    public void OnPointerUpDelegate(PointerEventData data)
    {
        _fire = false;
        _fireDown = false;
        _dragFactor = 1f;
    }
    
    public void OnDragDelegate(PointerEventData data)
    {
        if(!_fire) return;

        // This is positive when the pointer has moved down from where it was pressed. Upward
        // movement gives a negative length and resets the factor to 1.
        var dragLength = _pressPosition.y - data.position.y;
        if (dragLength > FireDragThreshold)
        {
            // Mathf.Lerp clamps t to 0..1. With the defaults, a 100-unit downward drag gives t =
            // 0.5 and a factor of 0.55, and any drag of 200 or more holds it at MinRecoilFactor
            // 0.1.
            _dragFactor = Mathf.Lerp(1f, MinRecoilFactor, (dragLength / FireDragSensitivity));
            return;
        }

        _dragFactor = 1f;
    }
}
