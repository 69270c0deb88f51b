/*
 * Drives every animated part under a door from per-variation settings. Awake creates the agent
 * list, derives Direction from the yaw and clears the ajar flag of each locked variation. Start
 * then attaches a DoorAgent to every descendant transform. The first Update reads the flags for
 * VariationScript's current index, jumps the animators straight to an ajar or open state, and
 * sends isReverse and isLocked. Later Updates send isStarted each frame. SetBool caches the last
 * value per parameter, so a repeated value reaches the Animators only once.
 */
using System.Collections.Generic;
using UnityEngine;

public class DoorScript : MonoBehaviour
{
    /// <summary>
    /// Filled in Start with one DoorAgent per descendant at any depth. SetBool and
    /// SetStateInstantly skip agents whose Animator or controller is null.
    /// </summary>
    public List<DoorAgent> Agents { get; set; }

    public bool isLocked { get; set; }

    /// <summary>
    /// The V1, V2 and V3 flags in each group hold one setting for each variation index 0, 1 and 2.
    /// </summary>
    public bool LockedV1;
    public bool LockedV2;
    public bool LockedV3;

    public bool isSmoking { get; set; }

    public bool SmokingV1;
    public bool SmokingV2;
    public bool SmokingV3;

    public bool AjarV1 = true;
    public bool AjarV2 = true;
    public bool AjarV3 = true;

    public bool OpenedV1;
    public bool OpenedV2;
    public bool OpenedV3;

    public int Direction { get; set; }
    public bool ReverseDirection;
    public bool OneWay;

    public float colliderTime = 1f;
    private bool _isOpened;

    public bool isOpened
    {
        get { return _isOpened; }

        // Unchanged values are ignored; otherwise isOpen goes to the animators before the field is
        // stored.
        set
        {
            if (value == _isOpened)
            {
                return;
            }

            SetBool("isOpen", value);
            _isOpened = value;
        }
    }

    private bool _initialised;

    /// <summary>
    /// Last value sent for each Animator parameter name; a name not yet present is always sent.
    /// </summary>
    private Dictionary<string, bool> booleans = new Dictionary<string, bool>();

    public void SetBool(string name, bool value)
    {
        if (!booleans.ContainsKey(name) || booleans[name] != value)
        {
            foreach (var agent in Agents)
            {
                if (agent.Animator == null || agent.Animator.runtimeAnimatorController == null)
                {
                    continue;
                }

                agent.Animator.SetBool(name, value);
            }

            booleans[name] = value;
        }
    }

    public void SetStateInstantly(string name)
    {
        foreach (var agent in Agents)
        {
            if (agent.Animator == null || agent.Animator.runtimeAnimatorController == null)
            {
                continue;
            }

            // A transition duration of 0 makes the named state start at once instead of blending.
            agent.Animator.CrossFade(name, 0);
        }
    }

    void Awake ()
	{
        Agents = new List<DoorAgent>();

	    // Yaw is rounded to whole degrees and 90 is subtracted, then wrapped once; e.g. a yaw of
	    // 45 gives -45, then 315. eulerAngles.y lies in 0–360, so one +360 suffices.
	    Direction = (int) Mathf.Round(transform.eulerAngles.y) - 90;

	    if (Direction < 0)
	    {
	        Direction += 360;
	    }

        // A locked variation never starts ajar, so its isStarted value further down depends on
        // isOpened alone.
        if (LockedV1)
        {
            AjarV1 = false;
        }

        if (LockedV2)
        {
            AjarV2 = false;
        }

        if (LockedV3)
        {
            AjarV3 = false;
        }
    }

    static void AddChildren(DoorScript parent, Transform transform, List<DoorAgent> agents, bool unlocked)
    {
        // Recurses so that every descendant, not just direct children, gets an agent pointing at
        // this door. Start runs after Awake, so Agents already exists here.
        foreach (Transform t in transform)
        {
            var agent = t.gameObject.AddComponent<DoorAgent>();
            agent.Root = parent;
            agents.Add(agent);

            AddChildren(parent, t, agents, unlocked);
        }
    }

    void Start()
    {
        AddChildren(this, transform, Agents, !LockedV1 || !LockedV2 || !LockedV3);
    }
    

    void Update()
	{
	    // Setup waits for the first Update, by which time Start has filled Agents.
	    if (!_initialised)
	    {
	        _initialised = true;

            var state = string.Empty;

	        switch (VariationScript.CurrentVariation.Index)
	        {
	            case 0:

	                // Opened wins over ajar because it is checked second. A locked variation
	                // leaves state empty, so no instant jump happens.
	                if (!LockedV1)
	                {
                        if (AjarV1)
                        {
                            state = "doorAjar";
                        }

                        if (OpenedV1)
                        {
                            state = "doorOpen";
                        }
                    }
	                break;

                case 1:

                    if (!LockedV2)
                    {
                        if (AjarV2)
                        {
                            state = "doorAjar";
                        }

                        if (OpenedV2)
                        {
                            state = "doorOpen";
                        }
                    }

                    break;

                case 2:

                    if (!LockedV3)
                    {
                        if (AjarV3)
                        {
                            state = "doorAjar";
                        }
                        if (OpenedV3)
                        {
                            state = "doorOpen";
                        }
                    }

                    break;
            }

            if (state != string.Empty)
            {
                // e.g. ReverseDirection with OpenedV2 in variation 1 gives doorOpenReverse.
                if (ReverseDirection)
                {
                    state += "Reverse";
                }

                SetStateInstantly(state);
            }

            SetBool("isReverse", ReverseDirection);

            switch (VariationScript.CurrentVariation.Index)
            {
                case 0:

                    isSmoking = SmokingV1;
                    isLocked = LockedV1;

                    break;

                case 1:

                    isSmoking = SmokingV2;
                    isLocked = LockedV2;

                    break;

                case 2:

                    isSmoking = SmokingV3;
                    isLocked = LockedV3;

                    break;
            }

            // Sent once the current variation's lock is read.
            SetBool("isLocked", isLocked);
        }
        else
        {
            var sw = GameScript.Current.isStarted;

            switch (VariationScript.CurrentVariation.Index)
            {
                case 0:

                    isOpened |= OpenedV1;
                    // Precedence makes this (isStarted && Ajar) || isOpened: an ajar door starts
                    // once the game has started, and an opened door starts regardless.
                    sw = sw && AjarV1 || isOpened;

                    break;

                case 1:

                    isOpened |= OpenedV2;
                    sw = sw && AjarV2 || isOpened;

                    break;

                case 2:

                    isOpened |= OpenedV3;
                    sw = sw && AjarV3 || isOpened;

                    break;
            }

            // Called every frame, but the cache in SetBool forwards only changes.
            SetBool("isStarted", sw);
        }
	}
}
