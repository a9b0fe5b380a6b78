/*
 * Builds each team's TeamManager, its four formation components with their spot objects, and three
 * characters from TeamData, and wires each character's animation events to its own team. Every
 * other public method except the two character-only ones finds a team through Team(slot), which
 * reads teamManagerList by index, so CreateGame must run before any of them. Action positions and
 * velocities go straight to the CharacterController given. The rest go through the TeamManager,
 * and the pause, indicator and reset calls reach both teams.
 */
using System.Collections.Generic;
using UnityEngine;

// Creates both teams (characters, their TeamManager and formation spots on the court) and passes the runtime's calls on to them.
public class CharacterManager : MonoBehaviour
{
	private List<CharacterController> characterControllerList = new List<CharacterController>();
	/// <summary>
	/// Index 0 holds PLAYER_1's team and index 1 PLAYER_2's, the order Team(slot) depends on.
	/// </summary>
	private List<TeamManager> teamManagerList = new List<TeamManager>();

	// All six characters; teams in the order PLAYER_1, PLAYER_2.
	public List<CharacterController> getCharacterControllerList { get { return characterControllerList; } }
	public List<TeamManager> getTeamManagerList { get { return teamManagerList; } }

	public void CreateGame(Grid grid, GameObject ball, TeamData team1, TeamData team2)
	{
		// The order of these two calls fixes the list indices that Team(slot) maps each slot to.
		teamManagerList.Add(CreateTeam(grid, ball, team1, PlayerSlot.PLAYER_1, -1));
		teamManagerList.Add(CreateTeam(grid, ball, team2, PlayerSlot.PLAYER_2, 1));

		Debug.Log("[CharacterManager] " + team1.TeamShortName + " vs " + team2.TeamShortName);
	}

	// side: -1 for the half below the net (z < 0, PLAYER_1), +1 for the other half.
	private TeamManager CreateTeam(Grid grid, GameObject ball, TeamData team, PlayerSlot slot, int side)
	{
		TeamManager teamManager = NewChild<TeamManager>("TeamManager_" + slot);
		teamManager.PlayerSlot = slot;

		// Spots in metres: x to the team's right, z away from the net.
		Transform spots = NewChild<Transform>("Formations_" + slot);
		// All four formation components share the one Formations_ GameObject, and every spot is a
		// child of it.
		FormationServe serve = spots.gameObject.AddComponent<FormationServe>();
		// Worked example: for PLAYER_1 (side -1) this spot is grid.Position + (0, 0, -4.25), 4.25
		// m from the net on its own half; PLAYER_2 gets +4.25.
		serve.tekongPos = Spot(spots, grid, side, 0f, 4.25f);
		serve.strikerPos = Spot(spots, grid, side, -2.2f, 1f);
		serve.feederPos = Spot(spots, grid, side, 2.2f, 1f);

		FormationDefenceServe defenceServe = spots.gameObject.AddComponent<FormationDefenceServe>();
		defenceServe.tekongPos = Spot(spots, grid, side, 0f, 4.8f);
		defenceServe.strikerPos = Spot(spots, grid, side, -1.6f, 2.6f);
		defenceServe.feederPos = Spot(spots, grid, side, 1.6f, 2.6f);

		FormationDefenceCounter defenceCounter = spots.gameObject.AddComponent<FormationDefenceCounter>();
		defenceCounter.tekongPos = Spot(spots, grid, side, -1.5f, 4f);
		defenceCounter.feederPos = Spot(spots, grid, side, 1.5f, 4f);
		defenceCounter.strikerPos = Spot(spots, grid, side, 0f, 1f);
		defenceCounter.strikerPos2 = Spot(spots, grid, side, -1f, 1f);
		defenceCounter.strikerPos3 = Spot(spots, grid, side, 0f, 0.9f);
		defenceCounter.demoBallPos = Spot(spots, grid, side, 0f, 3f);

		FormationCounter counter = spots.gameObject.AddComponent<FormationCounter>();
		counter.tekongPos = Spot(spots, grid, side, 0f, 4.5f);
		counter.feederPos = Spot(spots, grid, side, 1.5f, 2.5f);
		counter.strikerPos = Spot(spots, grid, side, -1f, 1.2f);

		teamManager.Formation_Ser = serve;
		teamManager.Formation_Def_Ser = defenceServe;
		teamManager.Formation_Def_Counter = defenceCounter;
		teamManager.Formation_Counter = counter;

		List<CharacterController> characters = new List<CharacterController>
		{
			CreateCharacter(team.Tekong, CharacterRole.TEKONG, slot),
			CreateCharacter(team.Feeder, CharacterRole.FEEDER, slot),
			CreateCharacter(team.Striker, CharacterRole.STRIKER, slot)
		};
		// Index 0 is the tekong, the first in the list, which starts with manual movement on.
		characters[0].CharacterManualMove = true;

		teamManager.SetCharacterList(characters);
		teamManager.Ball = ball.transform;
		teamManager.AssignBoundry(grid.InnerHalfCourtBounds, grid.HalfCourtBounds, side);
		teamManager.MainCharacterIndicator = NewChild<Transform>("MainCharacterIndicator_" + slot).gameObject;
		// PLAYER_1 starts in the serve formation and PLAYER_2 in the defence against the serve.
		teamManager.SetState(slot == PlayerSlot.PLAYER_1 ? FormationState.SERVE : FormationState.DEFENCE_SERVE);

		foreach (CharacterController character in characters)
		{
			// Each character reports its animation state to its own team's TeamManager only.
			character.OnAnimationState += teamManager.OnAnimation;
		}
		characterControllerList.AddRange(characters);

		return teamManager;
	}

	private CharacterController CreateCharacter(CharacterData data, CharacterRole role, PlayerSlot slot)
	{
		GameObject body = Instantiate(data.CharacterBodyPrefab);
		body.name = slot + "_" + role + "_" + data.CharacterName;
		body.transform.SetParent(transform, false);

		CharacterController character = body.GetComponent<CharacterController>();
		// A CharacterController already on the prefab is reused; one is added only when none
		// exists.
		if (character == null) character = body.AddComponent<CharacterController>();

		character.Role = role;
		character.SetPlayerSlot = slot;
		character.SetAttribute(data.Strength, data.Agility, data.Intelligent);

		return character;
	}

	// The TeamManager moves its own transform to its main character, so nothing is parented to it: all are children of this object.
	private T NewChild<T>(string name) where T : Component
	{
		GameObject child = new GameObject(name);
		child.transform.SetParent(transform, false);
		T component = child.GetComponent<T>();
		// Same reuse as for characters: for T = Transform this returns the new object's own
		// transform, since every GameObject has one.
		return component != null ? component : child.AddComponent<T>();
	}

	private Transform Spot(Transform parent, Grid grid, int side, float right, float depth)
	{
		Transform spot = new GameObject("Spot").transform;
		spot.SetParent(parent, false);
		// Mirrors both axes by side: right 2.2 gives x = +2.2 for PLAYER_1 (side -1) and x = -2.2
		// for PLAYER_2, so a positive right is on each team's right as it faces the net.
		spot.position = grid.Position + new Vector3(-side * right, 0f, side * depth);
		// Spots face -side along z: +z for PLAYER_1 and -z for PLAYER_2, both towards the net.
		spot.rotation = Quaternion.LookRotation(new Vector3(0f, 0f, -side));
		return spot;
	}

	private TeamManager Team(PlayerSlot slot)
	{
		// Any slot other than PLAYER_1 maps to index 1; before CreateGame the list is empty and
		// this indexing throws.
		return teamManagerList[slot == PlayerSlot.PLAYER_1 ? 0 : 1];
	}

	public CharacterController GetMainCharacter(PlayerSlot slot)
	{
		return Team(slot).GetMainCharacter;
	}

	// Also when the character is already the main one: it takes back the manual control that an action position took away.
	public void SetMainCharacter(CharacterController character, PlayerSlot slot)
	{
		Team(slot).ChangeMainCharacter(character);
	}

	public CharacterController getCharacterController(CharacterRole role, PlayerSlot slot)
	{
		return Team(slot).GetCharacter(role);
	}

	// time: until the animation's hit frame (0 plays it now).
	public void SetPlayerActionAnimation(AnimationsType type, CharacterController character, float time = 0f, float speed = 1f, PlayerSlot charSlot = PlayerSlot.PLAYER_1)
	{
		Team(charSlot).PlayCharacterAnimation(type, character, time, speed);
	}

	public void SetPlayerActionPosition(CharacterController character, Vector3 position, Vector3 lookDirection, bool smoothMovement, float travelTime, float rotationTime)
	{
		// A travelTime of zero or less turns smooth movement off whatever smoothMovement says.
		character.SetActionPosition(position, lookDirection, smoothMovement && travelTime > 0f, travelTime, rotationTime);
	}

	public void SetTeamFormationState(FormationState state, PlayerSlot slot)
	{
		Team(slot).SetState(state);
	}

	// Back to the formation spots of the states just set.
	public void ResetRound()
	{
		foreach (TeamManager teamManager in teamManagerList)
		{
			teamManager.Initialization();
		}
	}

	public void Pause(bool pause)
	{
		foreach (TeamManager teamManager in teamManagerList)
		{
			teamManager.Pause(pause);
		}
	}

	public void CharacterIndicator(bool turnOn)
	{
		foreach (TeamManager teamManager in teamManagerList)
		{
			teamManager.IndicatorSwitch(turnOn);
		}
	}

	public void BallOnMySide(bool ballOnMySide, PlayerSlot slot)
	{
		Team(slot).BallOnMySide(ballOnMySide);
		// The other team always gets the opposite flag, so exactly one side holds the ball.
		Team(slot == PlayerSlot.PLAYER_1 ? PlayerSlot.PLAYER_2 : PlayerSlot.PLAYER_1).BallOnMySide(!ballOnMySide);
	}

	public void DefencesCounterBallTracking(Vector3 endPoint, PlayerSlot slot)
	{
		// Only the counter-defence formation's ball position changes; the team's state stays as it
		// is.
		Team(slot).Formation_Def_Counter.BallPosition = endPoint;
	}

	// dirXZ: the stick direction on the ground; the character moves at its speed this frame.
	public void SetCharacterVelocity(CharacterController character, Vector2 dirXZ)
	{
		// The result is a per-frame displacement: dirXZ (1, 0), MovementSpeed 5 and deltaTime 0.02
		// give (0.1, 0, 0).
		character.Velocity = new Vector3(dirXZ.x, 0f, dirXZ.y) * character.MovementSpeed * Time.deltaTime;
	}
}
