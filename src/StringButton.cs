using UnityEngine;

/// <summary>
/// Public fields let each string's key and color be set in the inspector.
/// </summary>
public class StringButton : MonoBehaviour
{

    /// <summary>The key to press for this string</summary>
    public KeyCode Key;
    /// <summary>The color of this string</summary>
    public Color Color;
}
