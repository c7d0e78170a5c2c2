using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public Animator _animator;
    /// <summary>
    /// The fade-in plays once when the panel starts.
    /// </summary>
    void Start()
    {
        if (_animator != null)
        {
            _animator.Play("fadein");
        }
    }

    /// <summary>
    /// With an animator, the panel is removed by OnCloseAnimationFinished, which the fadeout clip
    /// is expected to call. Without one, the panel closes at once.
    /// </summary>
    public void Close()
    {
        GameSoundManager.Instance.PlayUISound("close");
        if (_animator != null)
        {
            /// We can close the panel after animation is finish.
            _animator.Play("fadeout");
        }
        else
        {
            UIManager.Instance.CloseUI(gameObject);
        }
    }

    /// When close animation finished
    public void OnCloseAnimationFinished()
    {
        UIManager.Instance.CloseUI(gameObject);
    }

    public void OpenUI(string uiname)
    {
        UIManager.Instance.DisplayUI(uiname);
    }

    void Update()
    {
        // Escape closes any panel except the game over panel, and never during the tutorial level.
        if (Input.GetKeyDown(KeyCode.Escape) && name != UINames.UI_GAMEOVER_PANEL && !GameManager.IsTutorialLevel)
        {
            Close();
        }
    }

    /// <summary>
    /// Play Button sound by name.
    /// </summary>
    /// <param name="name"></param>
    public void PlayButtonSound(string name)
    {
        GameSoundManager.Instance.PlayUISound(name);
    }
}
