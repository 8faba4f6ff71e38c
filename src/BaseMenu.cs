using UnityEngine;

/// <summary>
/// Show and Hide switch the menu's own object on and off. Every menu is on when the scene loads, so
/// each one's Start runs before its first Show; Start then hides all but the menu the scene opens on.
/// </summary>
public class BaseMenu : MonoBehaviour
{
    // Set in the scene on the menu it opens on.
    public bool shownOnStart;

    protected virtual void Start()
    {
        if (!shownOnStart)
        {
            Hide();
        }
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }
}
