// Stand-in for the plug-in helper PreviewScreenUtil (outside code): a small working replacement
// that gives an object's renderer bounds as a rectangle in screen pixels.
using UnityEngine;

public static class PreviewScreenUtil
{
    public static Rect getObjectBounds(GameObject go)
    {
        Bounds b = go.GetComponent<Renderer>().bounds;
        Vector3 min = Camera.main.WorldToScreenPoint(b.min), max = Camera.main.WorldToScreenPoint(b.max);
        return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
    }
}
