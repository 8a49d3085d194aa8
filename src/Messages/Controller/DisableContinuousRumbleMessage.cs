/*
 * Empty signal; on receipt ControllerManager lets its rumble strength decay again.
 */
namespace Assets.Scripts.Messages.Controller
{
    public class DisableContinuousRumbleMessage
    {
    }
}
