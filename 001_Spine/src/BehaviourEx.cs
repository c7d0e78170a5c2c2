/*
 * Base MonoBehaviour that takes an ID on Awake, passes each frame's delta time to LocalUpdate, and
 * sends itself back to the pool given to Init instead of being destroyed.
 */
using UnityEngine;

public class BehaviourEx : MonoBehaviour
{
    private int _id;
    public int ID { get { return _id; } }

    protected virtual void Awake()
    {
        _id = IdGenerator.NewID();
        // Awake's Init passes no pool, so Recycle fails until Init is called again with one.
        Init();
    }

    protected virtual void OnDestroy()
    {
        Release();
    }

    private BehaviourExPool _pool;
    public bool Recycle()
    {
        if (_pool != null)
        {
            _pool.AddToPool(this);
            return true;
        }
        return false;
    }

    public void RecycleOrDestroy()
    {
        if (Recycle() == false)
        {
            Destroy(this.gameObject);
        }
    }

    protected virtual void LocalUpdate(float deltaTime)
    {

    }

    public virtual void Init(BehaviourExPool pool = null)
    {
        gameObject.SetActive(true);
        _pool = pool;
    }

    public virtual void Release()
    {
        gameObject.SetActive(false);
    }

    void Update()
    {
        LocalUpdate(Time.deltaTime);
    }
}
