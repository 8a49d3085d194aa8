using UnityEngine;

namespace Assets.Scripts.Level.Interactions
{
    /// <summary>
    /// An object that wants to listen to ISwitch returns control to Switch, not the SwitchController.
    /// </summary>
    public interface ISwitchable
    {
        /// <summary>
        /// Receives the object that triggered the change, for both calls.
        /// </summary>
        void On(GameObject source);
        void Off(GameObject source);
    }
}
