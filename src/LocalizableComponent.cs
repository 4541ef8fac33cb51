/*
 * Base component whose language-change hook does nothing unless a subclass overrides it.
 */
using UnityEngine;

public class LocalizableComponent : MonoBehaviour
{
    public virtual void OnLanguageChanged()
    {
    }
}
