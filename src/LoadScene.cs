/*
 * Builds a level from a pixel map in which each non-black pixel becomes a grid cell keyed by its
 * coordinates. White cells become railings or random scenery, red cells form the walker's path,
 * and every other colour becomes one car. LoadLevel scans the texture and derives the grid's
 * bounds and centre, then builds cars, theme, road ring, railings and walker in that order. All of
 * these are placed relative to that centre, so the grid sits around the world origin. ClaenLevel
 * removes the spawned children.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoadScene : MonoBehaviour
{
    /// <summary>
    /// Filled together with textureColors from textureInfoDic's keys and values; both enumerations
    /// follow the same order, so index i pairs a cell with its colour.
    /// </summary>
    public Vector2[] textureVectors = new Vector2[0];
    public Color[] textureColors = new Color[0];
    public List<Color> carColors = new List<Color>();
    public List<Vector3> railingList = new List<Vector3>();
    public List<Vector2> womanList = new List<Vector2>();
    public List<Car> cars = new List<Car>();
    public bool isSteady;
    public static LoadScene Instance;
    public Texture2D texture;
    /// <summary>
    /// Every non-black pixel, keyed by its (x, y) pixel coordinate; each coordinate is visited once
    /// in the scan, so Add never meets a duplicate key.
    /// </summary>
    public Dictionary<Vector2, Color> textureInfoDic;
    /// <summary>
    /// Half of the largest x and y among non-black cells; subtracting it turns grid coordinates
    /// into world x/z.
    /// </summary>
    Vector2 center;
    /// <summary>
    /// Largest x and y of any non-black cell, set by GetCenter and used by the road, theme and
    /// railing layout.
    /// </summary>
    public float xMax;
    public float yMax;
    public Animation animationBarrier;
    public int carCompoentNum;
    /// <summary>
    /// Pixel list of the most recently built car, overwritten on each pass of LoadCar.
    /// </summary>
    public List<Vector2> v;
    private void Awake()
    {
        Instance = this;
    }
    public void LoadLevel(Texture2D textureLevel)
    {
        // The banner and the level-entry event are skipped on level 1.
        if (GameManager.Instance.data.Level != 1)
        {
            AdControl.Instance.ShowBanner();
            AdControl.Instance.SendUMengMsg("Level_in", GameManager.Instance.data.Level.ToString());
        }
        // Turning the hint off does not run HandleCarTip, since that only happens through
        // isTipOver while a hint is on.
        TipManager.Instance.isTip = false;
        isSteady = true;
        texture = textureLevel;
        // Fresh collections so nothing from a previous level carries over.
        carColors = new List<Color>();
        railingList = new List<Vector3>();
        womanList = new List<Vector2>();
        textureInfoDic = new Dictionary<Vector2, Color>();
        // Columns are scanned from right to left, and each column from bottom to top; this order
        // fixes the order of carColors and so the index appended to each car's name.
        for (int i = texture.width - 1; i >= 0; i--)
        {
            for (int q = 0; q < texture.height; q++)
            {
                Color color = texture.GetPixel(i, q);
                if (color != Color.black)
                {
                    // Any colour other than black, white or red counts as a car colour, listed
                    // once at its first appearance.
                    if (color != Color.white && color != Color.red && !carColors.Contains(color))
                    {
                        carColors.Add(color);
                    }
                    if (color == Color.white)
                    {
                        railingList.Add(new Vector3(i, q));
                    }
                    if (color == Color.red)
                    {
                        // The Vector3 is converted to Vector2 on Add, keeping x and y.
                        womanList.Add(new Vector3(i, q));
                    }
                    textureInfoDic.Add(new Vector2(i, q), texture.GetPixel(i, q));
                }
            }
        }
        textureVectors = new Vector2[textureInfoDic.Keys.Count];
        textureColors = new Color[textureVectors.Length];
        // GetCenter reads textureVectors, so the keys must be copied before it runs; it also sets
        // xMax and yMax, which every later Load step uses.
        textureInfoDic.Keys.CopyTo(textureVectors, 0);
        center = GetCenter();
        textureInfoDic.Values.CopyTo(textureColors, 0);
        LoadCar();
        LoadTheme();
        LoadRoad();
        LoadRailing();
        LoadWoman();
    }
    /// <summary>
    /// Destroys every child of the first five children of this object, and needs at least five
    /// children or GetChild throws. Destroy takes effect at the end of the frame, so childCount and
    /// the child indices stay stable while the loop runs.
    /// </summary>
    public void ClaenLevel()
    {
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < transform.GetChild(i).childCount; j++)
            {
                Destroy(transform.GetChild(i).GetChild(j).gameObject);
            }
        }
    }
    /// <summary>
    /// Returns half of the largest x and y among non-black cells; cells spanning x 0 to 9 and y 0
    /// to 13 give (4.5, 6.5). The scan starts from 0, so the smallest coordinate plays no part, and
    /// with no cells the result is (0, 0).
    /// </summary>
    public Vector2 GetCenter()
    {
        xMax = 0;
        yMax = 0;
        for (int i = 0; i < textureVectors.Length; i++)
        {
            var T = textureVectors[i];
            xMax = xMax > T.x ? xMax : T.x;
            yMax = yMax > T.y ? yMax : T.y;
        }
        return new Vector2(xMax / 2, yMax / 2);
    }
    /// <summary>
    /// Spawns one car per car colour. For each colour it gathers that colour's cells, uses their
    /// count and spread to choose the prefab and facing, and places the car at the cells' average
    /// position.
    /// </summary>
    public void LoadCar()
    {
        cars = new List<Car>();
        RoadManager.Instance.cars = new List<Car>();
        for (int i = 0; i < carColors.Count; i++)
        {
            List<Vector2> carPixels = new List<Vector2>();
            // Each colour rescans the whole dictionary, so the work grows with the number of
            // colours times the number of cells.
            foreach (var item in textureInfoDic)
            {
                if (item.Value == carColors[i])
                {
                    carPixels.Add(item.Key);
                }
            }

            List<float> carXNum = new List<float>();
            Vector2 carCenterInTexture = Vector2.zero;
            carPixels.ForEach(carPos =>
            {
                carCenterInTexture += carPos;
                if (!carXNum.Contains(carPos.x))
                    carXNum.Add(carPos.x);
            });
            // Cells covering more than two distinct columns give CarState.up, otherwise
            // CarState.right; a car on columns 3, 4 and 5 is up, one on columns 3 and 4 is right.
            CarState state = carXNum.Count > 2 ? CarState.up : CarState.right;

            // Average cell position: six cells at x 3 to 5 and y 7 to 8 give (4, 7.5), and with
            // center (4.5, 6.5) the car lands at world x -0.5, z 1.
            carCenterInTexture = new Vector2(carCenterInTexture.x / carPixels.Count, carCenterInTexture.y / carPixels.Count);
            Vector2 carCenter = carCenterInTexture - center;

            // Length is half the cell count, so six cells give 3 and load the prefab Car/3x2; an
            // odd count rounds down.
            int lenth = carPixels.Count / 2;
            string carName = lenth.ToString() + "x2";
            this.v = carPixels;
            GameObject car = Instantiate(Resources.Load<GameObject>("Car/" + carName), transform.Find("Car"));
            car.transform.position = new Vector3(carCenter.x, 0.5f, carCenter.y);
            int num = Random.Range(0, 1);
            // Up cars keep rotation 0 about y, and right cars are turned 90 degrees.
            car.transform.eulerAngles = state == CarState.up ? Vector3.zero + num * new Vector3(0, 180, 0) : new Vector3(0, 90,
                0) + num * new Vector3(0, 180, 0);

            car.GetComponent<Car>().carState = state;
            car.GetComponent<Car>().carLenth = lenth;
            // carState and carLenth are assigned first so UpdateCar reads the values for this car.
            car.GetComponent<Car>().UpdateCar();
            cars.Add(car.GetComponent<Car>());
            car.name += i;
        }
    }
    /// <summary>
    /// Orders the red cells into a path that starts at an end cell, then spawns the walker with
    /// that path.
    /// </summary>
    public void LoadWoman()
    {
        // No red cells means no walker.
        if (womanList.Count == 0)
            return;
        List<Vector2> newWomanList = new List<Vector2>();
        Vector2 headPoint = Vector2.zero;
        // An end cell is the first red cell with exactly one red neighbour among its four sides.
        // When there is none, as in a closed loop, headPoint stays (0, 0).
        for (int i = 0; i < womanList.Count; i++)
        {
            int count = 0;
            Vector2 up = womanList[i] + new Vector2(0, 1);
            Vector2 down = womanList[i] + new Vector2(0, -1);
            Vector2 right = womanList[i] + new Vector2(1, 0);
            Vector2 left = womanList[i] + new Vector2(-1, 0);
            if (womanList.Contains(up)) count++;
            if (womanList.Contains(down)) count++;
            if (womanList.Contains(right)) count++;
            if (womanList.Contains(left)) count++;
            if (count == 1)
            {
                headPoint = womanList[i];
                break;
            }
        }

        newWomanList.Add(headPoint);
        // Walks from the end cell, trying up, then down, right and left, and moves to the first
        // red cell not yet visited, which CheckPos appends. One iteration per red cell is enough
        // to cover a simple chain; at a dead end the head stays put and later iterations add
        // nothing.
        for (int i = 0; i < (womanList.Count); i++)
        {
            Vector2 up = headPoint + new Vector2(0, 1);
            Vector2 down = headPoint + new Vector2(0, -1);
            Vector2 right = headPoint + new Vector2(1, 0);
            Vector2 left = headPoint + new Vector2(-1, 0);
            if (CheckPos(newWomanList, up))
            {
                headPoint = up;
            }
            else if (CheckPos(newWomanList, down))
            {
                headPoint = down;
            }
            else if (CheckPos(newWomanList, right))
            {
                headPoint = right;
            }
            else if (CheckPos(newWomanList, left))
            {
                headPoint = left;
            }
        }
        // womanList is replaced only after the walk, because CheckPos tests membership against the
        // full set of red cells.
        womanList = newWomanList;
        List<Vector3> pos = new List<Vector3>();
        for (int i = 0; i < womanList.Count; i++)
        {
            // Cell (x, y) becomes world (x - center.x, 0, y - center.y).
            pos.Add(new Vector3((womanList[i] - center).x, 0, (womanList[i] - center).y));
        }

        GameObject woman = Instantiate(Resources.Load<GameObject>("Scene/Woman"), transform.Find("Woman"));
        woman.GetComponent<Woman>().posList = pos;
        woman.GetComponent<Woman>().OnInit();
        // OnInit runs with the path already assigned, and the walker starts at the first path
        // point.
        woman.transform.position = pos[0];
    }
    /// <summary>
    /// Appends pos to newList and returns true only for a red cell not yet in newList.
    /// </summary>
    bool CheckPos(List<Vector2> newList, Vector2 pos)
    {
        if (!newList.Contains(pos) && womanList.Contains(pos))
        {
            newList.Add(pos);
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Lays a ring of road around the grid from corner and straight pieces at indices 0 to 8,
    /// registered in RoadManager, plus painted line meshes. With W = xMax + 1 and H = yMax + 1, the
    /// outer pieces sit centred 1.5 units outside the grid edges on a 3-unit-wide track.
    /// </summary>
    public void LoadRoad()
    {
        Transform parent = transform.Find("Road");
        for (int i = 0; i < 12; i++)
        {
            switch (i)
            {
                case 0:
                    {
                        GameObject roadCorner = Instantiate(Resources.Load<GameObject>("Scene/RoadCorner"), parent);
                        roadCorner.transform.eulerAngles = new Vector3(0, -180, 0);
                        // Corner 0 sits 1.5 units in from the left edge rather than outside it;
                        // piece 8 fills the outer top-left corner.
                        Vector3 pos = new Vector3(-(xMax + 1) / 2 + 1.5f, 0, (yMax + 1) / 2 + 1.5f);
                        roadCorner.transform.position = pos;
                        roadCorner.GetComponent<Road>().eulerAngles = new Vector3(0, -180, 0);
                        roadCorner.GetComponent<Road>().roadIndex = 0;
                        roadCorner.GetComponent<Road>().Init();
                    }
                    break;
                case 1:
                    {
                        GameObject road = Instantiate(Resources.Load<GameObject>("Scene/Road"), parent);
                        road.transform.eulerAngles = new Vector3(0, -90, 0);
                        // The top straight is W - 3 long and centred at x 1.5, so it runs from the
                        // right edge to where corner 0 ends; for xMax 9, W is 10 and the piece
                        // spans x -2 to 5.
                        float distance = xMax + 1 - 3;
                        Vector3 scale = new Vector3(3, 1, distance);
                        Vector3 pos = new Vector3((xMax + 1) / 2 - distance / 2, 0, (yMax + 1) / 2 + 1.5f);
                        road.transform.position = pos;
                        road.transform.localScale = scale;
                        road.GetComponent<Road>().eulerAngles = new Vector3(0, -180, 0);
                        road.GetComponent<Road>().roadIndex = 1;
                        road.GetComponent<Road>().Init();
                    }
                    break;
                case 2:
                    {
                        GameObject roadCorner = Instantiate(Resources.Load<GameObject>("Scene/RoadCorner"), parent);
                        roadCorner.transform.eulerAngles = new Vector3(0, 0, 0);
                        Vector3 pos = new Vector3((xMax + 1) / 2 + 1.5f, 0, (yMax + 1) / 2 + 1.5f);
                        roadCorner.transform.position = pos;
                        roadCorner.GetComponent<Road>().eulerAngles = new Vector3(0, -90, 0);
                        roadCorner.GetComponent<Road>().roadIndex = 2;
                        roadCorner.GetComponent<Road>().Init();
                    }
                    break;
                case 3:
                    {
                        GameObject road = Instantiate(Resources.Load<GameObject>("Scene/Road"), parent);
                        road.transform.eulerAngles = new Vector3(0, 0, 0);
                        float distance = yMax + 1;
                        Vector3 scale = new Vector3(3, 1, distance);
                        // Right straight of full grid height, just outside the right edge.
                        Vector3 pos = new Vector3((xMax + 1) / 2 + 1.5f, 0, 0);
                        road.transform.position = pos;
                        road.transform.localScale = scale;
                        road.GetComponent<Road>().eulerAngles = new Vector3(0, -90, 0);
                        road.GetComponent<Road>().roadIndex = 3;
                        road.GetComponent<Road>().Init();
                    }
                    break;
                case 4:
                    {
                        GameObject roadCorner = Instantiate(Resources.Load<GameObject>("Scene/RoadCorner"), parent);
                        roadCorner.transform.eulerAngles = new Vector3(0, 90, 0);
                        Vector3 pos = new Vector3((xMax + 1) / 2 + 1.5f, 0, -((yMax + 1) / 2 + 1.5f));
                        roadCorner.transform.position = pos;
                        roadCorner.GetComponent<Road>().eulerAngles = new Vector3(0, 0, 0);
                        roadCorner.GetComponent<Road>().roadIndex = 4;
                        roadCorner.GetComponent<Road>().Init();
                    }
                    break;
                case 5:
                    {
                        GameObject road = Instantiate(Resources.Load<GameObject>("Scene/Road"), parent);
                        road.transform.eulerAngles = new Vector3(0, 90, 0);
                        float distance = xMax + 1;
                        Vector3 scale = new Vector3(3, 1, distance);
                        // Bottom straight of full grid width, just below the bottom edge.
                        Vector3 pos = new Vector3(0, 0, -((yMax + 1) / 2 + 1.5f));
                        road.transform.position = pos;
                        road.transform.localScale = scale;
                        road.GetComponent<Road>().eulerAngles = new Vector3(0, 0, 0);
                        road.GetComponent<Road>().roadIndex = 5;
                        road.GetComponent<Road>().Init();
                    }
                    break;
                case 6:
                    {
                        GameObject roadCorner = Instantiate(Resources.Load<GameObject>("Scene/RoadCorner"), parent);
                        roadCorner.transform.eulerAngles = new Vector3(0, 180, 0);
                        Vector3 pos = new Vector3(-(((xMax + 1) / 2 + 1.5f)), 0, -((yMax + 1) / 2 + 1.5f));
                        roadCorner.transform.position = pos;
                        roadCorner.GetComponent<Road>().eulerAngles = new Vector3(0, 90, 0);
                        roadCorner.GetComponent<Road>().roadIndex = 6;
                        roadCorner.GetComponent<Road>().Init();
                    }
                    break;
                case 7:
                    {
                        GameObject road = Instantiate(Resources.Load<GameObject>("Scene/Road"), parent);
                        road.transform.eulerAngles = new Vector3(0, 0, 0);
                        float distance = yMax + 1;
                        Vector3 scale = new Vector3(3, 1, distance);
                        // Left straight of full grid height, just outside the left edge.
                        Vector3 pos = new Vector3(-(((xMax + 1) / 2 + 1.5f)), 0, 0);
                        road.transform.position = pos;
                        road.transform.localScale = scale;
                        road.GetComponent<Road>().eulerAngles = new Vector3(0, 90, 0);
                        road.GetComponent<Road>().roadIndex = 7;
                        road.GetComponent<Road>().Init();
                    }
                    break;
                case 8:
                    {
                        GameObject road = Instantiate(Resources.Load<GameObject>("Scene/Road"), parent);
                        road.transform.eulerAngles = new Vector3(0, 0, 0);
                        Vector3 pos = new Vector3(-(((xMax + 1) / 2 + 1.5f)), 0, (yMax + 1) / 2 + 1.5f);
                        road.transform.position = pos;
                        // A 3x3 piece at the outer top-left corner, the only one flagged isOver.
                        road.transform.localScale = new Vector3(3, 1, 3);
                        road.GetComponent<Road>().eulerAngles = new Vector3(0, 90, 0);
                        road.GetComponent<Road>().roadIndex = 8;
                        road.GetComponent<Road>().isOver = true;
                        road.GetComponent<Road>().Init();
                    }
                    break;
                case 9:
                    {
                        GameObject road = Instantiate(Resources.Load<GameObject>("Scene/line"), parent);
                        road.transform.eulerAngles = new Vector3(0, 90, 0);
                        road.transform.position = new Vector3(0, 0, 2 - (yMax + 1) / 2);
                        road.transform.localScale = new Vector3(4, 1, xMax + 1);
                        // Texture tiling follows grid width so the markings keep their spacing; a
                        // W of 10 repeats them 5 times.
                        road.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(1, (xMax + 1) / 2);
                    }
                    break;
                case 10:
                    {
                        GameObject road = Instantiate(Resources.Load<GameObject>("Scene/line1"), parent);
                        road.transform.eulerAngles = new Vector3(0, 90, 0);
                        // Covers the whole grid area and sits slightly below the other surfaces.
                        road.transform.position = Vector3.zero + new Vector3(0, -0.001f, 0);
                        road.transform.localScale = new Vector3(yMax + 1, 1f, xMax + 1);
                    }
                    break;
                case 11:
                    {
                        // The second line is added only when yMax exceeds 8, that is on grids of
                        // 10 or more rows.
                        if (yMax > 8)
                        {
                            GameObject road = Instantiate(Resources.Load<GameObject>("Scene/line"), parent);
                            road.transform.eulerAngles = new Vector3(0, -90, 0);
                            road.transform.position = Vector3.zero + new Vector3(0, 0.001f, 0) + new Vector3(0, 0, (yMax + 1) / 2 - 2);
                            road.transform.localScale = new Vector3(4, 1, xMax + 1);
                            road.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(1, (xMax + 1) / 2);
                        }
                    }
                    break;
            }
        }
        // Runs after all nine road pieces have registered themselves through Init.
        RoadManager.Instance.GetLength();
    }
    /// <summary>
    /// Spawns the three theme prefabs for the current house, numbered NowHouse + 1, near the grid's
    /// left side. The first one also supplies animationBarrier.
    /// </summary>
    public void LoadTheme()
    {
        int hosueThemeNum = GameManager.Instance.data.NowHouse + 1;
        Vector3 pos = new Vector3(-(xMax + 1) / 2 + 2.5f, 0, (yMax + 1) / 2 - 2.5f);
        GameObject theme = Instantiate(Resources.Load<GameObject>("Scene/" + hosueThemeNum + "/map_" + hosueThemeNum + "/" + 1), transform.Find("Theme"));
        theme.transform.position = new Vector3(-(xMax + 1) / 2 + 2.5f, 0, -(yMax - 4) / 2 + 1.5f);
        // Holds the first Animation found under the first theme object, or null if it has none.
        animationBarrier = theme.GetComponentInChildren<Animation>();
        GameObject theme1 = Instantiate(Resources.Load<GameObject>("Scene/" + hosueThemeNum + "/map_" + hosueThemeNum + "/" + 2), transform.Find("Theme"));
        theme1.transform.position = pos;
        GameObject theme2 = Instantiate(Resources.Load<GameObject>("Scene/" + hosueThemeNum + "/map_" + hosueThemeNum + "/" + 3), transform.Find("Theme"));
        theme2.transform.position = pos;

    }
    /// <summary>
    /// White cells on the grid's bounding edges become railings, turned 90 degrees on the left and
    /// right edges. Interior white cells get one of seven random scenery prefabs.
    /// </summary>
    public void LoadRailing()
    {
        if (railingList.Count == 0)
            return;
        foreach (var item in railingList)
        {
            Vector2 pos = item;
            // Edges are tested against 0 and xMax/yMax, so a cell at x 0 counts as an edge.
            if ((pos.x == 0 || pos.x == xMax) || (pos.y == 0 || pos.y == yMax))
            {
                GameObject railing = Instantiate(Resources.Load<GameObject>("Scene/Railing"), transform.Find("Railing"));
                if (pos.x == 0 || pos.x == xMax)
                {
                    railing.transform.eulerAngles = new Vector3(0, 90, 0);
                }
                else
                {
                    railing.transform.eulerAngles = new Vector3(0, 0, 0);
                }
                var p = pos - center;
                railing.transform.position = new Vector3(p.x, 0, p.y);
            }
            else
            {
                // The int overload of Range excludes its upper bound, giving prefabs 0 to 6.
                int num = Random.Range(0, 7);
                GameObject railing = Instantiate(Resources.Load<GameObject>("Scene/Scene/" + num), transform.Find("Railing"));
                if (pos.x == 0 || pos.x == xMax)
                {
                    railing.transform.eulerAngles = new Vector3(0, 90, 0);
                }
                else
                {
                    railing.transform.eulerAngles = new Vector3(0, 0, 0);
                }
                var p = pos - center;
                railing.transform.position = new Vector3(p.x, 0, p.y);
            }
        }

    }
}
