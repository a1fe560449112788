/*
 * Draws a path of Tiles as a LineRenderer polyline on the XZ plane and hides it again by
 * deactivating the renderer's object.
 */
using System.Collections.Generic;
using UnityEngine;

public class AStarTest : MonoBehaviour
{
    public LineRenderer lineRenderer;

    public void ShowAStarPath(List<Tile> path, float units)
    {
        // A null or empty path leaves the renderer untouched, so a previous path stays visible.
        if(path != null && path.Count > 0)
        {
            Vector3[] points = new Vector3[path.Count];

            for (int i = 0; i < path.Count; ++i)
            {
                // Places each point at its cell's centre: cell (2,3) with units 2 becomes (5, 0,
                // 7).
                points[i] = new Vector3((path[i].x+0.5f) * units, 0, (path[i].y+0.5f) * units);
            }

            lineRenderer.gameObject.SetActive(true);
            lineRenderer.positionCount = path.Count;
            lineRenderer.SetPositions(points);
        }
    }

    public void HidePath()
    {
        lineRenderer.gameObject.SetActive(false);
    }
}
