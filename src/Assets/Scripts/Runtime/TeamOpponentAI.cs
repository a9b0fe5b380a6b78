using System.Collections.Generic;
using UnityEngine;

// Player 2's decisions: the three-touch play (receive to the feeder, set to the striker, send over into the gap),
// which of the runtime's candidate actions to play, and whether the touch comes off.
public class TeamOpponentAI : MonoBehaviour
{
	// Chance of a clean touch for a team of stats 50 and of stats 100.
	[SerializeField]
	private float minSuccessRate = 0.7f;
	[SerializeField]
	private float maxSuccessRate = 0.95f;
	// How much harder the strongest opponent's attacks are to receive.
	[SerializeField]
	private float receivePenalty = 0.1f;

	private Grid grid;
	private int maxContactCount = 3;
	private float successRate;
	private float receiveRate;

	public void Init(Grid grid, TeamData team1, TeamData team2, int maxContactCount)
	{
		this.grid = grid;
		this.maxContactCount = maxContactCount;

		float skill = 0f, opponentStrength = 0f;
		foreach (CharacterData character in team2.CharactersData) skill += (character.Agility + character.Intelligent) * 0.5f / team2.CharactersData.Length;
		foreach (CharacterData character in team1.CharactersData) opponentStrength += (float)character.Strength / team1.CharactersData.Length;

		successRate = Mathf.Lerp(minSuccessRate, maxSuccessRate, Mathf.InverseLerp(50f, 100f, skill));
		receiveRate = successRate - receivePenalty * Mathf.InverseLerp(50f, 100f, opponentStrength);
	}

	// The serve is a toss (weak) then the tekong's kick; in a rally the last touch allowed, or the striker's second one, goes over.
	public bool GetIsStrongAttack(GameState state, int contactCount, int mainRole)
	{
		if (state == GameState.Serve) return contactCount > 0;

		return contactCount >= maxContactCount - 1 || (contactCount > 0 && mainRole == (int)CharacterRole.STRIKER);
	}

	// team0, team1: the transforms of tekong, feeder, striker of player 1 and player 2. The commands: where the ball goes (BALL), then the touch.
	public List<GameCommand> ComputeBallDecision(GameState state, Transform[] team0, Transform[] team1, Vector3 currentEndPoint, int aiMainRole, int humanMainRole, int contactCount, List<ActionData> candidates)
	{
		List<GameCommand> commands = new List<GameCommand>();
		bool isServe = state == GameState.Serve;

		if (candidates.Count == 0) return commands;

		// A ball that comes over and lands out is left to drop.
		if (!isServe && contactCount == 0 && !grid.IsWithinInnerCourt(currentEndPoint)) return commands;

		ActionData action = ChooseAction(candidates);
		float chance = isServe ? (contactCount == 0 ? 1f : successRate) : (contactCount == 0 ? receiveRate : successRate);
		bool isSuccess = action.isReachable && Random.value <= chance;
		Vector3 target = action.isStrongAttack ? GetAttackTarget(team0) : GetPassTarget(team1, aiMainRole, contactCount);

		commands.Add(new GameCommand(GameCommandEvent.BALL, PlayerType.AI, PlayerSlot.PLAYER_2, target));
		commands.Add(new GameCommand(action.isStrongAttack ? GameCommandEvent.STRONG : GameCommandEvent.WEAK, PlayerType.AI, PlayerSlot.PLAYER_2, action, isSuccess));

		return commands;
	}

	// A reachable action, a spike first when attacking; else the first one (the character runs for it and misses).
	private ActionData ChooseAction(List<ActionData> candidates)
	{
		ActionData chosen = null;
		foreach (ActionData action in candidates)
		{
			if (!action.isReachable) continue;
			if (chosen == null || (action.curveType == CurveType.StrikeFast && chosen.curveType != CurveType.StrikeFast)) chosen = action;
		}

		return chosen ?? candidates[0];
	}

	// Receive to the feeder, set to the striker (or to the other one when the main character is that player).
	private Vector3 GetPassTarget(Transform[] team, int mainRole, int contactCount)
	{
		CharacterRole receiver = contactCount == 0 ? CharacterRole.FEEDER : CharacterRole.STRIKER;
		if ((int)receiver == mainRole) receiver = receiver == CharacterRole.FEEDER ? CharacterRole.STRIKER : CharacterRole.FEEDER;

		Vector3 position = team[(int)receiver].position;
		position.y = 0f;
		return position;
	}

	// The spot of player 1's inner half (3 x 3) farthest from its nearest defender.
	private Vector3 GetAttackTarget(Transform[] defenders)
	{
		Vector3 best = grid.Position;
		float bestDistance = -1f;

		for (int column = -1; column <= 1; column++)
		{
			for (int row = 0; row < 3; row++)
			{
				Vector3 spot = grid.Position + new Vector3(column * grid.InnerWidth / 3f, 0f, -(row + 0.5f) * grid.InnerHeight / 6f);
				float distance = float.MaxValue;
				foreach (Transform defender in defenders)
				{
					distance = Mathf.Min(distance, (new Vector3(defender.position.x, 0f, defender.position.z) - spot).magnitude);
				}

				if (distance > bestDistance)
				{
					best = spot;
					bestDistance = distance;
				}
			}
		}

		return best + new Vector3(Random.Range(-0.3f, 0.3f), 0f, Random.Range(-0.3f, 0.3f));
	}
}
