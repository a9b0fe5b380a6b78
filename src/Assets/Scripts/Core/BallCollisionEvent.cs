public enum BallCollisionEvent
{
	OnHitInnerCourt,
	OnHitOuterCourt
}

// What a BallColliderProperty marks.
public enum BallColliderType
{
	InnerCourt,
	OuterCourt,
	Net,
	Pole
}
