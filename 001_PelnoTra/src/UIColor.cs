/*
 * Maps a ColorName to a fixed UI color, either as a Unity Color or as a six-digit hex string.
 */
using UnityEngine;

public class UIColor
{
    public UIColor () { }

    public static Color GetColor( ColorName name )
    {
        switch (name)
        {
            case ColorName.Red:
                // Each 0–255 channel is divided by 255f to reach Unity's 0–1 range. Any name other
                // than Red or Green falls to light grey (240, 240, 240).
                return new Color( 200 / 255f, 10 / 255f, 10 / 255f );

            case ColorName.Green:
                return new Color( 20 / 255f, 240 / 255f, 20 / 255f );

            default:
                return new Color( 240 / 255f, 240 / 255f, 240 / 255f );
        }
    }

    public static string GetRGBColor( ColorName name )
    {
        switch (name)
        {
            case ColorName.Red:
                return "E60A0A";

            case ColorName.Green:
                return "14F014";

            default:
                return "F0F0F0";
        }
    }
}
