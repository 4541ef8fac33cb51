/*
 * Drives an enemy attack tell made of a range circle and a duration circle that scales with
 * progress. Every child sprite is placed on a fixed sorting layer and order. Start binds the
 * duration circle's scale to progress and hides or shows all renderers when the minimap opens or
 * closes. The minimap subscriptions are tied to this object's lifetime by AddTo.
 */
using UnityEngine;
using UniRx;

public class EnemyTell : MonoBehaviour
{
    [SerializeField] private GameObject rangeCircle;
    [SerializeField] private GameObject durationCircle;

    [RangeReactiveProperty(0, 1)]
    public FloatReactiveProperty progress;
    private SpriteRenderer[] renderers;

    void Awake()
    {
        // Passing true also collects inactive children, so the minimap toggles reach every sprite.
        renderers = GetComponentsInChildren<SpriteRenderer>(true);

        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].sortingLayerName = SortingLayerNames.WorldAssets;
            renderers[i].sortingOrder = SortingLayerOrder.EnemyTell;
        }
    }

    void Start()
    {
        // Progress is clamped to 0..1 and multiplied by the range circle's scale; for example, 0.5
        // with a range scale of (2,2,1) gives (1,1,0.5).
        progress.Select(f => Mathf.Clamp01(f)).SubscribeWithState2(rangeCircle.transform, durationCircle.transform, (float v, Transform rangeTransform, Transform durationTransform) =>
        {
            durationTransform.localScale = v * rangeTransform.localScale;
        });

        Game.gameStream.EventsOfType<PlayerAction>()
            .Where(a => a.type == PlayerAction.ActionType.OPEN_MINIMAP)
            .Subscribe(a =>
            {
                for (int i = 0; i < renderers.Length; i++)
                {
                    renderers[i].enabled = false;
                }
            }).AddTo(this);

        Game.gameStream.EventsOfType<PlayerAction>()
            .Where(a => a.type == PlayerAction.ActionType.CLOSE_MINIMAP)
            .Subscribe(a =>
            {
                for (int i = 0; i < renderers.Length; i++)
                {
                    renderers[i].enabled = true;
                }
            }).AddTo(this);
    }
}
