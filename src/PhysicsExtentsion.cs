/*
 * Casts a physics ray and draws it in the Scene view for three seconds: blue up to the hit point
 * on a hit, green over the full maxDistance on a miss. The Ray overload splits the ray into origin
 * and direction.
 */
using UnityEngine;

public static class PhysicsExtentsion
{
    private const float RAY_DISPLAY_TIME = 3;

    public static bool RaycastAndDraw(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
    {
        return RaycastAndDraw(ray.origin, ray.direction, out hit, maxDistance, layerMask);
    }

    public static bool RaycastAndDraw(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
    {
        if (Physics.Raycast(origin, direction, out hit, maxDistance, layerMask))
        {
            Debug.DrawRay(origin, hit.point - origin, Color.blue, RAY_DISPLAY_TIME);
            return true;
        }
        else
        {
            Debug.DrawRay(origin, direction * maxDistance, Color.green, RAY_DISPLAY_TIME);
            return false;
        }
    }
}
