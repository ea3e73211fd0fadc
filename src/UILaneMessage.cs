/*
 * Shows short colored text messages at world positions, usually a lane center, on a Daikon Forge
 * GUI, reusing a fixed pool of labels built in Start. WarningMessage and DefaultMessage pick a
 * color set and the lane rotation, then pass them to AddMessage. AddMessage takes the next pooled
 * label in round-robin order, places it in GUI coordinates above the point, activates it and sends
 * it OnSpawned. Start must run before any message, since the pool is empty until then.
 */
using System.Collections.Generic;
using UnityEngine;

public class UILaneMessage : CB_DestroyableSingleton<UILaneMessage>
{
    public dfLabel labelTemplate;
    Camera mainCamera;
    Transform m_transform;
    public dfGUIManager manager;
    public Transform laneSpace;

    // Colors
    // default
    public Color defaultColor;
    public Color defaultShadowColor;
    public Color defaultOutlineColor;
    public Color defaultButtomColor;
    // warning
    public Color warningColor;
    public Color warningShadowColor;
    public Color warningOutlineColor;
    public Color warningButtomColor;
    public float lastSpawn = 0;
    public float delaySpawn = 0;


    public int poolSize = 25;
    /// <summary>
    /// Filled in Start with poolSize labels, all parented under this object.
    /// </summary>
    List<dfLabel> labels = new List<dfLabel>();

    /// <summary>
    /// Starts at -1 so the first getLabel call returns index 0.
    /// </summary>
    public int lastSpawnIndex = -1;

    public bool constantScale = true;

    
    protected UILaneMessage() { }

	// Use this for initialization
	void Start ()
	{
        mainCamera = Camera.main;
        m_transform = transform;
        for (int i = 0; i < poolSize; i++)
        {
            dfLabel lbl = Instantiate(labelTemplate) as dfLabel;
            labels.Add(lbl);

            GameObject go = lbl.gameObject;
            go.transform.parent = m_transform;
            // Each pooled label stays inactive until AddMessage takes it.
            go.SetActive(false);
            lbl.IsVisible = true;
        }
	}

    public dfLabel getLabel()
    {
        // With poolSize 25, the call after index 24 wraps to 0, so the 26th message reuses the
        // first label even if it is still showing.
        lastSpawnIndex++;
        if (lastSpawnIndex < 0)
        {
            lastSpawnIndex = 0;
        }
        if (lastSpawnIndex >= poolSize )
        {
            lastSpawnIndex = 0;
        }

        return labels[lastSpawnIndex];
    }

    public Vector3 lanePos(int lane)
    {
        // The lane center is scaled by 0.72 in laneSpace's local coordinates, then converted to a
        // world point.
        return laneSpace.TransformPoint(Player.Instance.m_attachedLanes.LaneCenter(lane) * 0.72f);
    }

    public Quaternion laneRotation()
    {
        // The up vector is laneSpace's forward direction in camera space, so the label tilts with
        // the lane as the camera sees it.
        return Quaternion.LookRotation(Vector3.forward, mainCamera.transform.InverseTransformDirection(laneSpace.forward));
    }

    public void WarningMessage(int lane, string message)
    {
        WarningMessage(lanePos(lane),message);
    }

    public void WarningMessage(Vector3 worldPoint, string message)
    {
        AddMessage(worldPoint, message, warningColor, warningShadowColor, warningOutlineColor, warningButtomColor, laneRotation());
    }

    public void DefaultMessage(int lane, string message)
    {
        DefaultMessage(lanePos(lane), message);
    }

    public void DefaultMessage(Vector3 worldPoint, string message)
    {
        AddMessage(worldPoint, message, defaultColor, defaultShadowColor, defaultOutlineColor, defaultButtomColor, laneRotation());
    }

    public void AddMessage(Vector3 worldPoint, string message, Color color, Color shadowColor, Color outlineColor, Color bottomColor, Quaternion rotation)
    {
        dfLabel lbl = getLabel();
        Transform lblTransform = lbl.transform;

        Vector2 uiPosition = manager.ScreenToGui(mainCamera.WorldToScreenPoint(worldPoint));

        if (!manager.PixelPerfectMode)
        {
            if (constantScale)
            {
                // With FixedHeight 720 on a 1080-pixel camera, scale is 0.667, which keeps the
                // label's on-screen size the same across resolutions.
                lblTransform.localScale = Vector3.one * (1f * manager.FixedHeight / mainCamera.pixelHeight);
            }
            else
            {
                lblTransform.localScale = Vector3.one;
            }
        }

        // Center the label horizontally on the position of the transform
        uiPosition.x -= (lbl.Width / 2) * lblTransform.localScale.x;
        // Move the label vertically so that it sits just above the position
        uiPosition.y -= (lbl.Height * lblTransform.localScale.y);

        lbl.Text = message;
        lbl.Color = color;
        lbl.OutlineColor = outlineColor;
        lbl.ShadowColor = shadowColor;
        lbl.BottomColor = bottomColor;

        lbl.gameObject.SetActive(true);
        lbl.IsEnabled = true;
        lbl.IsVisible = true;

        lbl.RelativePosition = uiPosition;
        lbl.transform.localRotation = rotation;

        // DontRequireReceiver lets labels with no OnSpawned handler spawn without an error.
        lbl.gameObject.SendMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);

        // Draws the newest message over older ones.
        lbl.BringToFront();

    }
}
