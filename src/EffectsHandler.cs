/*
 * Wraps an effect collection component with play, pause and stop calls keyed by integer id. Awake
 * finds or adds the collection on the same object, initializes it with the debug flag, and only
 * then calls the virtual Instantiation, where subclasses register their effects through Add.
 */
using UnityEngine;
using WelbeVel.Effects.Impl;

public class EffectsHandler : MonoBehaviour
{
    protected EffectHandlerCollection _collection;

    [SerializeField]
    protected bool _isDebugging = false;

    public EffectHandlerCollection Collection
    {
        get { return _collection; }
    }

    public int CountAlive(int id)
    {
        return _collection.CountAlive(id);
    }
    public bool IsPlaying(int id)
    {
        return _collection.IsPlaying(id);
    }
    public void Play(int id)
    {
        // Calls are dropped silently when no collection exists.
        if(_collection != null)
            _collection.Play(id);
    }
    public void Play(int id, Vector3 position)
    {
        if(_collection != null)
            _collection.Play(id, position);
    }
    public void Play(int id, Vector3 position, Quaternion rotation)
    {
        if(_collection != null)
            _collection.Play(id, position, rotation);
    }
    public void Pause(int id)
    {
        if(_collection != null)
            _collection.Pause(id);
    }
    public void Stop(int id)
    {
        if(_collection != null)
            _collection.Stop(id);
    }

    protected void Awake()
    {
        if (_collection == null)
        {
            _collection = GetComponent<EffectHandlerCollection>();
            if (_collection == null) _collection = gameObject.AddComponent<EffectHandlerCollection>();
        }

        // The collection is set up before Instantiation so handlers added by subclasses go into a
        // ready collection.
        _collection.Instantiation(_isDebugging);

        Instantiation();
    }

    protected virtual void Instantiation()
    {

    }

    protected void Add(int id, EffectHandlerBase effectHandler)
    {
        if (CheckCollection())
        {
            if (effectHandler == null)
            {
                DebugLog("effectHandler is null");
                return;
            }

            // The handler learns its id before it is stored under that id.
            effectHandler.Instantiation(id);
            _collection.Add(id, effectHandler);
        }
    }

    protected void DebugLog(string message)
    {
        // Messages print only when debugging is enabled in the inspector.
        if (_isDebugging)
            Debug.Log(string.Format("<color=blue>{0}</color> - <b>{1}</b>", this, message));
    }

    protected bool CheckCollection()
    {
        if (_collection == null)
        {
            DebugLog("EffectHandlerCollection is null, did you linked it in the inspector?");
            return false;
        }

        return true;
    }
}
