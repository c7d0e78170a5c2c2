/*
 * Creates a single shared instance on first use that holds the current language and its
 * LocalizationTable. During play, changing Language loads the table from Resources at
 * "Localization/" plus the language, builds it, and raises LanguageChanged.
 */
using UnityEngine;

public class L10n
{
    static L10n __inst = null;
    public static L10n Table
    {
        get
        {
            if (null == __inst)
            {
                __inst = new L10n();
            }
            return __inst;
        }
    }

    string _curLang = string.Empty;
    public string Language
    {
        get
        {
            return _curLang;
        }
        set
        {
            // Setting the same language does nothing. The indexer needs Language to have been set
            // during play first, because only then is _table loaded.
            if (_curLang != value)
            {
                _curLang = value;
                if (Application.isPlaying)
                {
                    _table = Resources.Load<LocalizationTable>(LocalizationAssetPath);
                    _table.Build();
                    GameEventDispatcher.Instance.Call(EventNames.LanguageChanged, new EventArgs1Str(_curLang));
                }
            }
        }
    }

    LocalizationTable _table;
    string LocalizationAssetPath
    {
        get
        {
            return "Localization/" + _curLang;
        }
    }

    public string this[string key]
    {
        get
        {
            return _table[key];
        }
    }
}
