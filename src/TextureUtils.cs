/*
 * Scales GUI sizes from a base design resolution to the real screen. verifyResolution picks a base
 * width from the screen width and derives a base height with the screen's aspect ratio; the other
 * helpers turn design sizes into screen sizes by the ratio screen size over base size. Image2D
 * wraps a texture with width and height that can be overridden, and fixTexture2D and fixImage2D
 * set them to the scaled size, keeping the aspect ratio. Every result reads the static base sizes,
 * so these follow the last verifyResolution call.
 */
using UnityEngine;

public class TextureUtils : MonoBehaviour
{

    public static bool needFixTexture = true;
    public static float fixTextureSizeBaseWidth = 1024.0f;
    public static float fixTextureSizeBaseHeight = 768.0f;

    public static void verifyResolution()
    {
        // Screens narrower than 1280 get base 1280, widths from 1280 up to 1439 get 1440, and 1440
        // or wider get 1600; e.g. a 1366-wide screen gets base 1440.
        fixTextureSizeBaseWidth = Screen.width >= 1280.0f ? Screen.width >= 1440.0f ? 1600.0f : 1440.0f : 1280.0f;

        // Keeps the screen's aspect ratio: a 1366x768 screen with base width 1440 gives a base
        // height of about 809.6.
        fixTextureSizeBaseHeight = fixTextureSizeBaseWidth * Screen.height / Screen.width;
        needFixTexture = true;
    }

    public static Image2D fixTexture2D(Texture2D tex)
    {

        Image2D img = new Image2D(tex);

        if (needFixTexture)
        {

            // E.g. a 1920-wide screen with base 1600 turns a 400x200 texture into 480 wide, and
            // propHeight keeps the ratio at 240 high.
            float newWidth = percentToScreenWidth(tex.width);
            img.width = Mathf.RoundToInt(newWidth);
            img.height = Mathf.RoundToInt(propHeight(tex.width, tex.height, newWidth));
        }

        return (img);
    }

    public static void fixImage2D(Image2D img)
    {

        if (needFixTexture)
        {

            float newWidth = percentToScreenWidth(img.texture.width);
            img.width = Mathf.RoundToInt(newWidth);
            img.height = Mathf.RoundToInt(propHeight(img.texture.width, img.texture.height, newWidth));

        }
    }

    public static float percentToScreenWidth(float val)
    {
        return Screen.width * percentOther(val, fixTextureSizeBaseWidth);
    }

    public static float percentToScreenHeight(float val)
    {
        return Screen.height * percentOther(val, fixTextureSizeBaseHeight);
    }

    public static float percentOther(float middle, float other)
    {
        return middle / other;
    }

    public static float propHeight(float x, float y, float newX)
    {
        return (y * newX) / x;
    }

    public static float propWidth(float x, float y, float newY)
    {
        return (x * newY) / y;
    }

    /// <summary>
    /// Returns the value unscaled when needFixTexture is off.
    /// </summary>
    public static float eW(float val)
    {
        if (needFixTexture)
        {
            return percentToScreenWidth(val);
        }

        return val;
    }

    public static float eH(float val)
    {
        if (needFixTexture)
        {
            return percentToScreenHeight(val);
        }

        return val;
    }



    /// <summary>
    /// Euclid's algorithm: gcd(1920, 1080) goes through (1080, 840), (840, 240), (240, 120) and
    /// (120, 0), giving 120.
    /// </summary>
    public static int gcd(int a, int b)
    {
        return (b == 0) ? a : gcd(b, a % b);
    }
}


/// <summary>
/// class image
/// </summary>
[System.Serializable]
public class Image2D
{
    public Texture2D texture = null;

    /// <summary>
    /// Zero means not set: the getters fall back to the texture's size while a value is 0 and a
    /// texture exists.
    /// </summary>
    int _width = 0;
    int _height = 0;

    /// <summary>
    /// Reads tex.width and tex.height at once, so tex must not be null here.
    /// </summary>
    public Image2D(Texture2D tex)
    {
        this.texture = tex;
        this.width = tex.width;
        this.height = tex.height;
    }

    public int width
    {
        get
        {
            // Setting width to 0 makes the next read return the texture's width again.
            if (_width == 0 && texture != null) _width = texture.width;
            return _width;
        }
        set
        {
            _width = value;
        }
    }

    public int height
    {
        get
        {
            if (_height == 0 && texture != null) _height = texture.height;
            return _height;
        }
        set
        {
            _height = value;
        }
    }
}
