// Replacement for the CnControls touch-input library: hands on to UnityEngine.Input.
namespace CnControls
{
    public static class CnInputManager
    {
        public static bool GetButtonDown(string buttonName) { return UnityEngine.Input.GetButtonDown(buttonName); }
        public static float GetAxisRaw(string axisName) { return UnityEngine.Input.GetAxisRaw(axisName); }
    }
}
