using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Pool of BehaviourEx instances cloned from one asset-bundle prefab. Free elements sit as children
/// of the pool object until they are handed out by Get.
/// </summary>
public class BehaviourExPool : BehaviourEx {

    /// <summary>
    /// object to create
    /// </summary>
    [SerializeField]
    private string assetbundle;
    /// <summary>
    /// Asset name inside the bundle above. Both values are needed before the template can be
    /// loaded.
    /// </summary>
    [SerializeField]
    private string asset;
    
    /// <summary>
    /// 元素类名
    /// </summary>
    [SerializeField]
    private string type;
    /// <summary>
    /// When set, Init starts an asynchronous template load. Otherwise the template is loaded
    /// synchronously on the first element creation.
    /// </summary>
    [SerializeField]
    private bool initOnAwake;

    /// <summary>
    /// 模板
    /// </summary>
    GameObject _template;

    /// <summary>
    /// 空闲列表
    /// </summary>
    List<BehaviourEx> _freeList = new List<BehaviourEx>();

    /// <summary>
    /// Exposes the serialized type name. This class never uses it itself.
    /// </summary>
    public string BehaviourType
    {
        get { return type; }
    }

    /// <summary>
    /// Because the async load only finishes later, Inited can stay false for a while after this
    /// returns.
    /// </summary>
    public override void Init(BehaviourExPool pool = null)
    {
        base.Init(pool);

        if (initOnAwake)
        {
            InitTemplateAsync();
        }
    }

    /// <summary>
    /// The callback sets the template whenever loading completes. A Get that runs earlier falls
    /// back to the synchronous InitTemplate.
    /// </summary>
    private void InitTemplateAsync()
    {
        AssetBundles.Instance.LoadAssetAsync<GameObject>(assetbundle, asset, (go) =>
            {
                _template = go;
            });
    }

    /// <summary>
    /// Blocking load, used by CreateNewElement when no template exists yet.
    /// </summary>
    private void InitTemplate()
    {
        _template = AssetBundles.Instance.LoadAsset<GameObject>(assetbundle, asset);
    }

    /// <summary>
    /// True only once a template has been loaded, whether synchronously or asynchronously.
    /// </summary>
    public bool Inited
    {
        get { return _template != null; }
    }

    /// <summary>
    /// 把一个元素添加到池子里。
    /// 添加到池子里去的元素会设为不可见，并且会被清理掉它的所有事件监听。
    /// </summary>
    /// <param name="newElement"></param>
    public void AddToPool(BehaviourEx newElement)
    {
        // Release must run before reparenting, so the element leaves its active state before it
        // becomes a pool child.
        newElement.Release();

        //设置为池子的子节点，以便层级清晰
        newElement.gameObject.transform.SetParent(this.gameObject.transform, false);

        // Elements are appended at the end, and Get takes from the end, so the most recently
        // returned element is reused first.
        _freeList.Add(newElement);
    }

    /// <summary>
    /// 用于从池子里获取一个元素
    /// </summary>
    /// <returns></returns>
    public T Get<T>() where T : BehaviourEx
    {
        // Grows the pool by exactly one element only when it is empty. There is no upper bound on
        // pool size.
        if (_freeList.Count == 0)
        {
            var newElement = this.CreateNewElement<T>();

            if (newElement == null)
            {
                // Reached when the prefab has no component of type T.
                Log.Error("can not create new element for pool {0}", this.GetType().ToString());
                // Callers must handle null here. Nothing is added to the pool in this case.
                return null;
            }

            // Goes through AddToPool so a new element gets the same Release and parenting as a
            // returned one before it is taken out below.
            AddToPool(newElement);
        }

        // Take last free option (faster for removing from list)
        T result = _freeList[_freeList.Count - 1] as T;   // 从新建好的元素，或者从池子里复用的元素，拿走
        // Removing the last index avoids shifting the remaining list entries.
        _freeList.RemoveAt(_freeList.Count - 1);

        // Reactivate free option
        // 断开和池子物件的连接，否则外面删除他的时候会直接把池子一起删了
        result.gameObject.transform.SetParent(null, false);

        //重新建立属性和监听
        result.Init(this);

        // The caller owns the result until it passes it back through AddToPool.
        return result;
    }

    /// <summary>
    /// 创建一个新的对象。
    /// 这个操作从对象池里进行。
    /// 并不会将其添加到工具包的任何地方。
    /// 而是返回对象的引用并由它处理吧。
    /// </summary>
    /// <returns></returns>
    protected T CreateNewElement<T>() where T : BehaviourEx
    {
        // Covers the case where initOnAwake was off or the async load has not finished yet.
        if (_template == null)
        {
            InitTemplate();
        }

        // A failed template load leaves _template null, so this line would fail.
        GameObject elementObj = GameObject.Instantiate(_template.gameObject);

        // Parented under the pool now. Get detaches it after it has passed through AddToPool.
        elementObj.transform.SetParent(this.gameObject.transform, false);
        
        //处理完位置，由Get来断开父子关系，这些操作有些啰嗦，但是源代码都放在一起时候方便理解
        T newElement = elementObj.GetComponent<T>();

        // Null when the prefab has no component of type T; the clone is then not kept.
        if (newElement == null)
            GameObject.Destroy(elementObj);
        return newElement;
    }
}
