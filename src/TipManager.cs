/*
 * Tracks whether a car hint is active and picks which car the hint arrow points at. Turning isTip
 * on, or any car entering a road, clears isTipOver, and that setter runs HandleCarTip while a hint
 * is active.
 */
using UnityEngine;
using UI;

public class TipManager : MonoBehaviour
{
    public static TipManager Instance;
    bool istip;
    /// <summary>
    /// Setting true clears isTipOver, whose setter then calls HandleCarTip because istip is already
    /// set.
    /// </summary>
    public bool isTip { get { return istip; } set { istip = value; if (value) { isTipOver = false; } } }
    bool istipOver;
    public bool isTipOver { get { return istipOver; } set { istipOver = value; if (!value && istip) { HandleCarTip(); } } }
    public Car tipCar;
    public bool isRightOrUp;
    public Car tipMoveCar;
    public UITip uiTip;
    public void Awake()
    {
        Instance = this;
    }
    private void Update()
    {
        // The T key turns the hint on.
        if (Input.GetKeyDown(KeyCode.T))
        {
            isTip = true;
        }
    }
    public void HandleCarTip()
    {
        if (istip)
        {
            // A new target is chosen only when a target is missing or already on the road;
            // otherwise the current hint stays as it is.
            if (tipCar == null || tipCar.isInRoad || tipMoveCar == null || tipMoveCar.isInRoad)
            {
                // The backing field is written directly so the isTipOver setter does not run
                // HandleCarTip again.
                istipOver = true;
                tipCar = null;
                tipMoveCar = null;

                LoadScene.Instance.cars.ForEach(car =>
                {
                    if (!car.isInRoad)
                    {
                        car.GetDistance();
                    }
                });
                // If the GetDistance calls left tipCar empty, CheckTipCar runs on each car still
                // off the road and the arrow points at tipMoveCar instead.
                if (tipCar == null)
                {
                    LoadScene.Instance.cars.ForEach(car =>
                    {
                        if (!car.isInRoad)
                        {
                            car.CheckTipCar();
                        }
                    });
                    uiTip.Move(tipMoveCar, isRightOrUp);
                }
                else
                {
                    uiTip.Move(tipCar, isRightOrUp);
                    Debug.Log(tipCar.name);
                }
            }
        }
    }

}
