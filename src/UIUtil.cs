/*
 * Grays UI images with one shared material built lazily from Custom/UIGrayShader, and restores
 * them by clearing the material.
 */
using UnityEngine;
using UnityEngine.UI;

public static class UIUtil {

    private static Material grayMat;
    private static Material GetGrayMat()
    {
        if (grayMat == null)
        {
            Shader shader = Shader.Find("Custom/UIGrayShader");
            // A missing shader returns null and caches nothing, so the next call searches again.
            if (shader == null)
            {
                Debug.Log("null");
                return null;
            }
            grayMat = new Material(shader);
        }
        return grayMat;
    }

    public static void SetUIGray(Image img)
    {
        img.material = GetGrayMat();
        img.SetMaterialDirty();
    }

    public static void Recovery(Image img)
    {
        img.material = null;
    }

}
