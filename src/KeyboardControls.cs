/*
 * Serializable default key bindings read by ControlScheme; most actions have a primary and an
 * alternative key.
 */
using System;
using UnityEngine;

[System.Serializable]
public class KeyboardControls
{
	public KeyCode ToggleStanceKey = KeyCode.C;
	public KeyCode JumpKey = KeyCode.Space;
	public KeyCode TurnLeftKey = KeyCode.LeftArrow;
	public KeyCode TurnRightKey = KeyCode.RightArrow;
	public KeyCode AlternativeTurnLeftKey = KeyCode.A;
	public KeyCode AlternativeTurnRightKey = KeyCode.D;
	/// <summary>
	/// Sidestep keys; the grid and free modes read them differently.
	/// </summary>
	public KeyCode SidestepLeftKey = KeyCode.Z;
	public KeyCode SidestepRightKey = KeyCode.X;
	public KeyCode AlternativeSidestepLeftKey = KeyCode.Q;
	public KeyCode AlternativeSidestepRightKey = KeyCode.E;
	public KeyCode UpKey = KeyCode.UpArrow;
	public KeyCode DownKey = KeyCode.DownArrow;
	public KeyCode AlternativeUpKey = KeyCode.W;
	public KeyCode AlternativeDownKey = KeyCode.S;
}
