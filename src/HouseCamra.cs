/*
 * Drives the house-view camera. A one-finger drag pans it sideways within fixed limits, and its
 * field of view eases toward a narrower value while the static isOn flag is set. Enabling the
 * object restores the starting position, the field of view and the flag.
 */
using UnityEngine;
using UI;
using UnityEngine.EventSystems;

public class HouseCamra : MonoBehaviour
{
    Vector3 orignPos;
    Vector3 lastPos;
    float fov;
    public static Camera houseCamera;
    public static bool isOn;
    private void Awake()
    {
        houseCamera = GetComponent<Camera>();
        orignPos = transform.localPosition;
    }
    private void OnEnable()
    {
        transform.localPosition = orignPos;
        houseCamera.fieldOfView = 40;
        fov = 40;
        isOn = false;
    }
    private void Update()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved )
            {
                if (!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                {
                    // Each pixel of drag moves the camera 0.05 units, kept between local x 30 and
                    // 70; a 100 pixel drag moves it 5 units.
                    float x = Mathf.Clamp(transform.localPosition.x + Input.GetTouch(0).deltaPosition.x * 0.05f, 30, 70);
                    transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z);

                    HousePage housePage = UIManager.Instance.GetPanel(UIPanelType.HOUSE_PAGE).GetComponent<HousePage>();
                    if (isOn)
                    {
                        housePage.ChangeHouseDown(false);
                    }
                }
            }
        }
        // fov is updated after this lerp, so a change of isOn takes effect from the next frame.
        houseCamera.fieldOfView = Mathf.Lerp(houseCamera.fieldOfView, fov, Time.deltaTime * 5);
        if (isOn)
        {
            fov = 30;
        }
        else
        {
            fov = 40;
        }
    }
}
