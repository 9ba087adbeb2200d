/*
 * Gathers touch or left-mouse input each frame and passes it to every GUI3DItem in the scene.
 * Awake builds the GUI layer mask, finds the GUI camera and numbers all the items. Update, only
 * while this is the main controller, queues the frame's inputs and then raycasts each one through
 * the GUI camera. Every item receives every input together with the item that was hit.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIInputController : MonoBehaviour
{
    /// <summary>
    /// Layer mask for GUI raycasts, which Awake replaces with 1 shifted by the GUI layer index; for
    /// example, layer 8 gives 256.
    /// </summary>
    public static int guiMask = 1;
    protected Camera guiCamera;
    protected List<ScreenInput> registeredTouches;
    protected GUI3DItem[] guiItems;
    protected bool mainInputController = true;

    void Awake()
    {
        guiMask = 1 << LayerMask.NameToLayer("GUI");
        registeredTouches = new List<ScreenInput>();
        GUI3DCamera guiCam = (GUI3DCamera)FindObjectOfType(typeof(GUI3DCamera));
        guiCamera = guiCam.GetCamera();

        guiItems = (GUI3DItem[])FindObjectsOfType(typeof(GUI3DItem));

        for (int i = 0; i < guiItems.Length; ++i)
        {
            // Ids follow the order FindObjectsOfType returned, so they are unique only within this
            // one scan.
            guiItems[i].GuiItemId = i;
        }
    }

    void Start()
    {
    }

    // Update is called once per frame
    public virtual void Update()
    {
        if (mainInputController)
        {
            // Inputs are queued first and then handled, and HandleRegisteredInputs clears the
            // queue after dispatch, so each input is delivered once.
            CheckForInputs();
            HandleRegisteredInputs();
        }
    }

    public void SetAsMainInputController(bool isMain)
    {
        mainInputController = isMain;
    }

    public bool CheckTouchOverGUI(ScreenInput touch)
    {
        Ray cameraRay = guiCamera.ScreenPointToRay(new Vector3(touch.position.x, touch.position.y, 0));
        RaycastHit hit;
        GUI3DItem hitItem = null;

        // The ray is limited to the GUI layer and the camera's far clip distance, and the collider
        // it hits decides hitItem.
        if (Physics.Raycast(cameraRay, out hit, guiCamera.farClipPlane, guiMask))
        {
            hitItem = hit.transform.GetComponent<GUI3DItem>();
        }

        // All items are called even when nothing was hit, with hitItem null, so an item can react
        // to a touch outside itself.
        for (int i = 0, l = guiItems.Length; i < l; ++i)
        {
            guiItems[i].HandleInput(touch, hit.point, hitItem);
        }

        if (hitItem)
        {
            return true;
        }
        //No se ha tocado nada en el GUI
        return false;
    }

    protected void CheckForInputs()
    {
        // Real touches take priority; the mouse is read only when there are none, and only one
        // mouse phase per frame is queued, checked in the order down, held, up.
        if (Input.touches.Length > 0)
        {
            //iOS
            for (int i = 0, l = Input.touches.Length; i < l; ++i)
            {
                registeredTouches.Add(new ScreenInput(Input.touches[i]));
            }
        }
        else if (Input.GetMouseButtonDown(0))
        {
            //WinPhone emu
            registeredTouches.Add(new ScreenInput(Input.mousePosition, TouchPhase.Began));
        }
        else if (Input.GetMouseButton(0))
        {
            //WinPhone emu
            registeredTouches.Add(new ScreenInput(Input.mousePosition, TouchPhase.Moved));
        }
        else if (Input.GetMouseButtonUp(0))
        {
            //WinPhone emu
            registeredTouches.Add(new ScreenInput(Input.mousePosition, TouchPhase.Ended));
        }
    }

    protected void HandleRegisteredInputs()
    {
        if (registeredTouches == null)
        {
            return;
        }
        if (registeredTouches.Count > 0)
        {
            for (int i = 0, l = registeredTouches.Count; i < l; ++i)
            {
                CheckTouchOverGUI(registeredTouches[i]);
            }
            registeredTouches.Clear();
        }
    }
}
