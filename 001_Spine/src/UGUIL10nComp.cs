/*
 * Fills a sibling Text from the L10n table by key, and refreshes it on each LanguageChanged event
 * between Init and Release.
 */
using UnityEngine;
using UnityEngine.UI;

public class UGUIL10nComp : BehaviourEx
{
  public string _key;
  
  private Text _text;
  public Text TextComp {
    get { 
      if(_text == null)
      {
        _text = gameObject.GetComponent<Text>();
      }
      return _text;
    }
  }

  public bool _autoRefresh = true;
  private object[] _params = new object[0];

  public override void Init (BehaviourExPool pool)
  {
    base.Init (pool);

    if(_autoRefresh)
      Refresh ();

    GameEventDispatcher.Instance.Register (EventNames.LanguageChanged, OnLanguageChanged, 200);
  }


  public override void Release ()
  {
    GameEventDispatcher.Instance.Unregister (EventNames.LanguageChanged, OnLanguageChanged);

    base.Release ();
  }

  public void SetKey(string key)
  {
    _key = key;
  }

  public void SetText(params object[] ps)
  {
    // Arguments are stored as strings and are only used when _autoRefresh is false. Otherwise
    // Refresh shows the plain table entry and ignores them.
    _params = new object[ps.Length];
    for (int i = 0; i < ps.Length; i++) {
      _params[i] = ps[i].ToString();
    }
    Refresh ();
  }

  public bool OnLanguageChanged(EventArgs args)
  {
    Refresh ();
    return false;
  }

  private void Refresh()
  {
    if (_autoRefresh)
      TextComp.text = L10n.Table[_key];
    else
      TextComp.text = string.Format (L10n.Table[_key], _params);
  }
}
