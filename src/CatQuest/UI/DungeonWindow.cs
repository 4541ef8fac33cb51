/*
 * Removes every click listener from the leave button when this window is destroyed; initialization
 * adds nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using CatQuest.UI;

namespace CatQuest.UI
{
    public class DungeonWindow : Window
    {
        [SerializeField] private Button m_LeaveButton = null;

        public override void Initialize(Game game)
        {            
        }

        void OnDestroy()
        {
            m_LeaveButton.onClick.RemoveAllListeners();
        }
    }
}
