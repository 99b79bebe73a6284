/*
 * Option record pairing a TextWithImageLineOptionType with a boxed parameter, built through the
 * static factory methods. The param type depends on the option: Color for SetColor, Vector2 for
 * both sizes, int for font size, and none for the default colour. Readers must unbox it
 * accordingly.
 */
using UnityEngine;

public class TextWithImageLineOption {
    public TextWithImageLineOptionType OptionType;
    public object param;

    public static TextWithImageLineOption SetColor(Color color)
    {
        return new TextWithImageLineOption { OptionType = TextWithImageLineOptionType.SetColor, param = color };
    }

    public static TextWithImageLineOption BackToDefaultcolor()
    {
        return new TextWithImageLineOption { OptionType = TextWithImageLineOptionType.BackToDefaultColor };
    }

    public static TextWithImageLineOption MaxSize(int width, int height)
    {
        // Width and height become a Vector2, x then y.
        return new TextWithImageLineOption { OptionType = TextWithImageLineOptionType.MaxSize, param = new Vector2(width, height) };
    }
    public static TextWithImageLineOption SetFontSize(int size)
    {
        return new TextWithImageLineOption { OptionType = TextWithImageLineOptionType.FontSize, param = size };
    }
    public static TextWithImageLineOption SetImageSize(int width)
    {
        // The single width is used for both sides, giving a square size.
        return new TextWithImageLineOption { OptionType = TextWithImageLineOptionType.ImageSize, param = new Vector2(width,width) };
    }
    public static TextWithImageLineOption SetImageSize(int width, int height)
    {
        return new TextWithImageLineOption { OptionType = TextWithImageLineOptionType.ImageSize, param = new Vector2(width, height) };
    }
}
