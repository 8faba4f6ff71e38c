using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One button of the levels menu. The Image that LevelsMenu swaps sits on the same object.
/// </summary>
public class LevelButton : MonoBehaviour
{
    public Text numberText, priceText;
}
