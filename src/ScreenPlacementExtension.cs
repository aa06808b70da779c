using UnityEngine;

/// <summary>
/// Screen placement position
/// </summary>
public enum ScreenPosition
{
    /// <summary>
    /// Upper left
    /// </summary>
    UpperLeft,

    /// <summary>
    /// Upper middle
    /// </summary>
    UpperMiddle,

    /// <summary>
    /// Upper right
    /// </summary>
    UpperRight,

    /// <summary>
    /// Left middle
    /// </summary>
    Left,

    /// <summary>
    /// Middle
    /// </summary>
    Middle,

    /// <summary>
    /// Right middle
    /// </summary>
    Right,

    /// <summary>
    /// Lower left
    /// </summary>
    LowerLeft,

    /// <summary>
    /// Lower middle
    /// </summary>
    LowerMiddle,

    /// <summary>
    /// Lower right
    /// </summary>
    LowerRight
}

/// <summary>
/// Extension methods to position game objects on screen
/// </summary>
public static class ScreenPlacementExtension
{
    /// <summary>
    /// Position a game object on screen
    /// </summary>
    /// <param name="target">Target to position</param>
    /// <param name="position">Position on screen</param>
    public static void ScreenPlacement(this GameObject target, ScreenPosition position)
    {
        // Camera.main overloads need a camera tagged MainCamera; without one, reading the camera
        // transform below throws.
        target.transform.DoScreenPlacement(position, Vector2.zero, Camera.main);
    }

    /// <summary>
    /// Position a game object on screen
    /// </summary>
    /// <param name="target">Target to position</param>
    /// <param name="position">Position on screen</param>
    /// <param name="renderingCamera">Rendering camera</param>
    public static void ScreenPlacement(this GameObject target, ScreenPosition position, Camera renderingCamera)
    {
        target.transform.DoScreenPlacement(position, Vector2.zero, renderingCamera);
    }

    /// <summary>
    /// Position a game object on screen
    /// </summary>
    /// <param name="target">Target to position</param>
    /// <param name="position">Position on screen</param>
    /// <param name="pixelsFromEdge">Pixels from edge of screen</param>
    public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge)
    {
        target.transform.DoScreenPlacement(position, pixelsFromEdge, Camera.main);
    }

    /// <summary>
    /// Position a game object on screen
    /// </summary>
    /// <param name="target">Target to position</param>
    /// <param name="position">Position on screen</param>
    /// <param name="pixelsFromEdge">Pixels from edge of screen</param>
    /// <param name="renderingCamera">Rendering camera</param>
    public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera)
    {
        target.transform.DoScreenPlacement(position, pixelsFromEdge, renderingCamera);
    }

    /// <summary>
    /// Position a transform on screen
    /// </summary>
    /// <param name="target">Target to position</param>
    /// <param name="position">Position on screen</param>
    public static void ScreenPlacement(this Transform target, ScreenPosition position)
    {
        target.transform.DoScreenPlacement(position, Vector2.zero, Camera.main);
    }

    /// <summary>
    /// Position a transform on screen
    /// </summary>
    /// <param name="target">Target to position</param>
    /// <param name="position">Position on screen</param>
    /// <param name="renderingCamera">Rendering camera</param>
    public static void ScreenPlacement(this Transform target, ScreenPosition position, Camera renderingCamera)
    {
        target.transform.DoScreenPlacement(position, Vector2.zero, renderingCamera);
    }

    /// <summary>
    /// Position a transform on screen
    /// </summary>
    /// <param name="target">Target to position</param>
    /// <param name="position">Position on screen</param>
    /// <param name="pixelsFromEdge">Pixels from edge of screen</param>
    public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge)
    {
        target.transform.DoScreenPlacement(position, pixelsFromEdge, Camera.main);
    }

    /// <summary>
    /// Position a transform on screen
    /// </summary>
    /// <param name="target">Target to position</param>
    /// <param name="position">Position on screen</param>
    /// <param name="pixelsFromEdge">Pixels from edge of screen</param>
    /// <param name="renderingCamera">Rendering camera</param>
    public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera)
    {
        target.transform.DoScreenPlacement(position, pixelsFromEdge, renderingCamera);
    }

    /// <summary>
    /// All overloads end here. pixelsFromEdge is measured inward from the chosen edge; for middle
    /// anchors it is an offset from the centre instead.
    /// </summary>
    private static void DoScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera)
    {
        Vector3 newPosition = Vector3.zero;
        // Depth for ScreenToWorldPoint is the distance along z from camera to target, so the
        // target keeps its world z. Example: camera at z -10 and target at z 0 give 10. This
        // matches depth only for a camera facing along +z without rotation.
        float zDiff = -renderingCamera.transform.position.z + target.position.z;

        switch (position)
        {
            case ScreenPosition.UpperLeft:
                // Screen coordinates start at the lower left, so upper anchors subtract y from the
                // height; a height of 1920 with y 20 gives 1900.
                newPosition = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, zDiff));
                break;

            case ScreenPosition.UpperMiddle:
                // Screen.width / 2 is integer division, so an odd width such as 1081 puts the
                // centre at 540. Middle anchors add x, so a positive x moves right.
                newPosition = renderingCamera.ScreenToWorldPoint(new Vector3(((Screen.width / 2) + pixelsFromEdge.x), Screen.height - pixelsFromEdge.y, zDiff));
                break;

            case ScreenPosition.UpperRight:
                // Right anchors subtract x from the width, so a positive x always moves inward.
                newPosition = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, zDiff));
                break;

            case ScreenPosition.Left:
                // Left, Middle and Right subtract y from the vertical centre, so a positive y
                // moves down.
                newPosition = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, ((Screen.height / 2) - pixelsFromEdge.y), zDiff));
                break;

            case ScreenPosition.Middle:
                newPosition = renderingCamera.ScreenToWorldPoint(new Vector3(((Screen.width / 2) + pixelsFromEdge.x), ((Screen.height / 2) - pixelsFromEdge.y), zDiff));
                break;

            case ScreenPosition.Right:
                newPosition = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, ((Screen.height / 2) - pixelsFromEdge.y), zDiff));
                break;

            case ScreenPosition.LowerLeft:
                // Lower anchors use y directly as the distance above the bottom edge.
                newPosition = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, pixelsFromEdge.y, zDiff));
                break;

            case ScreenPosition.LowerMiddle:
                newPosition = renderingCamera.ScreenToWorldPoint(new Vector3(((Screen.width / 2) + pixelsFromEdge.x), pixelsFromEdge.y, zDiff));
                break;

            case ScreenPosition.LowerRight:
                newPosition = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, pixelsFromEdge.y, zDiff));
                break;
        }

        // An enum value outside the listed cases moves the target to the world origin.
        target.transform.position = newPosition;
    }
}
