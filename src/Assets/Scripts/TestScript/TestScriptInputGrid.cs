/*
 * A visual test bench for aiming a ball onto a court Grid. Every frame it draws the grid, the
 * inner court outline and the middle line with GLDraw, and on-screen buttons let the launch point
 * be nudged. Player 1 movement input is turned into a landing point. GetBallDestination converts a
 * launch point and stick-style input into a raw destination, and InvalidateEndPoint snaps that to
 * a cell or sub-cell position stored in endPoint. The flags toggled in OnGUI are read by Update,
 * HandleInput and the aiming code, so a mode or sensitivity switch changes the next computed
 * point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TestScriptInputGrid : MonoBehaviour {

    public Grid grid;
    public InputManager inputManager;

    private bool isStrongAttackMode;
    private bool isUseSubCell;
    private bool isAdjustingSourcePoint;

    /// <summary>
    /// These are the inner court corners at y 0, filled once in Start in the order min-min,
    /// max-min, max-max, min-max, so each consecutive pair traces one side of the outline.
    /// </summary>
    private Vector3[] innerCourtVerts = new Vector3[4];
    private Vector3 sourcePoint = new Vector3();
    private Vector3 endPoint = new Vector3();

    private Color innerBoundsColor = Color.white;
    private Color mainGridColor = new Color(0.6f, 0.6f, 0.6f);
    private Color subGridColor = new Color(0.5f, 0.5f, 0.5f, 0.7f);

    /// <summary>
    /// This is the step in world units applied to the launch point on each OnGUI call that finds a
    /// direction button held.
    /// </summary>
    private float controlSensitivity = 0.05f;

    void Start () {
        // The default launch point is centred in x and sits a quarter of the inner height on the
        // negative-z side. The R button restores the same spot.
        sourcePoint.z = -grid.InnerHeight * 0.25f;

        // The first endPoint is the raw destination for zero input and is not yet snapped to a
        // cell.
        endPoint = GetBallDestination(Vector3.forward, sourcePoint, Vector2.zero, isStrongAttackMode);

        Bounds innerBounds = grid.InnerCourtBounds;
        innerCourtVerts[0] = new Vector3(innerBounds.min.x, 0.0f, innerBounds.min.z);
        innerCourtVerts[1] = new Vector3(innerBounds.max.x, 0.0f, innerBounds.min.z);
        innerCourtVerts[2] = new Vector3(innerBounds.max.x, 0.0f, innerBounds.max.z);
        innerCourtVerts[3] = new Vector3(innerBounds.min.x, 0.0f, innerBounds.max.z);

        // From here on, HandleInput receives every command list the input manager raises.
        inputManager.OnCommandList += HandleInput;
    }
	
	/// <summary>
	/// The sub-grid is drawn first when enabled, so the main grid lines go on top. After it come
	/// the outline, the middle line, and cyan and green crosses of half-length 0.5 for the launch
	/// and end points.
	/// </summary>
	void Update () {
        if (isUseSubCell)
            DrawGrid(grid.FullSubDividedResolutionHorizontal, grid.FullSubDividedResolutionVertical, subGridColor);

        DrawGrid(grid.FullResolutionHorizontal, grid.FullResolutionVertical, mainGridColor);

        GLDraw.DrawLine(new Vector3[] { innerCourtVerts[0], innerCourtVerts[1] }, innerBoundsColor);
        GLDraw.DrawLine(new Vector3[] { innerCourtVerts[1], innerCourtVerts[2] }, innerBoundsColor);
        GLDraw.DrawLine(new Vector3[] { innerCourtVerts[2], innerCourtVerts[3] }, innerBoundsColor);
        GLDraw.DrawLine(new Vector3[] { innerCourtVerts[3], innerCourtVerts[0] }, innerBoundsColor);

        // The middle line spans the inner width at z 0, the limit that MoveSourcePoint keeps the
        // launch point behind.
        GLDraw.DrawLine(new Vector3[] { new Vector3(-grid.InnerWidth * 0.5f, 0.0f, 0.0f), new Vector3(grid.InnerWidth * 0.5f, 0.0f, 0.0f) }, innerBoundsColor);

        float markMag = 0.5f;
        GLDraw.DrawLine(new Vector3[] { sourcePoint - Vector3.forward * markMag, sourcePoint + Vector3.forward * markMag }, Color.cyan);
        GLDraw.DrawLine(new Vector3[] { sourcePoint - Vector3.right * markMag, sourcePoint + Vector3.right * markMag }, Color.cyan);

        GLDraw.DrawLine(new Vector3[] { endPoint - Vector3.forward * markMag, endPoint + Vector3.forward * markMag }, Color.green);
        GLDraw.DrawLine(new Vector3[] { endPoint - Vector3.right * markMag, endPoint + Vector3.right * markMag }, Color.green);

        // The crosses above use endPoint before this recompute. A point set by HandleInput since
        // the last frame is therefore drawn this frame, then replaced by the snapped zero-input
        // destination.
        endPoint = GetBallDestination(Vector3.forward, sourcePoint, Vector2.zero, isStrongAttackMode);
        InvalidateEndPoint(endPoint);
    }

    /// <summary>
    /// Draws resolution+1 evenly spaced lines along each axis across the grid's full size, centred
    /// on the grid transform at y 0. For example, a full width of 10 with 5 columns gives x lines
    /// at origin.x −5, −3, −1, 1, 3 and 5.
    /// </summary>
    void DrawGrid(int resolutionHorizontal, int resolutionVertical, Color color)
    {
        float fullWidth = grid.FullWidth;
        float fullHeight = grid.FullHeight;
        float horizontalInterval = fullWidth / resolutionHorizontal;
        float verticalInterval = fullHeight / resolutionVertical;
        Vector3 start = new Vector3();
        Vector3 end = new Vector3();

        Vector3 origin = grid.transform.position;
        start.z = origin.z - fullHeight * 0.5f;
        end.z = origin.z + fullHeight * 0.5f;
        for (int i = 0; i <= resolutionHorizontal; ++i)
        {
            start.x = origin.x - fullWidth * 0.5f + i * horizontalInterval;
            end.x = start.x;
            GLDraw.DrawLine(new Vector3[] { start, end }, color);
        }

        start.x = origin.x - fullWidth * 0.5f;
        end.x = origin.x + fullWidth * 0.5f;
        for (int i = 0; i <= resolutionVertical; ++i)
        {
            start.z = origin.z - fullHeight * 0.5f + i * verticalInterval;
            end.z = start.z;
            GLDraw.DrawLine(new Vector3[] { start, end }, color);
        }
    }

    void OnGUI()
    {
        // Each toggle flips its flag, and the label shows the current state; the drawing and
        // aiming read the flag from then on.
        if (GUI.Button(new Rect(0.0f, 0.0f, Screen.width * 0.2f, Screen.height * 0.1f), "Toggle mode\n(current: " + (isStrongAttackMode ? "strong" : "weak") + ")"))
            isStrongAttackMode = !isStrongAttackMode;

        if (GUI.Button(new Rect(0.0f, Screen.height * 0.1f, Screen.width * 0.2f, Screen.height * 0.1f), "Toggle sensitivity\n(current: " + (isUseSubCell ? "refined" : "rough") + ")"))
            isUseSubCell = !isUseSubCell;

        if (GUI.Button(new Rect(0.0f, Screen.height * 0.2f, Screen.width * 0.2f, Screen.height * 0.1f), (isAdjustingSourcePoint ? "Lock launch point" : "Change launch point")))
            isAdjustingSourcePoint = !isAdjustingSourcePoint;

        // The direction pad and the reset button appear only while the launch point is being
        // adjusted.
        if (!isAdjustingSourcePoint)
            return;

        // The pad cells are squares a third of the button column's width. They form a 3×3 block
        // starting at 32% of the screen height, with R in the centre.
        float sideLength = Screen.width * 0.2f / 3.0f;
        float deltaX = 0.0f;
        float deltaZ = 0.0f;

        // RepeatButton reports true while held, and a later button overwrites an axis set by an
        // earlier one. With nothing held both deltas stay 0, so MoveSourcePoint only re-clamps.
        if (GUI.RepeatButton(new Rect(sideLength, Screen.height * 0.32f, sideLength, sideLength), "↑"))
            deltaZ = controlSensitivity;
        if (GUI.RepeatButton(new Rect(0.0f, Screen.height * 0.32f, sideLength, sideLength), "↖"))
        { deltaZ = controlSensitivity; deltaX = -controlSensitivity; }
        if (GUI.RepeatButton(new Rect(0.0f, Screen.height * 0.32f + sideLength, sideLength, sideLength), "←"))
            deltaX = -controlSensitivity;
        if (GUI.RepeatButton(new Rect(sideLength * 2.0f, Screen.height * 0.32f, sideLength, sideLength), "↗"))
        { deltaZ = controlSensitivity; deltaX = controlSensitivity; }
        if (GUI.RepeatButton(new Rect(sideLength * 2.0f, Screen.height * 0.32f + sideLength, sideLength, sideLength), "→"))
            deltaX = controlSensitivity;
        if (GUI.RepeatButton(new Rect(sideLength * 2.0f, Screen.height * 0.32f + sideLength * 2.0f, sideLength, sideLength), "↘"))
        { deltaZ = -controlSensitivity; deltaX = controlSensitivity; }
        if (GUI.RepeatButton(new Rect(sideLength, Screen.height * 0.32f + sideLength * 2.0f, sideLength, sideLength), "↓"))
            deltaZ = -controlSensitivity;
        if (GUI.RepeatButton(new Rect(0.0f, Screen.height * 0.32f + sideLength * 2.0f, sideLength, sideLength), "↙"))
        { deltaZ = -controlSensitivity; deltaX = -controlSensitivity; }

        MoveSourcePoint(deltaX, deltaZ);

        if (GUI.Button(new Rect(sideLength, Screen.height * 0.32f + sideLength, sideLength, sideLength), "R"))
        {
            sourcePoint.x = 0.0f;
            sourcePoint.z = -grid.InnerHeight * 0.25f;
        }
    }

    /// <summary>
    /// Moves the launch point and clamps it 0.001 inside the full-grid edges in x. In z it is kept
    /// between the near edge and just below 0, so after any move it lies on the negative-z half. A
    /// zero delta takes the upper-bound branch.
    /// </summary>
    void MoveSourcePoint(float deltaX, float deltaZ)
    {
        if (deltaX < 0.0f)
            sourcePoint.x = Mathf.Max(-grid.FullWidth * 0.5f + 0.001f, sourcePoint.x + deltaX);
        else
            sourcePoint.x = Mathf.Min(grid.FullWidth * 0.5f - 0.001f, sourcePoint.x + deltaX);

        if (deltaZ < 0.0f)
            sourcePoint.z = Mathf.Max(-grid.FullHeight * 0.5f + 0.001f, sourcePoint.z + deltaZ);
        else
            sourcePoint.z = Mathf.Min(-0.001f, sourcePoint.z + deltaZ);
    }

    void HandleInput(Hashtable input)
    {
        // Only MOVEMENT commands are used. The first PLAYER_1 entry's data is cast to Vector2, and
        // with no player 1 entry the input counts as zero.
        if (input.ContainsKey(InputEvent.MOVEMENT))
        {
            List<InputData> movement = (List<InputData>)input[InputEvent.MOVEMENT];

            Vector2 movementSum = Vector2.zero;
            for (int i = 0; i < movement.Count; i++)
            {
                if (movement[i].player == PlayerSlot.PLAYER_1)
                {
                    movementSum = (Vector2)movement[i].inputData;
                    break;
                }
            }

            Vector3 ballDestination = GetBallDestination(Vector3.forward, sourcePoint, movementSum, isStrongAttackMode);
            InvalidateEndPoint(ballDestination);
        }
    }

    Vector3 GetBallDestination(Vector3 forward, Vector3 launchPoint, Vector2 deltaInputMovement, bool isStrongAttack)
    {
        // Each input axis is eased by sign(v)·(e^|v|−1)/(e−1). This keeps 0 at 0 and ±1 at ±1 but
        // shrinks small inputs, so 0.5 becomes about 0.378.
        float curveDenominator = Mathf.Exp(1.0f) - 1.0f;
        Vector2 curvedMovement = new Vector2(Mathf.Sign(deltaInputMovement.x) * (Mathf.Exp(Mathf.Abs(deltaInputMovement.x)) - 1.0f) / curveDenominator, Mathf.Sign(deltaInputMovement.y) * (Mathf.Exp(Mathf.Abs(deltaInputMovement.y)) - 1.0f) / curveDenominator);

        float cellWidth = grid.CellWidth;
        float cellHeight = grid.CellHeight;

        // With forward set to Vector3.forward, as in every call here, right is +x.
        Vector3 right = Vector3.Cross(Vector3.up, forward).normalized;

        // The grid position is taken with the launch x, and the vertical part is then dropped.
        // This makes launchDistance the horizontal z distance from the launch point to the grid
        // position.
        Vector3 placement = grid.Position;
        placement.x = launchPoint.x;                  
        float launchDistance = Vector3.ProjectOnPlane(placement - launchPoint, Vector3.up).magnitude;

        Vector3 remainingForwardDistance = Vector3.zero;
        Vector3 remainingRightDistance = Vector3.zero;
        // Strong shots start 3 cells forward and add the input times a range of 2 to 3 cells,
        // which grows with launch distance up to 3 cells. With cell size 1, launch distance 1.5
        // and full forward input, the ratio is 0.5 and the offset is 3 + 2.5 = 5.5.
        if (isStrongAttack)
        {
            float controlMinHeight = 2.0f * grid.CellHeight;
            float controlMaxHeight = 3.0f * grid.CellHeight;
            float controlMinWidth = 2.0f * grid.CellWidth;
            float controlMaxWidth = 3.0f * grid.CellWidth;

            float baseHeightRatio = 3.0f * grid.CellHeight;

            float launchHeightRatio = Mathf.Clamp01(launchDistance / controlMaxHeight);
            remainingForwardDistance = forward * baseHeightRatio + forward * curvedMovement.y * (controlMinHeight + launchHeightRatio * (controlMaxHeight - controlMinHeight));
            // Mathf.Sign returns 1 for 0, so with forward.y at 0 this holds for zero or backward
            // input. The z offset is then raised to at least the launch distance plus half a cell.
            if (curvedMovement.y == 0.0f || Mathf.Sign(forward.y) != Mathf.Sign(curvedMovement.y))
                remainingForwardDistance.z = Mathf.Max(remainingForwardDistance.z, launchDistance + cellHeight * 0.5f);

            remainingRightDistance = right * curvedMovement.x * (controlMinWidth + launchHeightRatio * (controlMaxWidth - controlMinWidth));
        }
        else
        {
            // Weak shots move at most 2 cells from the launch point on each axis. With forward
            // input, the forward reach is also capped at half a cell short of the launch distance,
            // so cell 1 and distance 1.2 give 0.7 at full input.
            float maximumHeight = 2.0f * cellHeight;
            if (curvedMovement.y > 0.0f)
                maximumHeight = launchDistance - cellHeight * 0.5f;
            remainingForwardDistance = forward * Mathf.Min(maximumHeight, 2.0f * cellHeight) * curvedMovement.y;
            remainingRightDistance = right * 2.0f * cellWidth * curvedMovement.x;
        }

        return launchPoint + remainingForwardDistance + remainingRightDistance;
    }

    /// <summary>
    /// Snaps a raw destination to the position the grid gives for its cell, or for its sub-cell
    /// when refined sensitivity is on. The result is stored as endPoint for the next draw.
    /// </summary>
    void InvalidateEndPoint(Vector3 ballDestination)
    {
        int cell = grid.GetCell(ballDestination);
        if (isUseSubCell)
        {
            int subCell = grid.GetSubCell(ballDestination, true);
            endPoint = grid.GetPosition(cell, subCell, true);
        }
        else
        {
            endPoint = grid.GetPosition(cell, true);
        }
    }
}
