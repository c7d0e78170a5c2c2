/*
 * Spawns short-lived effect prefabs from the loaded asset bundle, either at a given position or
 * above the player. One scene instance registers itself in Awake and is reached through Instance.
 * The PlayAdd helpers build a signed text and a green or red colour, then start the
 * PlayInteractEffect coroutine. That coroutine uses the shared interactNum counter to stagger
 * overlapping popups by half a second each.
 */
using UnityEngine;
using System.Collections;

public class EffectManager : MonoBehaviour 
{
	private static EffectManager __inst;
	private int interactNum = 0;
	
	void Awake()
	{
		// A second instance only logs an error and stays alive, while the first remains the one
		// Instance returns.
		if (__inst != null)
		{
			Log.Error("Instance of {0} has already exists in scene.({1})", GetType().ToString(), __inst.gameObject.name);
		}
		else
		{
		__inst = this;
		}
	}
	
	void OnDestroy()
	{
		if(__inst == this)
		{
			__inst = null;
		}
	}
	
	public static EffectManager Instance
	{
		get {
			return __inst;
		}
	}
	
	public void PlayEffect(string name, Vector3 pos)
	{
		// Only an empty string is skipped; a null name still reaches LoadAsset.
		if(name == string.Empty)
		{
			return;
		}
		
		Object prefab = GameManager.myLoadedAssetBundle.LoadAsset<GameObject>(name);
		GameObject go = Instantiate(prefab) as GameObject;
		go.transform.position = pos;
		
		Spine.Unity.SkeletonAnimation sa = go.GetComponent<Spine.Unity.SkeletonAnimation>();
		// The object lives exactly one play of the animation currently on track 0.
		float lifeTime = sa.AnimationState.GetCurrent(0).animation.Duration;
		
		Destroy(go, lifeTime);
	}
	
	public void PlayAddRes(string spine, int num)
	{
		StartCoroutine(PlayInteractEffect(spine, string.Empty, string.Empty, "+"+num, true));
	}
	
	public void PlayAddItem(string sprite, int num)
	{
		StartCoroutine(PlayInteractEffect(string.Empty, sprite, string.Empty, "+"+num, true));
	}
	
	public void PlayAddDebuff(string icon, string name)
	{
		StartCoroutine(PlayInteractEffect(string.Empty, string.Empty, icon, name, false));
	}
	
	public void PlayAddHp(int hp)
	{
		if(hp == 0)
		{
			return;
		}
		// Negative values already carry their minus sign, so only positives get a prefix: 5 gives
		// "+5", -3 gives "-3".
		string str = hp > 0 ? "+" : string.Empty;
		StartCoroutine(PlayInteractEffect(string.Empty, "hp", string.Empty, str+hp, hp>0));
	}
	
	public void PlayAddEp(int ep)
	{
		string str = ep > 0 ? "+" : string.Empty;
		// Unlike PlayAddHp there is no zero check, so 0 shows as "0" in red.
		StartCoroutine(PlayInteractEffect(string.Empty, "ep", string.Empty, str+ep, ep>0));
	}
	
	public IEnumerator PlayInteractEffect(string spine, string sprite, string debuff, string text, bool positive)
	{
		interactNum++;
		// Each call waits by its place in the burst: the third pending call waits (3-1)*0.5 = 1
		// second.
		yield return new WaitForSeconds((interactNum-1)*0.5f);
		
		Object prefab = GameManager.myLoadedAssetBundle.LoadAsset<GameObject>("Effect_Interact");
		GameObject go = Instantiate(prefab) as GameObject;
		go.transform.position = LevelManager.Instance.GetPlayer().GetActorPos() + new Vector3(0, 1, 0);

		PlayerInteractEffect pie = go.GetComponent<PlayerInteractEffect>();
		pie.Init(spine, sprite, debuff, text, positive?Color.green:Color.red);
				
		iTween.MoveAdd(go, new Vector3(0, 0.5f, 0), 2);
		
		// The popup is removed after 0.7 seconds, so only part of the 2-second rise is seen.
		Destroy(go, 0.7f);
		// The counter resets 0.2 seconds after a popup spawns, so calls spaced further apart start
		// with no delay.
		Invoke("ResetNum", 0.2f);
	}
	
	void ResetNum()
	{
		interactNum = 0;
	}
}
