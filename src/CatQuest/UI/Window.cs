/*
 * Base UI window component whose empty virtual Initialize, Show and Hide hooks subclasses
 * override.
 */
using UnityEngine;

namespace CatQuest.UI
{
    public class Window : MonoBehaviour
    {
        public virtual void Initialize(Game game)
        {
        }

        public virtual void Show()
        {
        }
        
        public virtual void Hide()
        {
        }
    }
}
