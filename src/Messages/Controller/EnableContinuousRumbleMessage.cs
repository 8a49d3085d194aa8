/*
 * Empty signal; on receipt ControllerManager freezes the decay of its rumble strength.
 */
namespace Assets.Scripts.Messages.Controller
{
    public class EnableContinuousRumbleMessage
    {
    }
}
