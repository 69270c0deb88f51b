/*
 * Serializable movement tuning with inspector defaults: auto-run and snap-turn switches, jump
 * force, run, strafe and crouch speeds, acceleration, and turning rates.
 */
using System;

[Serializable]
public class MovementSettings
{
    public bool AutoRun = true;
    public bool SnapTurns = true;
    public float JumpForce = 12f;
    public float RunSpeed = 0.16f;
    public float AccelerationFactor = 0.025f;
    public float StrafeSpeed = 0.16f;
    public float CrouchSpeed = 0.08f;
    public float SnapTurningSpeed = 0.1f;
    public float RegularTurningSpeed = 10f;
    public float TurningSlowdown = 0.001f;
}
