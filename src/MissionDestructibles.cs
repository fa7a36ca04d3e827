/*
 * Tracks the destructible objects for a mission goal and counts how many are killed. Awake gathers
 * children with a Health component from the Easy, Normal and Hard child groups. It adds the higher
 * groups only when the selected difficulty reaches them and detaches the gathered objects to the
 * scene root. Each enemy or ally kill event is then checked against that list to raise the
 * destroyed count.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Effects;
using I2.Loc;

public class MissionDestructibles : MonoBehaviour {

    public bool IncludeLowerDifficulties = true;
    public string Description;
    
    public string LocalisedID;

    [System.NonSerialized]
    public string LocalisedDescription;

    private GameObject easyParent;
    private GameObject normalParent;
    private GameObject hardParent;

    private Transform[] _destructibleItems;
    private uint _destroyedItems;

    public Transform[] DestructibleItems
    {
        get
        {
            return _destructibleItems;
        }
    }

    public uint DestroyedItems
    {
        get
        {
            return _destroyedItems;
        }
    }

    protected virtual void OnEnable()
    {
        EventManager.OnEnemyKilled += DestructibleKilled;
        EventManager.OnAllyKilled += DestructibleKilled;
    }

    protected virtual void OnDisable()
    {
        EventManager.OnEnemyKilled -= DestructibleKilled;
        EventManager.OnAllyKilled -= DestructibleKilled;
    }

    private void Start()
    {
        if (!string.IsNullOrEmpty(LocalisedID))
        {
            LocalisedDescription = ScriptLocalization.Get(LocalisedID);
        }
    }

    void DestructibleKilled(Transform item)
    {
        // Each kill event naming a listed transform adds one; kills of other objects are ignored.
        if (DestructibleItems.FirstOrDefault(x => x == item) != null)
        {
            ++_destroyedItems;
        }
    }

    void Awake()
    {
        // Children named Easy, Normal and Hard must exist, or Find returns null and the
        // .gameObject access throws.
        easyParent = transform.Find("Easy").gameObject;
        normalParent = transform.Find("Normal").gameObject;
        hardParent = transform.Find("Hard").gameObject;

        _destroyedItems = 0;

        SetDestructibles();

    }

    void SetDestructibles()
    {
        List<Transform> tempItems = new List<Transform>();

        // The Easy group is always included, whatever the difficulty.
        tempItems.AddRange(SetChildrenAsDestructibles(easyParent.transform));

        // Difficulty 1 adds the Normal group and 2 or more also adds Hard; groups above the
        // difficulty are deactivated.
        if(WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty >= 1)
        {
            normalParent.SetActive(true);
            tempItems.AddRange(SetChildrenAsDestructibles(normalParent.transform));
        }
        else
        {
            normalParent.SetActive(false);
        }

        if (WelbeVel.Singleton<LoadInScenes>.Instance.Difficulty >= 2)
        {
            hardParent.SetActive(true);
            tempItems.AddRange(SetChildrenAsDestructibles(hardParent.transform));
        }
        else
        {
            hardParent.SetActive(false);
        }

        _destructibleItems = tempItems.ToArray();
    }

    List<Transform> SetChildrenAsDestructibles(Transform parent)
    {
        List<Transform> temp = new List<Transform>();
        // Counts down because SetParent(null) removes the child and shifts later indices; going
        // backwards keeps the unvisited indices valid.
        for (int i = parent.childCount - 1; i > -1; --i)
        {
            Transform tempT = parent.GetChild(i);
            if (tempT.GetComponent<Health>() != null)
            {
                temp.Add(tempT);
                // Detached objects no longer follow their group's active state.
                tempT.SetParent(null);
            }
            
        }

        return temp;
    }
}
