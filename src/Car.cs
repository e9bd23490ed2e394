/*
 * Moves one car on a grid: Awake picks its axis from its yaw, a press and drag on the home page
 * starts a 15-unit slide along that axis, and Update interpolates every slide each frame. While
 * the car is parked, touching a "Car" or "Prop" trigger stops the slide, backs it off 0.1 units
 * and plays hit effects on both cars. On release, GetDistance casts two parallel rays in each
 * direction, tells TipManager about an open side and stores the free distance per side.
 * CheckTipCar later reads those distances from the crossing cars. roadProgress counts down while
 * the car drives on the road and drops to -10 once the car has passed.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static HomePage;

public class Car : MonoBehaviour
{
    private Animation animationSelf;
    /// <summary>
    /// Screen-space mouse position at the press; drag and release directions are measured from it
    /// in pixels.
    /// </summary>
    private Vector3 downPos;
    /// <summary>
    /// World position that ReSetCar returns to and that OnTriggerStay uses to find the travel
    /// direction; it is set on press, at the end of a slide while ifPlayAnimation is true, and in
    /// UpdateCar.
    /// </summary>
    private Vector3 oldPos;

    public bool isPass;
    private bool isDrag;
    public bool isInRoad;
    private bool isMovingOnPark;

    /// <summary>
    /// Rate at which moveTime grows per second, so a slide lasts 1/speed seconds; a speed of 7.5
    /// gives about 0.13 s.
    /// </summary>
    private float speed = 1;
    /// <summary>
    /// Drag slide length in world units, and also the numerator of the distance-based speed in
    /// SetNewMove.
    /// </summary>
    private float secondMove = 15;
    private Vector3 startPos;
    private Vector3 endPos;
    /// <summary>
    /// Lerp parameter from 0 to 1 between startPos and endPos, reset by SetNewMove.
    /// </summary>
    private float moveTime;

    /// <summary>
    /// Filled by GetDistance: hitsOne and hitsTwo come from rays toward +x or +z, hitsThree and
    /// hitsFour from rays toward -x or -z, each pair starting 0.7 units either side of the centre
    /// line. OnMouseUp and CheckTipCar read them, so GetDistance must run first.
    /// </summary>
    RaycastHit[] hitsOne;
    RaycastHit[] hitsTwo;
    RaycastHit[] hitsThree;
    RaycastHit[] hitsFour;

    public CarState carState;
    /// <summary>
    /// Length in grid units; it is halved with integer division (3 gives 1) in the distance maths
    /// and is used in the model resource path.
    /// </summary>
    public int carLenth;

    /// <summary>
    /// Names of the objects each matching ray hit, rebuilt as new lists on every GetDistance.
    /// </summary>
    public List<string> One = new List<string>();
    public List<string> Two = new List<string>();
    public List<string> Three = new List<string>();
    public List<string> Four = new List<string>();

    [HideInInspector]
    public bool canMove;

    /// <summary>
    /// Gates the hit effects in HitOther and the oldPos update at slide end; ReSetCar sets it back
    /// to true.
    /// </summary>
    public bool ifPlayAnimation = true;
    public static Car nowSelectCar;

    //开车进入赛道的变量
    public float roadProgress;
    /// <summary>
    /// Read by Update, CheckIfInRoad and CarTrigger; the road countdown and CarTrigger's rotation
    /// toward a Road happen only while it is true.
    /// </summary>
    public bool moveInRoad;
    public List<Vector3> roadPosList;

    /// <summary>
    /// Free travel toward +x/+z and toward -x/-z, measured to the nearest non-Road hit minus half
    /// the length; each value keeps its previous value when its side is open or every hit is a
    /// Road.
    /// </summary>
    public float moveDistanceUpOrRight;
    public float moveDistanceDownOrLeft;

    private void Awake()
    {
        animationSelf = GetComponentInChildren<Animation>();
        // A yaw of 0 or 180 gives X; 90 or 270 gives Z, since 270 % 180 = 90.
        carState = transform.eulerAngles.y % 180 == 0 ? CarState.X : CarState.Z;
    }

    private void OnMouseDrag()
    {
        // The Vector3 difference is narrowed to its x and y, so it is in screen pixels.
        Vector2 dis = Input.mousePosition - downPos;

        // isDrag is cleared at once, so one press starts at most one slide, and only after the
        // pointer has moved more than one pixel.
        if (dis.magnitude > 1 && isDrag)
        {
            isDrag = false;
            isMovingOnPark = true;

            // X cars follow horizontal drags and Z cars follow vertical ones; with setSpeed 0 and
            // a 15-unit target, speed becomes 15 / 15 = 1, a one-second slide.
            switch (carState)
            {
                case CarState.X:
                    SetNewMove(new Vector3(dis.x > 0 ? secondMove : -secondMove, 0, 0) + transform.position, 0);
                    break;
                case CarState.Z:
                    SetNewMove(new Vector3(0, 0, dis.y > 0 ? secondMove : -secondMove) + transform.position, 0);
                    break;
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        //移动时
        if (canMove)
        {
            moveTime += Time.deltaTime * speed;
            // Vector3.Lerp clamps moveTime to 1, so the overshooting last frame lands exactly on
            // endPos.
            transform.position = Vector3.Lerp(startPos, endPos, moveTime);

            if (moveTime >= 1)
            {
                canMove = false;

                if (ifPlayAnimation)
                    oldPos = transform.position;
            }
        }

        // roadProgress falls by the elapsed seconds only while the car drives on the road before
        // passing; after that it stays at -10.
        if (isInRoad && moveInRoad && !isPass)
            roadProgress -= Time.deltaTime;
        else if (isPass)
            roadProgress = -10;
    }

    public void ReSetCar()
    {
        // Child 0 holds the model tilted by BeHit, so its local pose is zeroed; a car on the road
        // keeps its position.
        transform.GetChild(0).transform.localPosition = Vector3.zero;
        transform.GetChild(0).transform.localEulerAngles = Vector3.zero;

        ifPlayAnimation = true;

        if (!isInRoad)
            transform.position = oldPos;
    }

    private void OnMouseDown()
    {
        // Only a parked, stationary car accepts a press, and only while HomePage is the top panel
        // on the UI stack.
        if (!isInRoad && !canMove && UIManager.Instance.mPanelStack.Peek().GetComponent<HomePage>())
        {
            oldPos = transform.position;
            nowSelectCar = this;

            isDrag = true;
            downPos = Input.mousePosition;
        }
    }

    private void OnMouseUp()
    {
        if (UIManager.Instance.mPanelStack.Peek().GetComponent<HomePage>())
        {
            isDrag = false;
            // Runs before the checks below so that the hit arrays match the release position.
            GetDistance();

            Vector2 moveDir = Input.mousePosition - downPos;

            //两个检测必须同事触碰（车身长度的一半，车尾的直接长度为1）
            if (hitsOne.Length == 1 && hitsTwo.Length == 1)
            {
                if ((carState == CarState.X && moveDir.x > 0) || carState == CarState.Z && moveDir.y > 0)
                {
                    AudioManager.Instance.PlaySourceEffect(SoundType.CarDrift);
                }
            }
            else if (hitsThree.Length == 1 && hitsFour.Length == 1)
            {
                if ((carState == CarState.X && moveDir.x < 0) || carState == CarState.Z && moveDir.y < 0)
                {
                    AudioManager.Instance.PlaySourceEffect(SoundType.CarDrift);
                }
            }
        }
    }

    private void OnTriggerStay(Collider other)
    {
        // Only parked cars react; a car on the road ignores these contacts.
        if (!isInRoad)
        {
            //碰撞到其他车
            if (other.tag == "Car" || other.tag == "Prop")
            {
                LoadScene.Instance.isSteady = false;

                canMove = false;

                // Travel since the press decides the back-off side: flagX is -1 when moving toward
                // -x, and flagZ is -1 when moving toward +z.
                Vector3 newPos = transform.position;
                Vector3 direction = newPos - oldPos;
                int flagX = direction.x < 0 ? -1 : 1;
                int flagZ = direction.z > 0 ? -1 : 1;

                Vector3 hitDir = transform.position - other.transform.position;

                float dis = 0.1f;
                // Both branches aim 0.1 units back along the travel, e.g. moving +z gives flagZ =
                // -1 and newPos - (0, 0, 0.1); with no movement the target is newPos. At speed 7.5
                // the back-off takes about 0.13 s.
                if (direction.x == 0)
                    SetNewMove(newPos - new Vector3(0, 0, -flagZ * dis * (direction.z == 0 ? 0 : 1)), 7.5f);
                else
                    SetNewMove(newPos - new Vector3(flagX * dis * (direction.x == 0 ? 0 : 1), 0, 0), 7.5f);


                // A car touched without having moved since its press plays no hit effects.
                if (oldPos == transform.position)
                    return;

                // hitDir points from the other car toward this one.
                if (other.GetComponent<Car>())
                    other.GetComponent<Car>().BeHit(hitDir);

                HitOther(hitDir);

            }

        }

    }

    private void OnDrawGizmos()
    {
    }

    public void HitOther(Vector3 direction)
    {
        // Skipped while YSelf is still playing, so the trigger firing every frame does not restart
        // the sound and particles.
        if (ifPlayAnimation)
        {
            if (!animationSelf.isPlaying)
            {

                TipManager.Instance.isTipOver = false;
                AudioManager.Instance.PlaySourceEffect(SoundType.CarHit);

                switch (carState)
                {
                    // Children 1 and 2 must carry a ParticleSystem; the one on the side facing the
                    // other object plays, e.g. an X car with direction.x > 0 plays child 2.
                    case CarState.X:
                        if (direction.x > 0)
                            transform.GetChild(2).GetComponent<ParticleSystem>().Play();
                        else
                            transform.GetChild(1).GetComponent<ParticleSystem>().Play();
                        break;
                    case CarState.Z:
                        if (direction.z < 0)
                            transform.GetChild(2).GetComponent<ParticleSystem>().Play();
                        else
                            transform.GetChild(1).GetComponent<ParticleSystem>().Play();
                        break;
                }

                animationSelf.Play("YSelf");
            }
        }
    }

    Tween hitTwee;
    public void BeHit(Vector3 direction)
    {
        // The hit vector is scaled to length 2 and turned 90° about y, (x, z) to (-z, x), giving a
        // tilt axis across the hit. For example, (1, 0, 0) becomes (0, 0, 2), a 10° roll on child
        // 0 that yoyos back within 0.4 s.
        direction = direction.normalized * 2;
        switch (carState)
        {
            case CarState.X:
                direction = new Vector3(-direction.z, 0, direction.x);
                break;
            case CarState.Z:
                direction = new Vector3(-direction.z, 0, direction.x);
                break;
        }

        // A new tilt and expression start only when no tilt is running, so repeated hits do not
        // stack rotations.
        if (hitTwee == null)
        {
            UIManager.Instance.GetPanel(UIPanelType.HOME_PAGE).GetComponent<HomePage>().ShowExpressionImg(false, this, direction);

            hitTwee = transform.GetChild(0).DOBlendableRotateBy(direction * 5, 0.2f).SetLoops(2, LoopType.Yoyo);
        }
        else if (!hitTwee.IsPlaying())
        {
            UIManager.Instance.GetPanel(UIPanelType.HOME_PAGE).GetComponent<HomePage>().ShowExpressionImg(false, this, direction);

            hitTwee = transform.GetChild(0).DOBlendableRotateBy(direction * 5, 0.2f).SetLoops(2, LoopType.Yoyo);
        }
    }

    public void GetDistance()
    {
        // Up runs before Down, so when both sides are open TipManager ends with isRightOrUp set to
        // false.
        One = new List<string>();
        Two = new List<string>();
        Three = new List<string>();
        Four = new List<string>();
        GetMoveDistanceUpOrRight();
        GetMoveDistanceDownOrLeft();
    }

    private void GetMoveDistanceUpOrRight()
    {
        // The two rays start 0.7 units either side of the centre, across the travel axis. The
        // length of 10 only sets the direction, since RaycastAll without a distance searches
        // without limit.
        Vector3 offset = Vector3.zero;
        Vector3 moveDirSelf = Vector3.zero;
        switch (carState)
        {
            case CarState.X:
                offset = new Vector3(0, 0, 0.7f);
                moveDirSelf = Vector3.right * 10;
                break;
            case CarState.Z:
                moveDirSelf = Vector3.forward * 10;
                offset = new Vector3(0.7f, 0, 0);
                break;
        }

        var newPos = transform.position + offset;
        var newPos1 = transform.position - offset;
        Ray ray = new Ray(newPos, moveDirSelf);
        hitsOne = Physics.RaycastAll(ray);
        hitsOne.ToList().ForEach(hit => One.Add(hit.transform.name.ToString()));
        Ray ray1 = new Ray(newPos1, moveDirSelf);
        hitsTwo = Physics.RaycastAll(ray1);
        hitsTwo.ToList().ForEach(hit => Two.Add(hit.transform.name.ToString()));

        bool isOpen = true;
        // Fewer than two hits on both rays counts as open: this car becomes the tip car moving up
        // or right, and the stored distance is left unchanged.
        if (hitsOne.Length >= 2)
            isOpen = false;
        if (hitsTwo.Length >= 2)
            isOpen = false;

        if (isOpen)
        {
            TipManager.Instance.isRightOrUp = true;
            TipManager.Instance.tipCar = this;
            return;
        }

        List<float> dises = new List<float>();

        foreach (RaycastHit hit in hitsOne)
        {
            // Road hits are excluded, and each distance is measured from its own ray's origin.
            if (hit.transform.tag != "Road")
            {
                float dis = Vector3.Distance(newPos, hit.point);
                dises.Add(dis);
            }
        }
        foreach (RaycastHit hit in hitsTwo)
        {
            if (hit.transform.tag != "Road")
            {
                float dis = Vector3.Distance(newPos1, hit.point);
                dises.Add(dis);
            }
        }
        dises.Sort();

        if (dises.Count == 0) return;

        // Nearest blocker minus half the length, e.g. a hit 4.2 away with carLenth 3 gives 4.2 - 1
        // = 3.2.
        moveDistanceUpOrRight = dises[0] - carLenth / 2;
    }

    private void GetMoveDistanceDownOrLeft()
    {
        Vector3 offset = Vector3.zero;
        Vector3 moveDirSelf = Vector3.zero;
        switch (carState)
        {
            case CarState.X:
                offset = new Vector3(0, 0, 0.7f);
                moveDirSelf = Vector3.left * 10;
                break;
            case CarState.Z:
                moveDirSelf = Vector3.back * 10;
                offset = new Vector3(0.7f, 0, 0);
                break;
        }

        var newPos = transform.position + offset;
        var newPos1 = transform.position - offset;
        Ray ray = new Ray(newPos, moveDirSelf);
        hitsThree = Physics.RaycastAll(ray);
        hitsThree.ToList().ForEach(hit => Three.Add(hit.transform.name.ToString()));
        Ray ray1 = new Ray(newPos1, moveDirSelf);
        hitsFour = Physics.RaycastAll(ray1);
        hitsFour.ToList().ForEach(hit => Four.Add(hit.transform.name.ToString()));

        // Same open rule and distance maths as GetMoveDistanceUpOrRight, toward -x or -z.
        if ((hitsThree.Length < 2 && hitsFour.Length < 2))
        {
            TipManager.Instance.isRightOrUp = false;
            TipManager.Instance.tipCar = this;
            return;
        }

        List<float> dises2 = new List<float>();

        foreach (RaycastHit hit in hitsThree)
        {
            if (hit.transform.tag != "Road")
            {
                float dis = Vector3.Distance(newPos, hit.point);
                dises2.Add(dis);
            }
        }
        foreach (RaycastHit hit in hitsFour)
        {
            if (hit.transform.tag != "Road")
            {
                float dis = Vector3.Distance(newPos1, hit.point);
                dises2.Add(dis);
            }
        }
        dises2.Sort();

        if (dises2.Count == 0) return;

        moveDistanceDownOrLeft = dises2[0] - carLenth / 2;

    }

    //从平均距离数组得到与自身碰撞的车对象
    private Car GetCarFromArray(RaycastHit[] hits)
    {
        List<Car> cars = new List<Car>();

        // Hits are sorted nearest first and only Car components are kept, so cars[0] is the
        // nearest car even if a prop lies closer.
        hits.OrderBy(hit => hit.distance).ToList().ForEach(hit =>
        {
            if (hit.transform.GetComponent<Car>())
                cars.Add(hit.transform.GetComponent<Car>());
        });

        // Only the nearest car counts, and only if it sits across this car's axis and is still
        // parked.
        if (cars.Count != 0 && !cars[0].isInRoad && cars[0].carState != carState)
            return cars[0];
        else
            return null;
    }

    public void CheckTipCar()
    {
        // Each of the four rays may name a crossing car. A later qualifying call overwrites
        // TipManager.tipMoveCar, so the last one wins. Each blocker's moveDistance fields come
        // from its own last GetDistance.
        if (GetCarFromArray(hitsOne) != null)
            CheckOtherTipCar(GetCarFromArray(hitsOne));
        if (GetCarFromArray(hitsTwo) != null)
            CheckOtherTipCar(GetCarFromArray(hitsTwo));
        if (GetCarFromArray(hitsThree) != null)
            CheckOtherTipCar(GetCarFromArray(hitsThree));
        if (GetCarFromArray(hitsFour) != null)
            CheckOtherTipCar(GetCarFromArray(hitsFour));
    }

    /// <summary>
    ///     更新车子看上去的车身长度
    /// </summary>
    public void UpdateCar()
    {
        Transform parTransform = transform.GetChild(0);
        if (parTransform.childCount != 0)
        {
            // Only the first model under child 0 is removed, and Destroy takes effect at the end
            // of the frame.
            Destroy(parTransform.GetChild(0).gameObject);

        }
        // The path is built as Car/{NowCar + 1}/{carLenth}x2, e.g. NowCar 0 and carLenth 3 load
        // Car/1/3x2.
        var res = Resources.Load<GameObject>("Car/" + (GameManager.Instance.data.NowCar + 1) + "/" + carLenth + "x2");
        GameObject playerRes = Instantiate(res, parTransform);
        playerRes.transform.localPosition = Vector3.zero;

        oldPos = transform.position;
    }

    private void CheckOtherTipCar(Car car)
    {
        // needBetter and needRight are the thresholds the crossing car's free distance must exceed
        // to be suggested moving -x or +x, and -x is tried first. With carLenth 3, dis 1 and the
        // car on the left, these are 3 - 1 = 2 and 1 + 1 + 1 = 3.
        if (car.carState == CarState.X)
        {
            float needBetter;
            float needRight;
            float dis = Mathf.Abs(car.transform.position.x - transform.position.x);
            if (car.transform.position.x < transform.position.x)
            {
                needBetter = car.carLenth - dis;
                needRight = dis + car.carLenth / 2 + 1;
            }
            else
            {
                needBetter = dis + car.carLenth / 2 + 1;
                needRight = car.carLenth - dis;
            }
            if (car.moveDistanceDownOrLeft > needBetter)
            {
                TipManager.Instance.tipMoveCar = car;
                TipManager.Instance.isRightOrUp = false;
            }
            else if (car.moveDistanceUpOrRight > needRight)
            {
                TipManager.Instance.tipMoveCar = car;
                TipManager.Instance.isRightOrUp = true;
            }
        }
        else
        {
            // The Z version uses half the length for the near side: carLenth 3 and dis 0.5 with
            // the car below need 1 - 0.5 + 1 = 1.5 down or 0.5 + 1 + 1 = 2.5 up.
            float needBetter;
            float needRight;
            float dis = Mathf.Abs(car.transform.position.z - transform.position.z);
            if (car.transform.position.z < transform.position.z)
            {
                needBetter = car.carLenth / 2 - dis + 1;
                needRight = dis + car.carLenth / 2 + 1;
            }
            else
            {
                needBetter = dis + car.carLenth / 2 + 1;
                needRight = car.carLenth / 2 - dis + 1;
            }
            if (car.moveDistanceDownOrLeft > needBetter)
            {
                TipManager.Instance.tipMoveCar = car;
                TipManager.Instance.isRightOrUp = false;
            }
            else if (car.moveDistanceUpOrRight > needRight)
            {
                Debug.Log(needRight);
                TipManager.Instance.tipMoveCar = car;
                TipManager.Instance.isRightOrUp = true;
            }
        }
    }

    //指定目的地
    private void SetNewMove(Vector3 target, float setSpeed)
    {
        // Restarts the lerp from the current position, replacing any slide in progress.
        canMove = true;
        moveTime = 0;
        startPos = transform.position;
        endPos = target;
        float dis = Vector3.Distance(startPos, endPos);

        // setSpeed 0 makes the slide last dis / 15 seconds; a zero distance yields infinite speed
        // and ends on the next frame.
        if (setSpeed == 0)
            speed = secondMove / dis;
        else
            speed = setSpeed;
    }

    public IEnumerator CheckIfInRoad()
    {
        // Waits 0.05 s, then reacts only if moveInRoad is still false; it must be run with
        // StartCoroutine.
        yield return new WaitForSeconds(0.05f);
        //如果没有移动到赛道中
        if (!moveInRoad)
        {
            AudioManager.Instance.PlaySourceEffect(SoundType.CarHorn);
            UIManager.Instance.GetPanel(UIPanelType.HOME_PAGE).GetComponent<HomePage>().ShowExpressionImg(false, this, Vector3.zero);

            animationSelf.Play("YSelf");
        }
    }
}
