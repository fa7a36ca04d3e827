/*
 * Turns a reward into a stream of pooled UI icons that fly to the gold or cash counter and credit
 * the account as they land. The static spawnFeedback entry point picks a target and a sprite by
 * type. It then starts a coroutine on the stored instance, which pops icons from the ComponentPool
 * one at a time and gives each its destination, speed, value and curve. When the icon count is
 * capped, each icon carries a larger share and the remainder goes straight to the account after
 * the last icon deploys. Awake must run before any spawn request, because both the instance and
 * the pool are static.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.Pool.Api;
using WelbeVel.Pool.Impl;

//--------------------------------------------------------------------------------
[RequireComponent(typeof(ComponentPool))]
public class FeedBackManager : MonoBehaviour
{
    /// The active instance of the manager.
    private static FeedBackManager _instance;
    /// <summary>
    /// Used by the static helpers that pop icons; it is set in Awake along with _instance.
    /// </summary>
    private static ComponentPool _pool;

    #region Properties
    //------------------------------------
    [SerializeField] private Transform parent;
    [SerializeField] private GameObject feedbackObject;

    [SerializeField] Sprite goldSprite;
    [SerializeField] Sprite cashSprite;

    [SerializeField] RectTransform goldPosition;
    [SerializeField] RectTransform cashPosition;
    #endregion

    #region Unity Functions
    //------------------------------------
    private void Awake()
    {
        // The last manager to wake becomes the target of every static spawn call.
        _instance = this;
        _pool = GetComponent<ComponentPool>();
        // Prefills the pool with 3 icons built from the FeedBackObject on the prefab; Pop later
        // draws from this pool.
        _pool.Instantiation(feedbackObject.GetComponent<FeedBackObject>(), 3, true, true, true);
    }
    #endregion

    #region Public Functions
    //------------------------------------
    public static void spawnFeedback(FeedBackInfo info)
    {
        // None spawns nothing and credits nothing.
        if (info.Type == FeedBackInfo.FeedBackType.None)
        {
            //---- Do nothing.
        }
        else if (info.Type == FeedBackInfo.FeedBackType.Cash)
        {
            // The icons credit the currency themselves when they arrive, so a Cash request only
            // needs to start this coroutine.
            var enumarator = _instance.spawnCurrencyFeedbackTimed(info, _instance.cashPosition, _instance.cashSprite);
            _instance.StartCoroutine(enumarator);
        }
        else if (info.Type == FeedBackInfo.FeedBackType.Gold)
        {
            var enumarator = _instance.spawnCurrencyFeedbackTimed(info, _instance.goldPosition, _instance.goldSprite);
            _instance.StartCoroutine(enumarator);
        }
    }
    #endregion

    #region Normal Functions
    //------------------------------------
    private IEnumerator spawnCurrencyFeedbackTimed(FeedBackInfo info, RectTransform endPosition, Sprite feedbackSprite)
    {
        // The counter's world position is read once, so every icon in this burst heads for the
        // same point even if the counter moves later.
        var destPosition = calculateUIPosition(endPosition);;
        var amount = calculateSpawnAmount(info);
        var amountPer = calculateAmountPerFeedbackObject(info);

        for (int i = 0; i < amount; i++)
        {
            // Each icon starts at a random point within Spread of StartPosition on x and y, with z
            // set to 0.
            var feedObj = createCurrencyFeedbackObject(randomizePosition(info.StartPosition, info.Spread), parent, feedbackSprite, info);
            // Reparenting keeps the world position, so the local z is set to 0 afterwards to keep
            // the icon on the parent's plane.
            feedObj.GetComponent<RectTransform>().localPosition = new Vector3(feedObj.GetComponent<RectTransform>().localPosition.x, feedObj.GetComponent<RectTransform>().localPosition.y, 0);
            feedObj.GetComponent<FeedBackObject>().init(destPosition, info.Type, info.Speed, amountPer, info.CurveOffsetX, info.CurveOffsetY);
            // One icon appears every TimeBetweenDeploy seconds; 10 icons at 0.1 s take about one
            // second to deploy.
            yield return new WaitForSeconds(info.TimeBetweenDeploy);
        }

        // Runs once the last icon has been spawned, not when it arrives, so the remainder is
        // credited before the icons' shares.
        addLostCurrency(info);

        // The deploy callback runs once, after all icons have deployed.
        if (info.OnDeploy != null)
        {
            info.OnDeploy();
        }
    }

    /// <summary>
    /// With LimitFeedback set and Amount above LimitAmount, at most LimitAmount icons appear;
    /// otherwise there is one icon per unit. For example, Amount 25 with limit 10 gives 10 icons,
    /// and Amount 7 gives 7.
    /// </summary>
    private static int calculateSpawnAmount(FeedBackInfo info)
    {
        if (info.LimitFeedback && (int)info.Amount > info.LimitAmount)
        {
            return info.LimitAmount;
        }

        return (int)info.Amount;
    }

    /// <summary>
    /// Uses the same condition as calculateSpawnAmount so that count and share agree. Amount 25
    /// with limit 10 gives floor(2.5) = 2 per icon; without the cap, each icon is worth 1.
    /// </summary>
    private static ulong calculateAmountPerFeedbackObject(FeedBackInfo info)
    {
        if (info.LimitFeedback && (int)info.Amount > info.LimitAmount)
        {
            return (ulong)Mathf.Floor((float)info.Amount / info.LimitAmount);
        }

        return (ulong)1;
    }

    /// <summary>
    /// Credits what the floored share drops: 25 with limit 10 gives 25 % 10 = 5, so 10 icons of 2
    /// plus 5 make 25. Nothing is added when the cap did not apply.
    /// </summary>
    private static void addLostCurrency(FeedBackInfo info)
    {
        if (info.LimitFeedback && (int)info.Amount > info.LimitAmount)
        {
            if (info.Type == FeedBackInfo.FeedBackType.Cash)
            {
                Account.Instance.SoftCurrency += (int)(info.Amount % (ulong)info.LimitAmount);
            }
            else if (info.Type == FeedBackInfo.FeedBackType.Gold)
            {
                Account.Instance.HardCurrency += (int)(info.Amount % (ulong)info.LimitAmount);
            }
        }
    }

    private static Vector3 calculateUIPosition(RectTransform rTransform)
    {
        return rTransform.position;
    }

    /// <summary>
    /// Each axis is drawn uniformly in [value - offset, value + offset]; z is randomized only when
    /// doZ is set and is 0 otherwise.
    /// </summary>
    private static Vector3 randomizePosition(Vector3 position, float offset, bool doZ = false)
    {
        var posX = UnityEngine.Random.Range((float)position.x - offset, (float)position.x + offset);
        var posY = UnityEngine.Random.Range((float)position.y - offset, (float)position.y + offset);

        var posZ = doZ ? UnityEngine.Random.Range((float)position.z - offset, (float)position.z + offset) : 0;

        return new Vector3(posX, posY, posZ);
    }

    static GameObject createBoosterFeedbackObject(Vector3 _position, Transform _parent, Sprite _sprite, FeedBackInfo _feedbackInfo)
    {
        // Works like the currency version but at double scale; the callbacks come from the same
        // FeedBackInfo.
        var obj = (_pool.Pop(_position, Quaternion.identity, true) as FeedBackObject).gameObject;
        obj.transform.SetParent(_parent);

        obj.GetComponent<Image>().sprite = _sprite;
        obj.transform.localScale = new Vector3(2, 2, 1);

        //--- Add callbacks.
        obj.GetComponent<FeedBackObject>().addCallbacks(_feedbackInfo.OnDeploy, _feedbackInfo.OnTravel, _feedbackInfo.OnArrive);

        return obj;
    }

    static GameObject createCurrencyFeedbackObject(Vector3 _position, Transform _parent, Sprite _sprite, FeedBackInfo _feedbackInfo)
    {
        var obj = (_pool.Pop(_position, Quaternion.identity, true) as FeedBackObject).gameObject;
        obj.transform.SetParent(_parent);

        obj.GetComponent<Image>().sprite = _sprite;
        // Both creators pop from the same pool and one of them sets scale 2, so the scale is reset
        // to 1 here.
        obj.transform.localScale = new Vector3(1, 1, 1);

        //--- Add callbacks.
        obj.GetComponent<FeedBackObject>().addCallbacks(_feedbackInfo.OnDeploy, _feedbackInfo.OnTravel, _feedbackInfo.OnArrive);

        return obj;
    }
    #endregion
}
