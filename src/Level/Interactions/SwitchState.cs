/*
 * A switch is on, off, or recharging before it can be used again.
 */
namespace Assets.Scripts.Level.Interactions
{
    public enum SwitchState
    {
        On,
        Off,
        Recharging
    }
}
