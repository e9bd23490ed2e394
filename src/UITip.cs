/*
 * Places a tip over a car's screen position and nudges it in a repeating loop, along a direction
 * set by the car's carState and the isRightOrUp flag. After each loop, CheckCar hides the tip once
 * every car in LoadScene.Instance.cars reports isInRoad.
 */
using UnityEngine;
using DG.Tweening;

public class UITip : MonoBehaviour
{
    /// <summary>
    /// Kept so a new Move call kills the running loop instead of stacking another one.
    /// </summary>
    Tween tween;
    Vector2 screenpos;

    public void Move(Car car, bool isRightOrUp)
    {
        if (car == null)
        {
            return;
        }
        if (tween != null)
        {
            tween.Kill();
        }
        bool end = true;

        // The tip is not placed when every car already isPass.
        foreach (Car levelCar in LoadScene.Instance.cars)
        {
            if (!levelCar.isPass)
            {
                end = false;
            }
        }

        if (end)
        {
            return;
        }

        Vector2 CanvasSize;

        Vector2 CarPositionInScreen;

        CarPositionInScreen = Camera.main.WorldToScreenPoint(car.transform.position);
        CanvasSize = UIRoot.Instance.GetComponent<RectTransform>().sizeDelta;

        screenpos = CarPositionInScreen;

        Vector2 CarScreenPos2;

        // For example, with Screen.width 1000 and the car at x 750, the offset is 250; a canvas
        // 2000 wide scales it to 500.
        CarScreenPos2.x = screenpos.x - Screen.width / 2;

        CarScreenPos2.y = screenpos.y - Screen.height / 2;

        Vector2 CanvasPosition;

        CanvasPosition.x = CarScreenPos2.x * (CanvasSize.x / Screen.width);

        CanvasPosition.y = CarScreenPos2.y * (CanvasSize.y / Screen.height);

        transform.GetComponent<RectTransform>().anchoredPosition = CanvasPosition;

        Vector3 tweenTarget;

        if (car.carState == CarState.X)
        {
            // X-state cars move mainly along x with a half-unit y drift; others move the reverse
            // way. Each loop lasts one second and then restarts.
            tweenTarget = new Vector3(isRightOrUp ? 1 : -1, isRightOrUp ? -0.5f : 0.5f, 0);
        }
        else
        {
            tweenTarget = new Vector3(isRightOrUp ? 0.5f : -0.5f, isRightOrUp ? 1 : -1, 0);
        }
        tween = GetComponent<RectTransform>().DOBlendableMoveBy(tweenTarget * 1, 1).SetLoops(-1, LoopType.Restart).OnStepComplete(new TweenCallback(CheckCar));
    }

    void CheckCar()
    {
        bool end = true;
        foreach (Car car in LoadScene.Instance.cars)
        {
            if (!car.isInRoad)
            {
                end = false;
            }
        }
        if (end)
        {
            transform.gameObject.SetActive(false);
        }
    }
}
