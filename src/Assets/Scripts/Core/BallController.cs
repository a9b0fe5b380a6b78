using System;
using System.Collections.Generic;
using UnityEngine;

// Moves the ball along the trajectories it is shot on (the newest one is the current one) and reports where it lands.
public class BallController : MonoBehaviour
{
	[SerializeField]
	private GameObject ball;
	[SerializeField]
	private Grid grid;

	// A rattan takraw ball; no drag, so the factories use plain parabolas.
	[SerializeField]
	private float mass = 0.17f;
	[SerializeField]
	private float radius = 0.07f;
	[SerializeField]
	private float bounce = 0.5f;
	[SerializeField]
	private float friction = 0.8f;

	// Rise of a lob (LiftUp, and any other curve that is not a strike) above the contact point.
	[SerializeField]
	private float liftUpHeight = 3f;
	// Flight times of a spike (StrikeFast) and a serve kick (StrikeSlow), from power 0 to power 5.
	[SerializeField]
	private Vector2 strikeFastTime = new Vector2(0.9f, 0.6f);
	[SerializeField]
	private Vector2 strikeSlowTime = new Vector2(1.4f, 1f);
	// Well-timed strikes that cross the net pass at least this high over the net line.
	[SerializeField]
	private float netHeight = 1.55f;

	public event EventHandler<BallCollisionEventArgs> OnCollision;

	private Dictionary<int, Trajectory> trajectories = new Dictionary<int, Trajectory>();
	private Trajectory current;
	private Transform holder;
	private float timeSinceTakeOff;
	private float progressCap = float.MaxValue;
	private float timeScale = 1f;

	public GameObject Ball { get { return ball; } }
	public Vector3 Position { get { return ball.transform.position; } }

	public Vector3 StartPoint { get { return current != null ? current.StartPoint : Position; } }
	public Vector3 EndPoint { get { return current != null ? current.EndPoint : Position; } }
	public float TimeOfFlight { get { return current != null ? current.TimeOfFlight : 0f; } }
	public float MaxHeight { get { return current != null ? current.MaxHeight : Position.y; } }
	public float TimeSinceTakeOff { get { return timeSinceTakeOff; } }
	public float TimeScale { set { timeScale = value; } }

	private void Update()
	{
		if (holder != null)
		{
			ball.transform.position = holder.position;
			return;
		}

		if (current == null) return;

		timeSinceTakeOff = Mathf.Min(timeSinceTakeOff + Time.deltaTime * timeScale, progressCap);
		ball.transform.position = current.GetPointAtTime(timeSinceTakeOff, true);
	}

	public void AttachTo(Transform hand)
	{
		holder = hand;
		ball.transform.position = hand.position;
	}

	public void Detach()
	{
		holder = null;
	}

	// Shoots the ball from one point to another; returns the new trajectory's id.
	public int DoTrajectoryFromTo(CurveType curve, ActionRating rating, float power, Vector3 from, Vector3 to, float x)
	{
		ProjectileVO projectile = new ProjectileVO(mass, radius, bounce, friction, 0f);
		to = Scatter(to, rating);
		to.y = Mathf.Max(to.y, TrajectoryPhysics.GroundY + radius);

		Trajectory trajectory;
		if (curve == CurveType.StrikeFast || curve == CurveType.StrikeSlow)
		{
			Vector2 times = curve == CurveType.StrikeFast ? strikeFastTime : strikeSlowTime;
			// A worse timing sends it flatter (a shorter flight to the same point), so that it can meet the net.
			float time = Mathf.Max(Mathf.Lerp(times.x, times.y, power / 5f), NetClearanceTime(from, to)) * (1f - TimingError(rating));
			trajectory = TrajectoryFactory.CreateParabolicExplicitTargetVariableTime(projectile, from, to, time);
		}
		else
		{
			trajectory = TrajectoryFactory.CreateParabolicExplicitTargetVariableRelativeHeight(projectile, from, to, liftUpHeight);
		}

		trajectory.AddCollisionEventListener(OnTrajectoryCollision);
		trajectories[trajectory.ID] = trajectory;
		current = trajectory;
		timeSinceTakeOff = 0f;
		progressCap = float.MaxValue;

		return trajectory.ID;
	}

	// A worse timing sends the ball further from where it was aimed.
	private Vector3 Scatter(Vector3 target, ActionRating rating)
	{
		float angle = UnityEngine.Random.Range(0f, 2f * Mathf.PI);
		return target + new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * TimingError(rating) * UnityEngine.Random.value;
	}

	// How far a timing misses: at most this many metres off the aim, and this share of the strike's flight time.
	private float TimingError(ActionRating rating)
	{
		return rating == ActionRating.Good ? 0.2f : rating == ActionRating.Fair ? 0.4f : rating == ActionRating.Bad ? 0.7f : 0f;
	}

	// The shortest flight time for which a parabola from -> to clears the net (the grid's centre line).
	private float NetClearanceTime(Vector3 from, Vector3 to)
	{
		float netZ = grid.Position.z;
		if ((from.z - netZ) * (to.z - netZ) >= 0f) return 0f;

		float f = (netZ - from.z) / (to.z - from.z);
		float rise = netHeight + radius - from.y - f * (to.y - from.y);
		if (rise <= 0f) return 0f;

		return Mathf.Sqrt(2f * rise / (Mathf.Abs(Physics.gravity.y) * f * (1f - f)));
	}

	private void OnTrajectoryCollision(TrajectoryCollisionEventArgs e)
	{
		BallColliderProperty property = e.GetComponent<BallColliderProperty>();
		bool isCourt = property == null || property.Type == BallColliderType.InnerCourt;
		BallCollisionEvent type = isCourt && grid.IsWithinInnerCourt(e.HitPoint) ? BallCollisionEvent.OnHitInnerCourt : BallCollisionEvent.OnHitOuterCourt;

		if (OnCollision != null) OnCollision(this, new BallCollisionEventArgs(type, e.HitPoint));
	}

	// The ball stays at this time of its flight (the moment a player meets it) until the next shot.
	public void SetProgressCap(float time)
	{
		progressCap = time;
	}

	public void ResetProgressCap()
	{
		progressCap = float.MaxValue;
	}

	public void KillAllTrajectories()
	{
		foreach (Trajectory trajectory in trajectories.Values)
		{
			trajectory.Dispose();
		}

		trajectories.Clear();
		current = null;
		timeSinceTakeOff = 0f;
	}

	public float GetTimeAtHeight(float height, bool returnLatest)
	{
		return current != null ? current.GetTimeAtHeight(height, returnLatest) : 0f;
	}

	// Predictions never raise hit events (checking them would move the trajectory's event time stamp); only the ball's own flight does.
	public Vector3 GetPositionAtTime(float time, bool checkForCollision)
	{
		return current != null ? current.GetPointAtTime(time, false) : Position;
	}

	public Vector3 GetPositionAtTime(int id, float time, bool checkForCollision)
	{
		return trajectories[id].GetPointAtTime(time, false);
	}

	public Vector3 GetStartPoint(int id)
	{
		return trajectories[id].StartPoint;
	}

	public Vector3 GetEndPoint(int id)
	{
		return trajectories[id].EndPoint;
	}

	public float GetTimeOfFlight(int id)
	{
		return trajectories[id].TimeOfFlight;
	}

	public float GetTimeAtDisplacement(int id, float displacement)
	{
		return trajectories[id].GetTimeAtDisplacement(displacement);
	}

	// Whether the ball is within sqrt(distanceSqr) of the position, measured along the ground.
	public bool IsWithinRange(Vector3 position, float distanceSqr)
	{
		Vector3 offset = Position - position;
		offset.y = 0f;
		return offset.sqrMagnitude <= distanceSqr;
	}
}
