/*
 * Pools Model instances for reuse: Get takes a pooled model of type T or creates one, removes it
 * from the pool and calls Init, and Recycle hands a model back to its pool, which calls Release. A
 * model learns its pool only via AddToPool, so Recycle on one never pooled returns false.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Model
{
	//internal unique ID
	internal ModelPool _pool;
	private int _id;

	public Model()
	{
		this._id = IdGenerator.NewID();
		Init();
	}
    //these functions are why the Model has been instantiate 每次调用Get都最好完整的初始化一次
	public virtual void Init() { }
	public virtual void Release() { }

	public bool Recycle()
	{
		if (_pool != null)
		{
			_pool.AddToPool(this);
			return true;
		}
		return false;
	}

	//properties
	public int ID { get { return _id; }}
}

public class ModelPool
{
	List<Model> _pool = new List<Model>();

	public ModelPool() { }

	public virtual void AddToPool(Model newElement)
	{
		newElement._pool = this;
		newElement.Release();
		_pool.Add(newElement);
	}

	public virtual T Get<T> () where T : Model, new()
	{
		// Searching from the end makes the pool act as a stack, so the most recently recycled
		// matching model is reused first.
		int at = _pool.FindLastIndex(m => m is T);
		if (at < 0)
		{
			T newElem = CreateNewElement<T>();
			if (newElem == null)
			{
				Log.Error("can not create new element for pool {0}", this.GetType().ToString());
				return null;
			}
			// New elements go through AddToPool so they are bound to this pool before being taken
			// straight back out.
			AddToPool(newElem);
			at = _pool.Count - 1;
		}
		T obj = _pool[at] as T;
		_pool.RemoveAt(at);
		obj.Init();
		return obj;
	}

	protected virtual T CreateNewElement<T>() where T : new()
	{
		return Activator.CreateInstance<T>();
	}
}
