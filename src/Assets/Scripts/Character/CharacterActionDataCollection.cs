/*
 * Holds a fixed table, built in the constructor, that maps each action type to a maximum angle, a
 * ball curve, the strengths it allows and the game states it may be used in. GetActionList filters
 * the whole table by attack strength and current state to produce candidate actions, while the
 * other queries read a single entry. The curve and strength queries fall back to defaults for
 * unlisted actions, but the angle check indexes the table directly.
 */
using UnityEngine;
using System.Collections.Generic;

//This class acts as the database which used to lookup the properties of the different actions associated with the character
//e.g. Which curve shape should be used to drag the ball when execute this action.
public class CharacterActionDataCollection
{
	/// <summary>
	/// Owner value for actions not tied to one state; IsUsableInState compares it by bit mask like
	/// any other owner value.
	/// </summary>
	private const GameState AllStates = (GameState)(-2);

	private class ActionProperty
	{
		public readonly float MaxAngle;
		public readonly CurveType Curve;
		public readonly Strength Strength;
		private readonly GameState SpecialStateOwners;//action only usable in the designated states (e.g.serve); otherwise it's usable in all game states
		public ActionProperty(float maxAngle, CurveType curve, Strength strength, GameState specialStateOwners)
		{
			MaxAngle = maxAngle;
			Curve = curve;
			Strength = strength;
			SpecialStateOwners = specialStateOwners;
		}

		public bool IsUsableInState(GameState state)
		{
			// True only when every flag set in state is also set in the owner mask. For example,
			// the serve actions own GameState.Serve, so (Serve & Serve) == Serve passes for that
			// state.
			return (SpecialStateOwners & state) == state;
		}
	}

	private Dictionary<ActionType, ActionProperty> dataLookUp;

	public CharacterActionDataCollection()
	{
		dataLookUp = new Dictionary<ActionType, ActionProperty>();

		dataLookUp[ActionType.Spike] = new ActionProperty(Mathf.PI, CurveType.StrikeFast, Strength.Strong, AllStates);
		dataLookUp[ActionType.Sunback] = new ActionProperty(Mathf.PI, CurveType.StrikeFast, Strength.Strong, AllStates);
		dataLookUp[ActionType.BlockFront] = new ActionProperty(Mathf.PI, CurveType.LiftUp, Strength.Strong | Strength.Weak, AllStates);
		dataLookUp[ActionType.BlockSideFar] = new ActionProperty(Mathf.PI, CurveType.LiftUp, Strength.Strong | Strength.Weak, AllStates);
		dataLookUp[ActionType.BlockSideNear] = new ActionProperty(Mathf.PI, CurveType.LiftUp, Strength.Strong | Strength.Weak, AllStates);
		dataLookUp[ActionType.BlockHead] = new ActionProperty(Mathf.PI, CurveType.LiftUp, Strength.Strong | Strength.Weak, AllStates);
		dataLookUp[ActionType.BlockHeadJump] = new ActionProperty(Mathf.PI, CurveType.LiftUp, Strength.Strong | Strength.Weak, AllStates);

		dataLookUp[ActionType.ServeToss] = new ActionProperty(Mathf.PI, CurveType.LiftUp, Strength.Weak, GameState.Serve);
		dataLookUp[ActionType.ServeKick] = new ActionProperty(Mathf.PI, CurveType.StrikeSlow, Strength.Strong, GameState.Serve);
	}

	public List<ActionType> GetActionList(bool isStrongAttack, GameState gameState)
	{
		List<ActionType> actionList = new List<ActionType>();
		// Strength is tested as flags, so a weak request keeps Weak-only and Strong|Weak entries.
		// For example, ServeToss and the Block entries survive a weak request, while Spike,
		// Sunback and ServeKick are dropped before the state test matters.
		Strength s = isStrongAttack ? Strength.Strong : Strength.Weak;
		foreach(ActionType a in dataLookUp.Keys)
		{
			ActionProperty p = dataLookUp[a];
			if(p.IsUsableInState(gameState) && (p.Strength & s) == s)
				actionList.Add(a);
		}
		return actionList;
	}

	public bool IsActionExecutableAtAngle(ActionType actionType, float angle)
	{
		// The indexer throws KeyNotFoundException for an action absent from the table. Every
		// listed entry has MaxAngle π, so an angle of 3.0 passes and 3.2 fails.
		return angle <= dataLookUp[actionType].MaxAngle;
	}

	public CurveType GetCurveType(ActionType actionType)
	{
		// An unlisted action falls back to LiftUp rather than throwing.
		return dataLookUp.ContainsKey(actionType) ? dataLookUp[actionType].Curve : CurveType.LiftUp;
	}

	public Strength GetStrength(ActionType actionType)
	{
		// An unlisted action counts as both strengths, so IsInterchangeableStrength also returns
		// true for it.
		return dataLookUp.ContainsKey(actionType) ? dataLookUp[actionType].Strength : Strength.Strong | Strength.Weak;
	}

	public bool IsInterchangeableStrength(ActionType actionType)
	{
		return GetStrength(actionType) == (Strength.Strong | Strength.Weak);
	}
}
