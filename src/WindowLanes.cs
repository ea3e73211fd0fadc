using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class WindowLanes : MonoBehaviour
{
    public float width          = 30;
    public float height         = 750;
    public float dividerSize    = 2;
    public float windowHeight   = 10;

    public List<Transform>[] windows = new List<Transform>[3];

    private SpawnPool m_WindowSpawnPool;
    public Transform m_window;

    [HideInInspector]
    public Transform m_transform;

    public WindowLanes m_nextLane;

    //length of each lane, only 3 lanes supported
    private float m_laneOffset;

    public delegate void DestroyedAction(WindowLanes self);
    public event DestroyedAction OnDestroyed;

    public Vector3 position
    {
        get { return m_transform.position; }
    }

    public float bottom
    {
        get { return m_transform.position.y - height; }
    }

    public void OnDisable()
    {
        // Raised on every disable, not only on destruction.
        if (OnDestroyed != null)
        {
            OnDestroyed(this);
        }
    }

    void Awake ()
    {
        //setup the pool of window obstacles
        if (m_WindowSpawnPool == null)
            m_WindowSpawnPool = PoolManager.Pools["Windows"];

        if (m_transform == null)
            m_transform = transform;

        // The lists must exist before GenerateWindows adds to them.
        for (int i = 0; i < windows.Length; i++)
        {
            windows[i] = new List<Transform>();
        }

        // Spacing between lane centres, e.g. (30 + 2) / 3 ≈ 10.67 units.
        m_laneOffset = (width + dividerSize) / 3.0f;
            
        GenerateWindows();
    }

    //Use offset + window height to determine if a windows is at a given height
    public bool IsWindowAtHeight(int lane, float height)
    {
        //Check if we have a window at the specified height.
        for (int i = 0; i < windows[lane].Count; ++i)
        {
            //Add a check to see if inside create window range
            if (height - 0.5f * windowHeight < windows[lane][i].localPosition.y)
            {
                // Strict bounds, so a window exactly half a windowHeight away is not a hit. The
                // lane must be 0 to 2.
                if (windows[lane][i].localPosition.y < height + 0.5f * windowHeight)
                    return true;
            }
        }

        return false;
    }

    public int ClosestLane(Vector3 worldPos)
    {
        //Convert local pos to converted position relative to center of the lanes
        float x = m_transform.InverseTransformPoint(worldPos).x;

        // Boundaries lie halfway between centres, e.g. x > 5.33 gives lane 2.
        if (x > 0.5f * m_laneOffset)
            return 2;
        if (x < -0.5f * m_laneOffset)
            return 0;

        return 1;
    }

    public Vector3 LaneCenter(int lane)
    {
        // Lane 1 is the centre. Lane 0 gives about -10.67 on x.
        return Vector3.right * (m_laneOffset * (lane - 1));
    }

    public Vector3 LaneCenterWorld(int lane)
    {
        return m_transform.position + (m_transform.right * (m_laneOffset * (lane - 1)));
    }

    private void GenerateWindows ()
    {
        //lane offset left or right
        Transform t;
        int numWindow;
        Vector3 pos = new Vector3();

        for (int j = 0 ; j < 3 ; j++)
        {
            // The upper bound is exclusive, so 0 to 14 windows.
            numWindow = Random.Range(0, 15);
            // Even spacing with no window at the top or bottom edge, e.g. 750 / (4 + 1) = 150.
            float offset = height / (numWindow + 1);
            //Spawn a randow set of windows on each lane
            //Only 1 window per lane per height
            for (int i = 0 ; i < numWindow ; i++)
            {
                t = m_WindowSpawnPool.Spawn(m_window);
                t.parent = m_transform;

                pos.x = (j - 1) * m_laneOffset;
                // Windows go downward from the transform, within the span used by bottom.
                pos.y = -offset * (i + 1);
                t.localPosition = pos;

                t.localRotation = Quaternion.identity;

                windows[j].Add(t);
            }
        }
    }
}
