/*
 * Fits the panel's anchors to a screen rectangle once at start, converting pixels into the 0 to 1
 * anchor range; with GetSafeArea's full-screen rectangle, a 1920x1080 screen gives anchors (0,0)
 * to (1,1).
 */
using UnityEngine;

public class SetCanvasBounds : MonoBehaviour {
    public RectTransform canvas;
    public RectTransform panel;

    /// <summary>
    /// Starts empty, so the first Start always applies a non-empty screen rectangle.
    /// </summary>
    Rect lastSafeArea = new Rect(0, 0, 0, 0);

    Rect GetSafeArea() {
        var minX = 0.0f;
        var minY = 0.0f;
        var maxX = (float)Screen.width;
        var maxY = (float)Screen.height;
        return new Rect(minX, minY, maxX, maxY);
    }

    void Start() {
        Rect safeArea = GetSafeArea();

        if (safeArea != lastSafeArea) {
            ApplySafeArea(safeArea);
        }
    }

    void ApplySafeArea(Rect area) {
        Vector2 anchorMin = area.position;
        Vector2 anchorMax = area.position + area.size;

        anchorMin.x /= Screen.width;
        anchorMin.y /= Screen.height;
        anchorMax.x /= Screen.width;
        anchorMax.y /= Screen.height;

        panel.anchorMin = anchorMin;
        panel.anchorMax = anchorMax;
        lastSafeArea = area;
    }
}
