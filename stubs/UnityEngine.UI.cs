// The stand-in for the engine's UI parts (see UnityEngine.cs): only the members the game calls.
namespace UnityEngine.UI;

public class Text : Component
{
    public string text;
}

public class Image : Component
{
    public Sprite sprite;
}

public class Button : Component
{
    public Image image => GetComponent<Image>();
}
