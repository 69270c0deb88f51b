/*
 * Serializable transition table: for each standing or crouching, moving or still state, it names
 * the state that an up or down input leads to.
 */
using System;

[Serializable]
public class StateTransitionSettings
{
    public enum PlayerState { NA, Jump, StandingAndMoving, StandingStill, CrouchingAndMoving, CrouchingStill };

    /// <summary>
    /// The defaults form a chain. For example, standing still goes up to standing and moving, which
    /// goes up to jump, while down on crouching still stays put.
    /// </summary>
    public PlayerState DefaultState = PlayerState.StandingStill;
    public PlayerState UPWhenStandingAndMoving = PlayerState.Jump;
    public PlayerState DOWNWhenStandingAndMoving = PlayerState.CrouchingAndMoving;
    public PlayerState UPWhenStandingStill = PlayerState.StandingAndMoving;
    public PlayerState DOWNWhenStandingStill = PlayerState.CrouchingAndMoving;
    public PlayerState UPWhenCrouchingAndMoving = PlayerState.StandingAndMoving;
    public PlayerState DOWNWhenCrouchingAndMoving = PlayerState.CrouchingStill;
    public PlayerState UPWhenCrouchingStill = PlayerState.CrouchingAndMoving;
    public PlayerState DOWNWhenCrouchingStill = PlayerState.CrouchingStill;
}
