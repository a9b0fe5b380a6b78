/*
 * Exposes a BallColliderType chosen in the inspector on a GameObject, and carries a ball
 * collision's event type and hit position as read-only event data.
 */
using UnityEngine;

using System;

public class BallColliderProperty : MonoBehaviour {
	[SerializeField] private BallColliderType type;

	public BallColliderType Type {
		get {
			return type;
		}
	}
}

public class BallCollisionEventArgs : EventArgs {
	public readonly BallCollisionEvent Type;
	public readonly Vector3 HitPosition;

	public BallCollisionEventArgs (BallCollisionEvent type, Vector3 hitPosition) {
		Type         = type;
		HitPosition  = hitPosition;
	}
}
