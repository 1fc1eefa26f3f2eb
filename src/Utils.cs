using UnityEngine;

public static class Utils
{
    /// <summary>
    /// Shows a toast from the "ui/toast" prefab; the default size is Toast's own, 800 by 50.
    /// </summary>
    public static void ShowToast(string message, int width = 800, int height = 50)
    {
        GameObject toast = Object.Instantiate(Resources.Load<GameObject>("ui/toast"));
        toast.GetComponent<Toast>().Initialize(message, width, height);
    }
}
