/*
 * Stores a link to another CNextMoveTarget so objects can be chained in sequence.
 */
using UnityEngine;

public class CNextMoveTarget : MonoBehaviour {
	public CNextMoveTarget target;
}
