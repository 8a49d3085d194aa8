/*
 * Four states of a power line, including the transitions while it powers on or off.
 */
namespace Assets.Scripts.Level.Interactions
{
    enum PowerLineState
    {
        Off,
        PoweringOn,
        On,
        PoweringOff
    }
}
