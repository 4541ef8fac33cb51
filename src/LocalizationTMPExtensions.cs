/*
 * Extension methods that let a TextMeshPro or TextMeshProUGUI bind or unbind itself by forwarding
 * to LocalizationManager.instance, which must already be set by that manager's Awake.
 */
using UnityEngine;
using TMPro;

public static class LocalizationTMPExtensions
{
    public static void BindText(this TextMeshPro tmp, string id, FontType fontType)
    {
        LocalizationManager.instance.Bind(tmp, id, fontType);
    }

    public static void BindText(this TextMeshProUGUI tmp, string id, FontType fontType)
    {
        LocalizationManager.instance.Bind(tmp, id, fontType);
    }

    public static void UnbindText(this TextMeshPro tmp)
    {
        LocalizationManager.instance.Unbind(tmp);
    }

    public static void UnbindText(this TextMeshProUGUI tmp)
    {
        LocalizationManager.instance.Unbind(tmp);
    }
}
