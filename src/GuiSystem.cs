/*
 * Builds the in-game UI: the world map HUD window, the inventory window, the panel system and the
 * skill UI. It also routes player and Android back actions through the game stream. Load destroys
 * any current window, instantiates the HUD, copies the prefab's rect layout onto it, then creates
 * the other elements and subscribes to events. The remaining methods convert positions between
 * world, screen and canvas space for floating elements.
 */
using CatQuest;
using CatQuest.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class GuiSystem : MonoBehaviour
{
    [SerializeField] private Canvas m_Canvas;
    [SerializeField] private Canvas m_Canvas2;

    private Game m_Game;
    private Window m_CurrentWindow;
    private PanelSystem m_PanelSystem;

    [SerializeField] private GameObject m_PanelSystemPrefab;
    [SerializeField] private GameObject m_InventoryWindowPrefab;
    [SerializeField] private GameObject m_WorldMapHudPrefab;
    [SerializeField] private GameObject m_SkillUIPrefab;

    public PanelSystem panelSystem => m_PanelSystem;

    public void Initialize(Game game)
    {
        m_Game = game;
        Load(m_Game.state);
    }

    public void Load(Game.State state)
    {
        // The previous window is destroyed first so that only one HUD window exists at a time.
        if (m_CurrentWindow)
        {
            Destroy(m_CurrentWindow.gameObject);
            m_CurrentWindow = null;
        }

        m_CurrentWindow = Instantiate(m_WorldMapHudPrefab).GetComponent<Window>();
        if (null == m_CurrentWindow)
        {
            Debug.LogWarning("Missing UI root.");
            return;
        }

        // SetParent keeps the world transform by default, so the prefab's size, position, anchored
        // position and scale are copied back after parenting.
        var prefabRect = m_WorldMapHudPrefab.transform as RectTransform;
        var windowRect = m_CurrentWindow.transform as RectTransform;
        windowRect.SetParent(m_Canvas.transform);
        windowRect.sizeDelta = prefabRect.sizeDelta;
        windowRect.localPosition = prefabRect.localPosition;
        windowRect.anchoredPosition = prefabRect.anchoredPosition;
        windowRect.localScale = prefabRect.localScale;
        m_CurrentWindow.Initialize(m_Game);
        m_CurrentWindow.Show();

        var inventoryObject = Instantiate(m_InventoryWindowPrefab);
        var inventoryWindow = inventoryObject.GetComponent<InventoryWindow>();
        var inventoryRect = inventoryWindow.transform as RectTransform;
        // Passing false keeps the prefab's local layout, so no copying is needed here.
        inventoryRect.SetParent(m_Canvas.transform, false);
        inventoryWindow.Initialize(Game.instance.gameData.player.inventory);

        m_PanelSystem = Instantiate(m_PanelSystemPrefab).GetComponent<PanelSystem>();
        var panelRect = m_PanelSystem.transform as RectTransform;
        panelRect.SetParent(m_Canvas.transform, false);

        Instantiate(m_SkillUIPrefab, m_Canvas2.transform, false);

        var stream = Game.gameStream;
        var events = stream.EventsOfType<PlayerAction>();

        // The inventory starts hidden and is only shown or hidden by OPEN_INVENTORY and
        // CLOSE_INVENTORY actions.
        inventoryObject.SetActive(false);

        events.Where(a => a.type == PlayerAction.ActionType.OPEN_INVENTORY)
            .Subscribe((e) =>
            {
                inventoryWindow.Show();
            });

        events.Where(a => a.type == PlayerAction.ActionType.CLOSE_INVENTORY)
            .Subscribe((e) =>
            {
                inventoryWindow.Hide();
            });

        // Back presses are ignored during scene transitions. Otherwise the handler first toggles
        // the minimap closed or, failing that, toggles the inventory.
        stream.EventsOfType<AndroidAction>()
            .Where(e => (e.type == AndroidAction.ActionType.BACK) && !Game.instance.sceneManager.IsInTransition)
            .Subscribe(e =>
            {
                if (Game.instance.gameData.system.IsMinimapOpened)
                {
                    stream.Publish(new PlayerAction() { type = PlayerAction.ActionType.TOGGLE_MINIMAP });
                }
                else if (Game.instance.gameData.system.IsInventoryOpened)
                {
                    stream.Publish(new InventoryAction() { type = InventoryAction.ActionType.TOGGLE });
                }

                // An open system menu gets a pause action. Otherwise pause is published only when
                // the minimap and inventory are neither open, opening nor closing and the panel
                // stack is empty.
                if (Game.instance.gameData.system.IsSystemMenuOpened)
                {
                    stream.Publish(new PlayerAction() { type = PlayerAction.ActionType.UI_SYSTEM_PAUSE });
                }
                else
                {
                    if (!Game.instance.gameData.system.IsMinimapOpened && !Game.instance.gameData.system.IsMinimapOpening && !Game.instance.gameData.system.IsMinimapClosing &&
                        !Game.instance.gameData.system.IsInventoryOpened && !Game.instance.gameData.system.IsInventoryOpening && !Game.instance.gameData.system.IsInventoryClosing &&
                        m_PanelSystem.StackCount == 0)
                    {
                        stream.Publish(new PlayerAction() { type = PlayerAction.ActionType.UI_SYSTEM_PAUSE });
                    }
                }

            });
    }

    public T InstantiateElement<T>(T prefab, Vector3 screenPosition) where T : Component, ICanvasElement
    {
        // The screen point is mapped into canvas space through the canvas camera, so this relies
        // on m_Canvas having a worldCamera.
        var canvasPosition = m_Canvas.worldCamera.ScreenToWorldPoint(screenPosition);
        var element = Instantiate(prefab);
        element.transform.SetParent(m_Canvas.transform);
        // Parenting with the default SetParent keeps world scale, so the prefab's local scale is
        // restored before the world position is set.
        element.transform.localScale = prefab.transform.localScale;
        element.transform.position = canvasPosition;

        return element;
    }

    /// <summary>
    /// This uses the same world-to-screen-to-canvas conversion as CreateDamageText and
    /// InstantiateElement, but without creating an element.
    /// </summary>
    public Vector3 WorldToCanvasPoint(Vector3 worldPoint)
    {
        Vector3 screenPoint = m_Game.worldCamera.WorldToScreenPoint(worldPoint);
        Vector3 canvasPoint = m_Canvas.worldCamera.ScreenToWorldPoint(screenPoint);
        return canvasPoint;
    }
}
