/*
 * Yields the Points transforms endlessly, bouncing between the first and last: with three points
 * the order is 0, 1, 2, 1, 0, 1 and so on. A single point repeats forever, and null or empty
 * yields nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class CPath : MonoBehaviour {
    public Transform[] Points;

    public virtual IEnumerator<Transform> GetPathEnumerator() {
        if (Points == null || Points.Length < 1)
            yield break;
        var direction = 1;
        var index = 0;
        while (true) {
            yield return Points[index];
            if (Points.Length == 1)
                continue;
            if (index <= 0)
                direction = 1;
            else if (index >= Points.Length - 1)
                direction = -1;
            index = index + direction;
        }
    }
}
